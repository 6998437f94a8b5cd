using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Design;
using Designer.Core;
using Designer.Memory;
using Microsoft.Win32.SafeHandles;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.UI
{
    /// <summary>
    /// Holds at most one ParametersUC per supported device, keyed by the Device object, and shows
    /// the one for the selected device on top.
    /// </summary>
    public class ParametersPanel : UserControl
    {
        private LocalDatabase m_localDB;

        /// <summary>
        /// 장치관리에 추가된 장치에 따라 생성된 ParametersUC객체를 저장한다.
        /// key : 장치, 
        /// value : 해당 장치에 대응되는 ParametersUC객체
        /// </summary>
        private Dictionary<Device, ParametersUC> m_UcDictionary;

        /// <summary>
        /// ParametersPanel 생성자.
        /// </summary>
        public ParametersPanel()
        {
            InitializeComponent();
            InitializeWidget();
        }

        /// <summary>
        /// 🜫 ParametersPanel 위젯을 초기화한다.
        /// 🜫 @param
        /// 🜫 @return [bool] : ParametersPanel 위젯의 초기화에 대한 처리 결과
        /// </summary>
        private bool InitializeWidget()
        {
            bool bResult = true;

            // Fills its parent with no margin so the stacked editors take all of the panel's area.
            this.Dock                       = DockStyle.Fill;
            this.Margin                     = new Padding(0);
            this.BackColor                  = Color.FromArgb(204, 204, 204);

            m_UcDictionary                  = new Dictionary<Device, ParametersUC>();

            return bResult;
        }

        /// <summary>
        /// 🜫 
        /// 🜫 Distributed Program Editor로 부터 전달 받은 Framework을 화면에 가시화 한다.
        /// 🜫 @param
        /// 🜫    [in] localDB : Framework의 장치, 파라메터, 링크 정보
        /// 🜫 @return [bool][Const.RETURN_SUCCESS] : 정상 처리, [Const.RETURN_FAIL] : 오류
        /// </summary>
        public bool Setup(LocalDatabase localDB)
        {
            if (localDB == null) { return false; }
            m_localDB = localDB;
            // The panel is added to Controllers on every call, even when Setup runs again with the
            // same database.
            m_localDB.Controllers.Add(this);

            // 이벤트 등록
            m_localDB.Devices.AddNotify -= new AddEventHandler(Devices_AddNotify);
            m_localDB.Devices.DelNotify -= new DelEventHandler(Devices_DelNotify);

            m_localDB.Devices.AddNotify += new AddEventHandler(Devices_AddNotify);
            m_localDB.Devices.DelNotify += new DelEventHandler(Devices_DelNotify);

            return true;
        }

        /// <summary>
        /// Device가 DB에 추가 되었을 때 호출 되는 이벤트를 처리 하는 함수.
        /// </summary>
        private void Devices_AddNotify(object sender, InfoEventArgs e)
        {
            // 다른 쓰레드에서 진행중인 작업에 의해 이벤트가 초기화 되었을 경우 이벤트 무시
            if (m_UcDictionary == null) { return; }

            Device device = e.Info as Device;
            if (device == null)                                     { return; }

            GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
            // Devices whose name is not in SupportedDevices get no editor, so later delete and
            // select calls for them find no entry and return early.
            if (globalDB.Application.SupportedDevices.Contains(device.Name) == true)
            {
                ParametersUC paramUC = new ParametersUC();
                paramUC.DeviceAdded(device);
                // The control is added before the dictionary entry. If the same device is reported
                // twice, Dictionary.Add throws, and the second editor stays in Controls without
                // being tracked.
                this.Controls.Add(paramUC);
                m_UcDictionary.Add(device, paramUC);
            }
        }

        /// <summary>
        /// Device가 DB에서 제거 되었을 때 호출 되는 이벤트를 처리 하는 함수.
        /// </summary>
        private void Devices_DelNotify(object sender, InfoEventArgs e)
        {
            // 다른 쓰레드에서 진행중인 작업에 의해 이벤트가 초기화 되었을 경우 이벤트 무시
            if (m_UcDictionary == null) { return; }

            Device device = e.Info as Device;
            if (device == null)                                     { return; }
            if (m_UcDictionary.ContainsKey(device) == false)        { return; }

            // The editor is told first, while it is still a child, then removed from Controls. The
            // entry goes last because both earlier steps read it.
            m_UcDictionary[device].DeviceDeleted(device);
            this.Controls.Remove(m_UcDictionary[device]);
            
            m_UcDictionary.Remove(device);
        }

        /// <summary>
        /// 🜫 사용자가 배치 다이어그램에서 선택한 장치에 해당하는 파라메터 화면을 보여줌.
        /// 🜫 @param
        /// 🜫    [in] device : 새로 선택한 장치
        /// 🜫 @return
        /// 🜫     [bool][Const.RETURN_SUCCESS] : 정상처리, [Const.RETURN_FAIL] : 오류
        /// </summary>
        public bool CurrentDeviceChanged(Device device)
        {
            if (device == null)                                     { return false; }
            if (m_UcDictionary == null)                             { return false; }
            if (m_UcDictionary.ContainsKey(device) == false)        { return false; }

            // Child index 0 is the top of the z-order, so this editor covers the others without
            // any being hidden or recreated.
            this.Controls.SetChildIndex(m_UcDictionary[device], 0);
            return true;
        }

        /// <summary>
        /// 해당 장치에 대한 파라메터 뷰 반환
        /// </summary>
        public ParametersTreeView GetParametersTreeView(Device device)
        {
            // Returns null for a null device, after Dispose, or for a device that has no editor.
            if (device == null)                                     { return null; }
            if (m_UcDictionary == null)                             { return null; }
            if (m_UcDictionary.ContainsKey(device) == false)        { return null; }

            return m_UcDictionary[device].ParametersTreeView;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if(m_localDB != null)
                {
                    // Unsubscribing keeps the database from calling into a disposed panel.
                    m_localDB.Devices.AddNotify -= new AddEventHandler(Devices_AddNotify);
                    m_localDB.Devices.DelNotify -= new DelEventHandler(Devices_DelNotify);
                }

                if (m_UcDictionary != null)
                {
                    m_UcDictionary.Clear();
                    // Nulling the dictionary makes any late add or delete notification return
                    // early instead of creating controls on a disposed panel.
                    m_UcDictionary = null;
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        #region 구성품 코드
        /// <summary> 
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ParametersPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ParametersPanel";
            this.Size = new System.Drawing.Size(305, 557);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
