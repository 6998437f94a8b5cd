/*
 * Keeps the project sheets in ViewMap and handles their life cycle: creating one fresh sheet,
 * saving all sheets, and loading them from reply data or from a folder's XML files. It routes
 * reply and query calls to the ProjectDrawView that FindView picks from the key. It also keeps a
 * list of DeviceDrawView objects registered as "rebirth" views, looked up by DeviceUID; Init and
 * both Load methods clear ViewMap and this list first. Each public method other than the
 * constructor catches exceptions and reports failure as false, or as null or an empty list for
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Diagram
{
    //*********************************************************************
    //  Project
    //*********************************************************************
    internal class ProjectViewManager : DesignerViewManager
    {
        /// <summary>
        /// Registered device views with no duplicates, because RegistRebirthDeviceSheetObject
        /// checks Contains before adding; it is searched by DeviceUID.
        /// </summary>
        private List<DeviceDrawView> m_reverseDevViews = new List<DeviceDrawView>();

        public ProjectViewManager(ViewManager viewManager) : base(viewManager)
        {
        }

        /// <summary>
        /// The path is used only to delete its "/project" subfolder; afterwards ViewMap holds one
        /// new sheet. The result is false if that sheet has an empty UniqueID or ViewMap.Add fails.
        /// </summary>
        public override bool Init(string path)
        {
            bool ret = true;

            try
            {
                path += ("/project");
                Common.DesignerDirectory.Delete(path);

                ViewMap.Clear();
                CleanupRebirthDeviceSheetObject();

                ProjectDrawView proj = CreateProjectDrawView();
                if( proj != null && proj.UniqueID != string.Empty)
                {
                    ret = ViewMap.Add(proj.UniqueID, proj, false);
                }
                else
                {
                    ret = false;
                }
            }
            catch ( Exception ) {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Saves views in ViewMap order and stops at the first failure, so the views after it are
        /// not saved; an empty map gives true.
        /// </summary>
        public override bool Save(bool isClearModify)
        {
            bool ret = true;

            try
            {
                foreach (KeyValuePair<string, DesignerDrawView> e in ViewMap)
                {
                    if (e.Value != null && !e.Value.Save(isClearModify))
                    {
                        ret = false;
                        break;
                    }
                }
            }
            catch (Exception )
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Each view is written to "&lt;path&gt;/project/&lt;UniqueID&gt;.xml", so path "base" and
        /// id "abc" give "base/project/abc.xml". Saving stops at the first failure, and files
        /// already written stay on disk.
        /// </summary>
        public override bool Save(string path, bool isClearModify)
        {
            bool ret = true;

            try
            {
                path += ("/project");
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                foreach (KeyValuePair<string, DesignerDrawView> e in ViewMap)
                {
                    if (e.Value != null)
                    {
                        string fn = (path + "/" + e.Value.UniqueID + ".xml");
                        if (!e.Value.Save(fn, isClearModify))
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }
            catch ( Exception )
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Entries without "sheet_type" are skipped, but an entry that has "sheet_type" without
        /// "sheet_uniq_id" throws KeyNotFoundException, which is caught and returned as false.
        /// Loading stops at the first failure, and the views already added remain in ViewMap.
        /// </summary>
        public override bool Load(List<Dictionary<string, object>> vals)
        {
            if (vals == null)
            {
                return false;
            }

            bool ret = true;

            try
            {
                // Clearing both first means no earlier sheet or registered device view survives a
                // reload.
                ViewMap.Clear();
                CleanupRebirthDeviceSheetObject();

                foreach (Dictionary<string, object> e in vals)
                {
                    if (!e.ContainsKey("sheet_type"))
                    {
                        continue;
                    }

                    string uid = e["sheet_uniq_id"].ToString();
                    string type = e["sheet_type"].ToString();
                    // Only non-empty ids of type "ProjectSheet" are loaded; other entries are
                    // skipped and do not cause failure.
                    if ( uid == string.Empty || type != "ProjectSheet")
                    {
                        continue;
                    }

                    ProjectDrawView proj = new ProjectDrawView(this);
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add("sheet_uniq_id", uid);
                    proj.Initialize(key);
                    if ( !proj.Load())
                    {
                        ret = false;
                        break;
                    }
                    if ( !ViewMap.Add(proj.UniqueID, proj, false))
                    {
                        ret = false;
                        break;
                    }
                }
            }
            catch (Exception )
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Reads every top-level *.xml file under "&lt;path&gt;/project" and uses its file name
        /// without the extension as the sheet id, the reverse of Save(path, ...). If the folder is
        /// missing, GetFiles throws DirectoryNotFoundException and the result is false.
        /// </summary>
        public override bool Load(string path)
        {
            bool ret = true;

            try
            {
                ViewMap.Clear();
                CleanupRebirthDeviceSheetObject();

                path += ("/project");
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
                foreach (System.IO.FileInfo f in dir.GetFiles("*.xml", System.IO.SearchOption.TopDirectoryOnly))
                {
                    if (f != null)
                    {
                        string uid = System.IO.Path.GetFileNameWithoutExtension(f.FullName);

                        ProjectDrawView proj = new ProjectDrawView(this);
                        Dictionary<string, object> key = new Dictionary<string, object>();
                        key.Add("sheet_uniq_id", uid);
                        proj.Initialize(key);

                        // Rebuilds the same file name that Save(path, ...) writes.
                        string fn = path + "/" + uid + ".xml";
                        if (!proj.Load(fn))
                        {
                            ret = false;
                            break;
                        }

                        if (!ViewMap.Add(proj.UniqueID, proj, false))
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception )
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns false when no project view matches the key; otherwise it returns the view's own
        /// result. ReplyDelObject and the ReplySet* methods below follow the same routing.
        /// </summary>
        public override bool ReplyAddObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.ReplyAddObject(0, key, vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool ReplyDelObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.ReplyDelObject(0, key, vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool ReplySetDeviceLabel(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.ReplySetDeviceLabel(0, key, vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool ReplySetDeviceUnitID(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.ReplySetDeviceUnitID(0, key, vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool ReplySetDeviceDCPConfig(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.ReplySetDeviceDCPConfig(0, key, vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool GetSelectDevices(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.GetSelectDevices(key, ref vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool GetDeviceDCPConfig(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                ProjectDrawView pv = FindView(key) as ProjectDrawView;
                if (pv == null)
                {
                    return false;
                }
                return pv.GetDeviceDCPConfig(key, ref vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The contents of key are not used, only its null check. Link info from every project view
        /// is appended to vals without clearing it first, so repeated calls with the same list
        /// accumulate entries.
        /// </summary>
        public bool GetSpeakerLinks(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null)
                {
                    return false;
                }

                foreach (DesignerDrawView dv in ViewMap.Values)
                {
                    ProjectDrawView pv = dv as ProjectDrawView;
                    if (pv != null)
                    {
                        vals.AddRange(pv.GetLinkConnectedInfo());
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Always hands the request to the first view that ViewMap.Values enumerates; an empty map
        /// or a first view that is not a ProjectDrawView gives false.
        /// </summary>
        public bool RequestAddRestoreDevices(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null)
                {
                    return false;
                }

                if (0 >= ViewMap.Values.Count)
                {
                    return false;
                }

                ProjectDrawView pv = (ViewMap.Values.First() as ProjectDrawView);
                if (pv == null)
                {
                    return false;
                }

                return pv.RequestAddRestoreDevices(reqUID, key, vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards vals with an empty key to the tuning view manager's ReplyDelObjectFromProject
        /// and returns its result.
        /// </summary>
        public bool DeleteDeviceObjectForTuning(List<Dictionary<string, object>> vals)
        {
            try
            {
                return ViewManager.TuningViewManager.ReplyDelObjectFromProject(new Dictionary<string, object>(), vals);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for null or any object that is not a DeviceDrawView; a view already
        /// registered returns true without being added again.
        /// </summary>
        public bool RegistRebirthDeviceSheetObject(object view)
        {
            bool isAdd = true;

            try
            {
                DeviceDrawView v = view as DeviceDrawView;
                if (v != null)
                {
                    if (!m_reverseDevViews.Contains(v))
                    {
                        m_reverseDevViews.Add(v);
                    }
                }
                else
                {
                    isAdd = false;
                }
            }
            catch (Exception )
            {
                return false;
            }

            return isAdd;
        }


        public bool CleanupRebirthDeviceSheetObject()
        {
            try
            {
                m_reverseDevViews.Clear();
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }


        /// <summary>
        /// Removes every registered view whose DeviceUID is in latestDevs. For example, with A, B
        /// and C registered and latestDevs {B}, A and C remain. Matches are collected first because
        /// removing from a List during its foreach would throw InvalidOperationException. A null
        /// latestDevs throws and gives false only when the list is non-empty.
        /// </summary>
        public bool CleanupRebirthDeviceSheetObject(List<string> latestDevs)
        {
            try
            {
                List<DeviceDrawView> chk = new List<DeviceDrawView>();
                foreach (DeviceDrawView v in m_reverseDevViews)
                {
                    DeviceDrawView dv = v as DeviceDrawView;
                    if (dv == null)
                    {
                        continue;
                    }
                    if (latestDevs.Contains(dv.DeviceUID))
                    {
                        chk.Add(dv);
                    }
                }
                foreach (DeviceDrawView v in chk)
                {
                    if (v == null)
                    {
                        continue;
                    }
                    if (m_reverseDevViews.Contains(v))
                    {
                        m_reverseDevViews.Remove(v);
                    }
                }
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first registered view whose DeviceUID equals uid, or null if none matches.
        /// </summary>
        public override object GetRebirthDeviceSheetObject(string uid)
        {
            DeviceDrawView dv = null;

            try
            {
                foreach (DeviceDrawView v in m_reverseDevViews)
                {
                    DeviceDrawView n = v as DeviceDrawView;
                    if (n == null)
                    {
                        continue;
                    }
                    if (n.DeviceUID != uid)
                    {
                        continue;
                    }
                    dv = n;
                    break;
                }
            }
            catch (Exception )
            {
            }

            return dv;
        }

        /// <summary>
        /// DeviceUIDs in registration order; empty when nothing is registered.
        /// </summary>
        public List<string> GetRebirthDevices()
        {
            List<string> ret = new List<string>();

            try
            {
                foreach (DeviceDrawView v in m_reverseDevViews)
                {
                    DeviceDrawView dv = v as DeviceDrawView;
                    if (dv == null)
                    {
                        continue;
                    }
                    ret.Add(dv.DeviceUID);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// The new sheet's id is a freshly generated GUID.
        /// </summary>
        private ProjectDrawView CreateProjectDrawView()
        {
            ProjectDrawView proj = new ProjectDrawView(this);
            if (proj == null)
            {
                return null;
            }

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", Common.GuidCreator.NewGuid());
            proj.Initialize(key);

            return proj;
        }

        /// <summary>
        /// When both "dev_uniq_id" and another key are present, "dev_uniq_id" takes precedence: the
        /// first project view that contains that object is chosen, or null. Otherwise the base
        /// lookup decides; a null key gives null.
        /// </summary>
        protected override DesignerDrawView FindView(Dictionary<string, object> key)
        {
            DesignerDrawView v = null;

            if (key == null)
            {
                return null;
            }

            if (key.ContainsKey("dev_uniq_id"))
            {
                string uid = key["dev_uniq_id"].ToString();
                foreach (DesignerDrawView dv in ViewMap.Values)
                {
                    ProjectDrawView pv = dv as ProjectDrawView;
                    if (pv != null && pv.IsExistObject(uid))
                    {
                        v = pv;
                        break;
                    }
                }
            }
            else
            {
                v = base.FindView(key);
            }

            return v;
        }
    }
}
