// Stand-in of the native host program (not the product's host): its project jobs (save, load,
// new) and the style files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Designer;
using Designer.Core;
using Designer.Diagram;
using Designer.Sequence;

namespace Host
{
    public partial class DesignerHost
    {
        /// <summary>What the host does next when the main window answers a project step (by repSeq_X).</summary>
        private readonly Dictionary<string, Action> m_afterStep = new Dictionary<string, Action>();

        /// <summary>The sheets' manager, through the receiver the start handed the host.</summary>
        private ViewManager Sheets
        {
            get { return ((HostReceiver)m_designer).ViewManager; }
        }

        /// <summary>A new project: a device of the main window and a DME.</summary>
        private void NewProject()
        {
            Store.New();
            Store.Set("dev", new List<Dictionary<string, object>>
            {
                Device("MRX-M1", "MRX", 1),
                Device("DME-M1", "DME", 2),
            });
            m_windowDevices = DeviceRows();
        }

        /// <summary>
        /// The project and style jobs: the main window's Save / Save with Style
        /// (cmd_RequestSaveToView), the sheets' Ctrl+S / Ctrl+O / Ctrl+N (main_window_project_save
        /// / _load / _new), and the style copied to or from the file the command names
        /// (cmd_styleExport, cmd_styleImport) or from the project (cmd_styleImportFromPj).
        /// False when the style to copy is missing.
        /// </summary>
        /// <param name="info">the main window's values (JSON), null from the sheets</param>
        private bool ProjectJob(string command, string info)
        {
            switch (command)
            {
                case "cmd_RequestSaveToView":
                    // The save option is a number.
                    Match type = Regex.Match(info, "\"type\"\\s*:\\s*(\\d+)");
                    SaveProject(type.Success && int.Parse(type.Groups[1].Value) == (int)CmdAttrVal.SAVE_OPTION.SAVE_OPTION_CUR_STYLE);
                    break;
                case "main_window_project_save":
                    SaveProject(false);
                    break;
                case "main_window_project_load":
                    Later(LoadProject);
                    break;
                case "main_window_project_new":
                    Later(StartNewProject);
                    break;
                case "cmd_styleExport":
                    return CopyFile(Store.StyleFile, NamedFile(info));
                case "cmd_styleImport":
                    return CopyFile(NamedFile(info), Store.StyleFile);
                case "cmd_styleImportFromPj":
                    return CopyFile(Store.ProjectStyleFile, Store.StyleFile);
            }
            return true;
        }

        /// <summary>
        /// The project save, on a later tick: the sheets give their data to the store
        /// (ViewManager.Save), the main window writes its own to the working folder and answers,
        /// then the store keeps the project (with the current style when asked).
        /// </summary>
        private void SaveProject(bool withStyle)
        {
            Later(() =>
            {
                if (Sheets.Save())
                {
                    Step("ProjectSave", () => Store.Save(withStyle));
                }
            });
        }

        /// <summary>
        /// The project load: the saved project back in the store, the main window emptied,
        /// loaded from the working folder and given the loaded project's other devices, the
        /// sheets made anew and loaded (ViewManager.Init, Load). Nothing happens when no project
        /// was saved.
        /// </summary>
        private void LoadProject()
        {
            if (Store.Load())
            {
                m_windowDevices = DeviceRows();
                Step("ProjectInitForLoad", () => Step("ProjectLoad", () => Step("DeviceConfig", () =>
                {
                    Sheets.Init();
                    Sheets.Load();
                })));
            }
        }

        /// <summary>
        /// A new project: the store's start project, the main window emptied and given the
        /// host's devices, new Project and Tuning sheets (ViewManager.Init).
        /// </summary>
        private void StartNewProject()
        {
            NewProject();
            Step("ProjectInit", () => Step("DeviceConfig", () => Sheets.Init()));
        }

        /// <summary>A project step of the main window (cmdSeq_X); then runs on its answer when it succeeded.</summary>
        private void Step(string name, Action then)
        {
            m_afterStep["repSeq_" + name] = then;
            m_mainWindow.set("cmdSeq_" + name, JsonConverter.toJson(new Dictionary<string, object>()));
        }

        /// <summary>The main window's answer of a project step (repSeq_X with its seqResult).</summary>
        private bool ProjectStepAnswered(string command, string info)
        {
            Action then;
            if (m_afterStep.TryGetValue(command, out then))
            {
                m_afterStep.Remove(command);
                object result;
                if (JsonConverter.fromJson(info).TryGetValue(CmdAttrKey.SEQ_RESULT, out result) && result.ToString() == RepSeqResult.Success.ToString())
                {
                    then();
                }
            }
            return true;
        }

        private static string NamedFile(string info)
        {
            return JsonConverter.fromJson(info)["path"].ToString();
        }

        private static bool CopyFile(string from, string to)
        {
            if (!File.Exists(from))
            {
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(from, to, true);
            return true;
        }
    }
}
