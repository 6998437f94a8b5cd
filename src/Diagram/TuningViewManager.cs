/*
 * Manages the tuning sheets of a project. Their views live in the inherited ViewMap, keyed by
 * unique ID, and are saved as one XML file per view under a "tuning" folder below the given path.
 * Init deletes that folder and creates one fresh tuning view with a new GUID. The two Load methods
 * rebuild ViewMap from connector sheet rows or from the XML files. Connector replies for adding or
 * deleting objects go to the view found by key, while project-wide deletes and zone additions go
 * through the tuning views in the map. Exceptions are caught and reported as false.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    // Tuning 문서 전용 ViewManager
    class TuningViewManager : DesignerViewManager
    {
        // 생성자
        public TuningViewManager(ViewManager viewManager) : base(viewManager) { }

        // 초기화
        override public bool Init(string path)
        {
            // Any tuning files already saved under the path are deleted before the single new view
            // is made, so Init discards previous tuning data on disk.
            bool ret = true;
            try 
            {
                // path 설정
                path += @"/tuning";

                // 디렉토리 삭제
                DesignerDirectory.Delete(path);

                // 초기화
                ViewMap.Clear();

                // Tunning
                TuningDrawView tuningView = CreateTuningDrawView();
                // A view with an empty UniqueID is not added and Init returns false.
                if (null != tuningView && string.Empty != tuningView.UniqueID)
                    ret = ViewMap.Add(tuningView.UniqueID, tuningView);
                else
                    ret = false;
            }
            catch (Exception) { ret = false; }

            return ret;
        }

        // 저장
        override public bool Save(bool isClearModify)
        {
            // Every view is saved even after one fails; the result is false if any save failed.
            bool ret = true;
            try
            {
                foreach (KeyValuePair<string, DesignerDrawView> pair in ViewMap)
                {
                    if(null != pair.Value)
                    {
                        if (false == pair.Value.Save(isClearModify))
                        {
                            ret = false;
                        }
                    }
                }
            }
            catch (Exception) { ret = false; }

            return ret;
        }
        // 저장
        override public bool Save(string path, bool isClearModify)
        {            
            // Each view is written to tuning/<UniqueID>.xml, the same name Load(path) reads back
            // as the ID; for example path "C:/p" and ID "abc" give "C:/p/tuning/abc.xml".
            bool ret = true;
            try
            {
                // path 설정
                path += @"/tuning";

                // 디렉토리 검사
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                foreach (KeyValuePair<string, DesignerDrawView> pair in ViewMap)
                {
                    if(null != pair.Value)
                    {
                        // 파일 생성
                        string fileName = path + @"/" + pair.Value.UniqueID + @".xml";

                        // 파일 저장
                        if (false == pair.Value.Save(fileName, isClearModify))
                        {
                            ret = false;
                        }
                    }
                }
            }
            catch (Exception) { ret = false; }

            return ret;
        }

        // 읽기
        override public bool Load(List<Dictionary<string, object>> vals)
        {
            // ViewMap is cleared before the loop, so a failure partway leaves only the views
            // loaded so far.
            if (null == vals) return false;

            bool ret = true;
            try
            {
                // 초기화
                ViewMap.Clear();

                // 뷰 생성
                foreach (Dictionary<string, object> item in vals)
                {
                    // item 검사
                    if (false == item.ContainsKey("sheet_type"))
                        continue;

                    // uniq 아이디 얻기
                    string uniqID = item["sheet_uniq_id"].ToString();
                    // Rows without sheet_type are skipped, but a row with sheet_type and no
                    // sheet_uniq_id throws KeyNotFoundException, which the catch turns into false.
                    string type = item["sheet_type"].ToString();

                    // 체크
                    if ((String.Empty != uniqID) && "TuningSheet" == type)
                    {
                        // 뷰 생성
                        TuningDrawView tuningView = new TuningDrawView(this);
                        // The view is keyed only by its sheet_uniq_id before it loads itself.
                        Dictionary<string, object> key = new Dictionary<string, object>();
                        key.Add("sheet_uniq_id", uniqID);
                        tuningView.Initialize(key);

                        // 읽기
                        if (false == tuningView.Load())
                        {
                            // The first view that fails to load or register stops the whole load.
                            ret = false; break;
                        }
   
                        // 뷰 추가
                        if (false == ViewMap.Add(tuningView.UniqueID, tuningView))
                        {
                            ret = false; break;
                        }
                    }
                }
             }
            catch (Exception) { ret = false; }

            return ret;
        }
        // 읽기
        override public bool Load(string path)
        {
            // A missing tuning folder makes GetFiles throw DirectoryNotFoundException, caught as
            // false, after ViewMap has already been emptied.
            bool ret = true;
            try
            {
                // 초기화
                ViewMap.Clear();

                // path 설정
                path += @"/tuning";


                // Device 파일 열기
                DirectoryInfo dir = new DirectoryInfo(path);
                // Only .xml files directly in the tuning folder are read, not those in subfolders.
                foreach (FileInfo file in dir.GetFiles("*.xml", SearchOption.TopDirectoryOnly))
                {
                    if(null != file)
                    {
                        // xml 파일 이름 획득
                        string uniqID = Path.GetFileNameWithoutExtension(file.FullName);

                        // 뷰 생성
                        TuningDrawView tuningView = new TuningDrawView(this);
                        Dictionary<string, object> key = new Dictionary<string, object>();
                        key.Add("sheet_uniq_id", uniqID);
                        tuningView.Initialize(key);

                        // 읽기
                        string fileName = path + @"/" + uniqID + @".xml";
                        if (false == tuningView.Load(fileName))
                        {
                            ret = false; break;
                        }

                        // 뷰 추가
                        if (false == ViewMap.Add(tuningView.UniqueID, tuningView))
                        {
                            ret = false; break;
                        }
                    }
                }
            }
            catch (Exception) { ret = false; }

            return ret;
        }

        // 오브젝트 추가 컨넥터 응답 처리
        public override bool ReplyAddObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // FindView picks the view from the key; a found view that is not a tuning view gives
            // false.
            try
            {
                TuningDrawView view = FindView(key) as TuningDrawView;
                if (null == view) return false;

                // 노드 추가
                return view.ReplyAddObjectNode(key, vals);
            }
            catch (Exception) { return false; }
        }
        // 오브젝트 삭제 컨넥터 응답 처리
        public override bool ReplyDelObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                TuningDrawView view = FindView(key) as TuningDrawView;
                if (null == view) return false;

                // 노드 삭제
                return view.ReplyDelObjectNode(key, vals);
            }
            catch (Exception) { return false; }
        }

        // 프로젝트에서 오브젝트 삭제 컨넥터 응답 처리
        public bool ReplyDelObjectFromProject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Deletes the given objects from every tuning view, building for each one a key with
            // that view's own sheet ID plus the caller's undoredo entry when present; the first
            // failure stops the loop.
            try
            {
                if (null == key) return false;

                bool ret = true;
                foreach (KeyValuePair<string, DesignerDrawView> pair in ViewMap)
                {
                    // 튜닝 다이어그램만 얻기
                    TuningDrawView view = pair.Value as TuningDrawView;

                    if(null != view)
                    {
                        // 다이어그램이 가지고 있는것만 삭제시킨다. 여기선 튜닝시트만 순환하기 때문에
                        // 다른시트는 Designer 에서 삭제 시킨다.
                        Dictionary<string, object> keyTemp = new Dictionary<string, object>();
                        keyTemp.Add("sheet_uniq_id", view.UniqueID);
                        if (key.ContainsKey("undoredo"))
                            keyTemp.Add("undoredo", key["undoredo"]);

                        // 노드 삭제
                        ret = view.ReplyDelObjectNodeFromProject(keyTemp, vals);
                        if (false == ret) break;
                    }
                }
                return ret;
            }
            catch (Exception) { return false; }
        }


        // 튜닝 부분 추가
        public bool AddTuningZoneObjectFromProject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Only the first tuning view found in ViewMap receives the objects; with no tuning
            // view the method returns true without adding anything.
            bool ret = true;
            try 
            {
                foreach (KeyValuePair<string, DesignerDrawView> pair in ViewMap)
                {
                    // 튜닝 다이어그램만 얻기
                    TuningDrawView view = pair.Value as TuningDrawView;
                    if (null != view)
                    {
                        ret = view.AddObject(key, vals);
                        break;
                    }
                }
            }
            catch (Exception) { ret = false; }
            return ret;
        }


        // 다이어그램이 가지는 오브젝트에 신호 정보 얻기
        public override bool GetObjectSignalPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            // tuning 의 경우 object 부분은 project 에 포함됨.
            return this.ViewManager.ProjectViewManager.GetObjectSignalPorts(key, ref vals);
        }

        // 튜닝 디자인뷰 생성
        TuningDrawView CreateTuningDrawView()
        {
            TuningDrawView ret = new TuningDrawView(this);
            if(null == ret) return null;
            
            // A fresh GUID becomes the sheet_uniq_id, giving the same key shape the Load methods
            // pass to Initialize.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", GuidCreator.NewGuid());
            ret.Initialize(key);
            
            return ret;
        }
    }
}
