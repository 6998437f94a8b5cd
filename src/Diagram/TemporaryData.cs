/*
 * Caches editor-wide state pulled from the connector: copy/paste compatibility, clipboard object
 * info and pasted objects, preference key/value pairs, a last component ID per device, and
 * per-sheet focus fields. Each holder fetches its data with ConnectorInterface.get using an
 * "sc_cmd:" command and returns false when the reply is missing or incomplete. TemporaryData
 * builds all the holders and re-queries them in Update. GlobalTemporaryInstance creates one shared
 * TemporaryData on first request. Constructors call Update, so creating any of these objects
 * issues connector requests at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Designer.Connector;
using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// Holds whether copying between incompatible targets is allowed, the info rows for objects
    /// already copied, and the objects parsed from copied CAD data.
    /// </summary>
    class CopyTemporaryData
    {
        public bool IsRead
        {
            get { return m_isRead; }
        }
        public bool IsCopyCompatible
        {
            get { return m_isCopyCompatible; }
        }
        public List<Dictionary<string, object>> CopyInfoList
        {
            get { return m_copyInfoList; }
        }
        public GoCollection Objects
        {
            get { return m_objs; }
        }

        // 멤버 변수
        bool m_isRead = false;
        bool m_isCopyCompatible = false;
        List<Dictionary<string, object>> m_copyInfoList = new List<Dictionary<string, object>>();
        GoCollection m_objs = new GoCollection();

        /// <summary>
        /// Queries as soon as it is built; if the reply is unusable, IsRead stays false and the
        /// lists stay empty.
        /// </summary>
        public CopyTemporaryData()
        {
            Update();
        }

        // 업데이트
        public bool Update()
        {
            // 초기화
            Reset();
            
            // 리턴 인자
            bool ret = true;

            // sc:// 커맨드 실행
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Dictionary<string, object> val = new Dictionary<string, object>();

            // 가변 정보
            if(false == ConnectorInterface.get("sc_cmd:copy_compatible", new Dictionary<string, object>(), ref vals))
            {
                return false;
            }

            // An empty reply counts as failure; Reset has already cleared the flags, so IsRead and
            // IsCopyCompatible read false afterwards.
            if (0 >= vals.Count)
                return false;

            // 체크 - 첫번째 값만 필요
            val = vals.First();
            // Only the first row is inspected, and it must carry compatible_copy_enable, whose
            // text is parsed as a bool ("True" or "false" both parse).
            if (false == val.ContainsKey("compatible_copy_enable"))
            {
                return false;
            }

            // 읽음
            m_isRead = true;

            // 호환성 복사 가능 여부
            m_isCopyCompatible = bool.Parse(val["compatible_copy_enable"].ToString());

            // 이미 복사되어 있는 정보들
            {
                // The same list object is reused for the second query, and on success it becomes
                // CopyInfoList itself.
                vals.Clear();

                // 복사 객체 정보 얻기
                if (false == ConnectorInterface.get("sc_cmd:copy_object_info", new Dictionary<string, object>(), ref vals))
                {
                    // Failing to get copy object info still returns true, because the
                    // compatibility flag was read; CopyInfoList then stays empty from Reset.
                    return ret;
                }
                // 보관
                m_copyInfoList = vals;
            }

            return ret;
        }
        /// <summary>
        /// Turns the copied CAD data held by the connector into diagram objects by loading it into
        /// a scratch document of the same runtime type as the view's document, then stores them in
        /// Objects.
        /// </summary>
        public bool UpdateObjects(DesignerDrawView view)
        {
            // 복사 부분
            if (null == view)
            {
                return false;
            }

            // 리턴 인자
            bool ret = true;

            // sc:// 커맨드 실행
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Dictionary<string, object> val = new Dictionary<string, object>();

            // 가변 정보
            if (false == ConnectorInterface.get("sc_cmd:copy_cad_data", new Dictionary<string, object>(), ref vals))
            {
                return false;
            }

            // No rows, or a first row without object_cad_data, returns false and leaves the
            // current Objects untouched.
            if (0 >= vals.Count)
                return false;

            // 체크 - 첫번째 값만 필요
            val = vals.First();
            if (false == val.ContainsKey("object_cad_data"))
            {
                return false;
            }

            //object_cad_data
            GoCollection objs = new GoCollection();
            // The CAD data string is re-encoded as UTF-8 bytes so LoadForPaste can read it as a
            // stream.
            string cadData = val["object_cad_data"].ToString();
            using (MemoryStream initStream = new MemoryStream(Encoding.UTF8.GetBytes(cadData)))
            {
                GoCollection objsTemp = new GoCollection();
                Dictionary<string, string> readInfo = new Dictionary<string, string>();
                // Activator.CreateInstance needs the document type to have a public parameterless
                // constructor.
                DesignerDocument doc = (DesignerDocument)Activator.CreateInstance(view.Document.GetType());
                if(null == doc)
                {
                    ret = false;
                }
                else
                {
                    // Only a device view paired with a device document gets the target document's
                    // model name copied in, and this must happen before LoadForPaste.
                    if((view is DeviceDrawView) && (doc is DeviceDocument))
                    {
                        // Creator 가 패닉되는 이유가 이 부분 없어서 발생하는 문제였음 
                        (doc as DeviceDocument).ModelName = (view.Document as DeviceDocument).ModelName;
                    }

                    if (false == doc.LoadForPaste(out objsTemp, out readInfo, null, initStream, new System.Drawing.PointF(), null ))
                    {
                        ret = false;
                    }
                    else
                    {
                        // Every object in the loaded scratch document is collected into the new
                        // collection.
                        objs.AddRange(doc);
                    }
                }


            }

            // 보관
            m_objs = objs;

            // Objects is replaced even when the document could not be created or loaded, so in
            // that case a false result leaves Objects empty.
            return ret;
        }
        /// <summary>
        /// Clears through the properties, so the current list and collection instances are emptied
        /// in place and any caller holding them sees them empty; always returns true.
        /// </summary>
        public bool Reset()
        {
            m_isRead = false;
            m_isCopyCompatible = false;
            Objects.Clear();
            CopyInfoList.Clear();
            return true;
        }
    }

    /// <summary>
    /// Plain per-sheet state with no connector calls; TemporaryData.Update replaces it with a new,
    /// empty instance.
    /// </summary>
    class SheetTemporaryData
    {
        public string LastSelectObjectUID = "";
        public string LastFocusSheetUID = "";
        public Dictionary<string, string> ReadSheetData = new Dictionary<string, string>();
    }

    /// <summary>
    /// Tracks the last component ID for one device; it starts at 0 and is filled from the dev query
    /// in TemporaryData.Update.
    /// </summary>
    class DeviceTemporaryData
    {
        public int LastComponentID
        {
            get { return m_lastComponentID; }
            set
            {
                if (m_lastComponentID != value)
                    m_lastComponentID = value;
            }
        }

        // 멤버 변수
        private int m_lastComponentID = new int();
    }

    class PreferenceTemporaryData
    {
        public bool IsRead
        {
            get { return m_isRead; }
        }
        /// <summary>
        /// Reading PrefInfo before a successful read calls Update again, so each access after a
        /// failed query sends a new connector request.
        /// </summary>
        public Dictionary<string, object> PrefInfo
        {
            get
            {
                if (false == m_isRead)
                    Update();
                return m_prefInfo;
            }
        }

        // 멤버 변수
        bool m_isRead = false;
        Dictionary<string, object> m_prefInfo = new Dictionary<string, object>();

        public PreferenceTemporaryData()
        {
            Update();
        }

        // 업데이트
        public bool Update(List<Dictionary<string, object>> vals = null)
        {
            // 리턴 인자
            bool ret = true;

            // Without rows, the map is cleared and refilled from the preference query; with rows
            // given, they are merged into the existing map with no clearing and no connector call.
            if (null == vals)
            {
                m_prefInfo.Clear();

                // sc:// 커맨드 실행
                vals = new List<Dictionary<string, object>>();

                // 가변 정보
                ret = ConnectorInterface.get("sc_cmd:preference", new Dictionary<string, object>(), ref vals);
            }

            if(ret)
            {
                foreach (Dictionary<string, object> val in vals)
                {
                    // Rows missing either key are skipped; values are stored as strings, and a
                    // later row with the same key overwrites an earlier one.
                    if (val.ContainsKey("pref_key") && val.ContainsKey("pref_val"))
                    {
                        string key = val["pref_key"].ToString();
                        string value = val["pref_val"].ToString();
                        if (m_prefInfo.ContainsKey(key))
                            m_prefInfo[key] = value;
                        else
                            m_prefInfo.Add(key, value);
                    }
                }
                // Marked as read even when no row was usable, so an empty reply stops PrefInfo
                // from retrying.
                m_isRead = true;
            }

            return ret;
        }
        public object GetValue(string key)
        {
            // A missing key returns an empty string rather than null; going through PrefInfo may
            // trigger a fresh query first.
            if (!PrefInfo.ContainsKey(key))
                return "";
            return PrefInfo[key];
        }
    }

    /// <summary>
    /// Root of the cached data, holding the copy, sheet and preference holders and a map from
    /// device UID to its DeviceTemporaryData.
    /// </summary>
    class TemporaryData
    {
        public CopyTemporaryData CopyData
        {
            get { return m_copyData; }
        }
        public SheetTemporaryData SheetData
        {
            get { return m_sheetData; }
        }
        public PreferenceTemporaryData PreferenceData
        {
            get { return m_prefData; }
        }
        /// <summary>
        /// Returns null for an empty or unregistered UID; a null UID reaches ContainsKey, which
        /// throws ArgumentNullException.
        /// </summary>
        public DeviceTemporaryData GetDeviceData(string devUID)
        {
            if (devUID == "") { return null; }
            if (!m_deviceData.ContainsKey(devUID)) { return null; }
            return m_deviceData[devUID];
        }
        /// <summary>
        /// The first entry for a UID wins, and later adds with the same UID are ignored without
        /// notice.
        /// </summary>
        public void AddDeviceData(string devUID, DeviceTemporaryData deviceData)
        {
            if (devUID == "" || deviceData == null) { return; }
            if (m_deviceData.ContainsKey(devUID)) { return; }
            m_deviceData.Add(devUID, deviceData);
        }
        public void DelDeviceData(string devUID)
        {
            if (devUID == "") { return; }
            if (m_deviceData.ContainsKey(devUID))
            {
                m_deviceData.Remove(devUID);
            }
        }

        // 멤버 변수
        // 복사 정보
        CopyTemporaryData m_copyData = new CopyTemporaryData();
        // 각 시트별 사용 정보
        SheetTemporaryData m_sheetData = new SheetTemporaryData();
        // 설정 정보
        PreferenceTemporaryData m_prefData = new PreferenceTemporaryData();
        // Device 만 사용하는 정보
        Dictionary<string, DeviceTemporaryData> m_deviceData = new Dictionary<string, DeviceTemporaryData>();

        // 생성자
        public TemporaryData()
        {
            // Update replaces the holders made by the field initializers, so the copy and
            // preference queries run once for each on construction and again here.
            Update();
        }

        // 업데이트
        public bool Update()
        {
            // 복사 정보
            m_copyData = new CopyTemporaryData();

            // 각 시트별 사용 정보
            m_sheetData = new SheetTemporaryData();

            // 설정 정보
            m_prefData = new PreferenceTemporaryData();

            // Device
            m_deviceData.Clear();

            // sc:// 커맨드 실행
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            // If the device query fails, the other holders have already been replaced and the
            // device map stays empty.
            if (false == ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref vals))
            {
                return false;
            }

            // 초기화
            foreach (Dictionary<string, object> val in vals)
            {
                // Each row needs both the device UID and the last component ID; other rows are
                // ignored.
                if (val.ContainsKey("dev_uniq_id") && val.ContainsKey("dev_last_component_id"))
                {
                    string devUID = val["dev_uniq_id"].ToString();
                    int lastCompID = 0;
                    // A value that does not parse leaves the ID at 0.
                    int.TryParse(val["dev_last_component_id"].ToString(), out lastCompID);

                    DeviceTemporaryData deviceData = new DeviceTemporaryData();
                    deviceData.LastComponentID = lastCompID;
                    // Duplicate device UIDs in the reply keep the first row's ID.
                    AddDeviceData(devUID, deviceData);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Gives the program one shared TemporaryData.
    /// </summary>
    sealed class GlobalTemporaryInstance
    {
        // 임시 데이터 생성
        static TemporaryData tmpData;
        
        // 인스턴스 반환
        public static TemporaryData instance()
        {
            // The object is created on the first call, so the connector must be reachable by then;
            // later calls return the same object, which can be refreshed with its Update method.
            return tmpData ?? (tmpData = new TemporaryData());
        }
    }
}
