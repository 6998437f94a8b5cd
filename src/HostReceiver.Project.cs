using System.Collections.Generic;
using System.Linq;
using Designer.Core;
using Designer.Diagram;
using Designer.Memory;
using Designer.Sequence;
using Designer.UI;

namespace Designer
{
    internal partial class HostReceiver
    {
        /// <summary>
        /// The sheets' manager: the host calls its Init, Load and Save for its project jobs.
        /// </summary>
        public ViewManager ViewManager
        {
            get { return m_viewManager; }
        }

        /// <summary>
        /// The host's project steps for the main window (cmdSeq_ProjectInit, _ProjectInitForLoad,
        /// _ProjectLoad, _ProjectSave, cmdSeq_DeviceConfig): the window does its part with its
        /// data in the working folder and answers repSeq_X with the result. False for any other
        /// command.
        /// </summary>
        private bool ProjectStep(string key)
        {
            string path = GlobalDatabaseInstance.instance().Application.WorkPath;
            bool done;
            switch (key)
            {
                case "cmdSeq_ProjectInit":
                    ClearDevices();
                    done = m_localDB.ClearFile(path);
                    break;
                case "cmdSeq_ProjectInitForLoad":
                    ClearDevices();
                    done = true;
                    break;
                case "cmdSeq_ProjectLoad":
                    done = LoadProject();
                    break;
                case "cmdSeq_ProjectSave":
                    done = SaveProject(path);
                    break;
                case "cmdSeq_DeviceConfig":
                    Program.AddDevices(m_localDB);
                    done = true;
                    break;
                default:
                    return false;
            }
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer.Add(CmdAttrKey.SEQ_RESULT, (done ? RepSeqResult.Success : RepSeqResult.Failed).ToString());
            answer.Add(CmdAttrKey.SEQ_PROGRESS, ((int)Const.DefSendResult.SUCCESS).ToString());
            return ConnecterInterface.ntf("repSeq_" + key.Substring("cmdSeq_".Length), answer);
        }

        /// <summary>
        /// The main window's devices and diagrams as saved in the working folder
        /// (designer_systemN.xml, {device}/designer.diagram). False when none were saved there.
        /// </summary>
        internal bool LoadProject()
        {
            string path = GlobalDatabaseInstance.instance().Application.WorkPath;
            bool ret = m_localDB.Load(path);
            if (!ret)
            {
                return false;
            }
            foreach (Device device in m_localDB.SupportedDevices)
            {
                DiagramView view = m_localDB.GetControllerDiagramView(device.ID);
                ret = view != null && view.Load(path) && ret;
            }
            return ret;
        }

        /// <summary>The main window's devices and diagrams to the working folder, its preferences to the settings folder.</summary>
        private bool SaveProject(string path)
        {
            bool ret = m_localDB.Save(path);
            foreach (Device device in m_localDB.SupportedDevices)
            {
                DiagramView view = m_localDB.GetControllerDiagramView(device.ID);
                ret = view != null && view.Save(path) && ret;
            }
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            return gdb.PreferenceSave(gdb.Application.SettingPath) && ret;
        }

        private void ClearDevices()
        {
            foreach (Device device in m_localDB.Devices.ToList())
            {
                m_localDB.Devices.DelInfo(device);
            }
        }
    }
}
