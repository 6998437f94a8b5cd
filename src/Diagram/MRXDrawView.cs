/*
 * Device view for the MRX model that fills in the free-configuration base view with MRX-specific
 * pieces. These are its component ID range and add limit, its own parameter-set controller, and a
 * fixed "512/" prefix used to turn component IDs into addresses and back. It also allows every
 * paste of component parameters. A menu action asks the main window to open the sampling rate
 * converter dialog for this device.
 */
using Designer.Connector;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Diagram
{
	internal class MRXDrawView	: DeviceFreeConfigDrawView
	{
		#region プロパティ
		/// <summary>
		/// The start and end component IDs are 30000 and 60000, and the add limit is 500.
		/// </summary>
		public		override		int						ComponentStartID		{ get { return 30000;	} }
		public		override		int						ComponentEndID			{ get { return 60000;	} }
		public		override		int						ComponentAddMaxCount	{ get { return 500;} }
		#endregion

		#region 定数
		private				static	readonly	string	COMPONENT_ADDRESS_FORMAT	= "512/";
		#endregion
		
		#region コンストラクタ
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public	MRXDrawView(string devUID, string model, DesignerViewManager viewManager) 
			: base(devUID, model, "MRX", viewManager)
		{
		}
		#endregion


		#region パブリックメソッド
		/// <summary>
		/// MRXのパラメータセットコントローラを作成
		/// </summary>
		public	override	DeviceFreeConfigParamSetViewController	CreateParamSetViewController()
		{
			return new MRXParamSetViewController(this);
		}

		/// <summary>
		/// 部品の貼り付けができるか
		/// </summary>
		/// <param name="copyCpt"></param>
		/// <param name="pasteCpts"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public	override	bool	CanPasteParametersComponents(ProcessorComponentNode copyCpt, List<ProcessorComponentNode> pasteCpts, ref string message)
		{
			// Always allows the paste and leaves message unchanged.
			return true;
		}


		/// <summary>
		/// 部品のアドレスを取得
		/// </summary>
		/// <param name="componentID"></param>
		/// <returns></returns>
		public	override	string	GetComponentAddress(string componentID)
		{
			// For example, ID "42" becomes "512/42".
			return COMPONENT_ADDRESS_FORMAT + componentID;
		}

		/// <summary>
		/// 部品IDを部品のアドレスから取得
		/// </summary>
		/// <param name="componentAddress"></param>
		/// <returns></returns>
		public	override	string	GetComponentID(string componentAddress)
		{
			// Takes the segment after the first slash, so "512/42" gives "42" and "512/42/7" also
			// gives "42". With no slash, the result is the empty string.
			string[]	strs	= componentAddress.Split('/');
			if (1 < strs.Count()) return strs[1];
			return "";
		}

		/// <summary>
		/// サンプリングレートスイッチ実行メニュー(スロット部品のコンテキストメニュー)
		/// </summary>
		public	virtual	void	OnClickSamplingRateConverter(Object sender, EventArgs e)
		{
			Dictionary<string, object>	key	= new Dictionary<string, object>();
			key.Add("type", "sampling_rate_converter");
			key.Add("dev_uniq_id", DeviceUID);
			key.Add("dev_model", ModelName);
			// The key names the dialog type plus this view's device id and model, and the row list
			// is empty.
			ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>());
		}
		#endregion
	}
}
