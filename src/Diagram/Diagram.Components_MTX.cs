using System;

using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Database;
using Designer.UI;

namespace Designer.Diagram
{
	#region 컴포넌트

	/// <summary>
	/// [M4/M16] 다이어 그램에 배치되는 슬롯 the class for the slot to be located in the diagram of M4/M16
	/// </summary>
	internal class MTXSlotComponent : ComponentNode
	{
		public static readonly string CPTNAME_SLOT_IN = "SlotIn";
		public static readonly string CPTNAME_SLOT_OUT = "SlotOut";

		/// <summary>
		/// SlotID always returns 0, whatever the card or slot.
		/// </summary>
		public int SlotID { get { return 0; } }
		public string CardName { get { return m_cardName; } }

		private string m_cardName = "";


		/// <summary>
		/// Initialize member variables
		/// 멤버 변수를 초기화 한다.
		/// </summary>
		/// <param name="model">the model name of the object. 대상 객체의 model 명</param>
		/// <param name="category">the category of a component 컴포넌트의 분류(캐고리)</param>
		/// <param name="component">the type name of a component 컴포넌트의 타입</param>
		/// <param name="label">the label of a component to be shown in the diagram 다이어 그램에 표시 될 라벨</param>
		public MTXSlotComponent(string model, string category, string component, string label, string cardName)
			: base(model, category, component, label, "")
		{
			m_cardName = cardName;
		}

		public MTXSlotComponent() : base() { }

		/// <summary>
		/// Initialize member variables
		/// 멤버 변수를 초기화 한다.
		/// </summary>
		/// <param name="model">the model name of the object. 대상 객체의 model 명</param>
		/// <param name="category">the category of a component. 컴포넌트의 분류(캐고리)</param>
		/// <param name="component">the type name of a component 컴포넌트의 타입</param>
		/// <param name="label">the label of a component to be shown in the diagram. 다이어 그램에 표시 될 라벨</param>
		public void Initialize(string uid, string model, string category, string component, string label, string cardName)
		{
			m_cardName = cardName;
			base.Initialize(uid, model, category, component, label, "");
		}

		public virtual bool SetCard(string cardName)
		{
			Designer.Database.DBComponent database = DatabaseInfo as Designer.Database.DBComponent;
			// With no DBComponent, the call reports success without storing the card name.
			if (database == null)
				return true;

			// Setting the same card again does nothing and succeeds.
			if (m_cardName == cardName)
				return true;

			m_cardName = cardName;
			// An empty card name restores the default label from the database.
			if (m_cardName == string.Empty)
				TopLabel.Text = database.Label;
			else
			{
				string label = m_cardName;
				// The suffix depends on the slot's database name, so "CardA" becomes "CardA(In)"
				// or "CardA(Out)".
				if (database.Name == CPTNAME_SLOT_IN)
					label += "(In)";
				else if (database.Name == CPTNAME_SLOT_OUT)
					label += "(Out)";
				else
					return false;
				TopLabel.Text = label;
			}

			return true;
		}
		public override ContextMenuStrip GetContextMenuStrip(Northwoods.Go.GoView view)
		{
			MTXDrawView diagview = view as MTXDrawView;
			// The menu appears only in an MTXDrawView, since both items call back into that view.
			if (diagview == null) return null;

			DesignerContextMenu menu = base.GetContextMenuStrip(view) as DesignerContextMenu;
			if (menu == null)
				return null;

			// separator
			menu.Items.Add(new ToolStripSeparator());

			// select card
			ToolStripMenuItem selectMY = new ToolStripMenuItem("Select Mini-YGDAI Card", null, diagview.OnClickSelectMYCard);
			// Each item is always added; the view decides whether it is enabled.
			selectMY.Enabled = diagview.CanSelectMYCard();
			menu.Items.Add(selectMY);

			// sampling rate converter
			ToolStripMenuItem conv = new ToolStripMenuItem("Sampling Rate Converter", null, diagview.OnClickSamplingRateConverter);
			conv.Enabled = diagview.CanSamplingRateConverter();
			menu.Items.Add(conv);

			return menu;
		}
	}

	internal class MTXSlotComponentTransformar : ComponentTransformar
	{
		static private string ELM_KEY = "MTXSlotComponent";
		static private string ATTR_CARD_NAME = "card_name";

		public MTXSlotComponentTransformar()
		{
			this.TransformerType = typeof(MTXSlotComponent);
			this.ElementName = ELM_KEY;
		}

		public override object Allocate() { return new MTXSlotComponent(); }
		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			MTXSlotComponent cpt = obj as MTXSlotComponent;
			if (cpt == null) return;

			WriteAttrVal(ATTR_CARD_NAME, cpt.CardName);
		}
		protected override bool InitializeComponent(ComponentNode cpt, string uid, string model, string category, string component, string label, string channel)
		{
			MTXSlotComponent cmp = cpt as MTXSlotComponent;
			if (cmp == null)
				return false;

			string str_card = StringAttr(ATTR_CARD_NAME, "");

			cmp.Initialize(uid, model, category, component, label, str_card);

			return true;
		}
	}
	#endregion
}
