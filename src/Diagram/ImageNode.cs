/*
 * Represents a diagram image node that starts hidden and locked, loads its picture from a file
 * into memory, and reads or changes its size and location through dictionary lists while keeping
 * it inside the view's document area. Initialize must run first, since it stores the unique ID
 * that GetNotifyKey later places in every notification key. SetSize and SetLocation read the first
 * dictionary of the list and apply the change. When asked, they build a key with GetNotifyKey and
 * pass it with the new values to ConnectorInterface.notify. SetLocation clamps the point itself
 * and then moves through DoMove, which clamps again, and GetProperties reports the same four
 * values back.
 */
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DB = Designer.Database;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    /// Implements IDesignerObject mostly with fixed answers: the node cannot be duplicated or
    /// pasted onto, and each Set method for fonts, colors, borders and brushes returns false
    /// without changing anything.
    /// </summary>
    internal class ImageNode : GoImage, IDesignerObject
    {
        /// <summary>
        /// オブジェクトを特定するための一意なIDを取得する
        /// </summary>
        public string UniqueID
        {
            // Empty until Initialize runs; GetNotifyKey copies this value into the object_uniq_id
            // entry of each notification key.
            get { return m_uniqueID; }
        }

        #region オブジェクト識別

        /// <summary>
        /// オブジェクトを識別する名称
        /// </summary>
        public static readonly string ObjectName = "Image";

        #endregion

        #region オブジェクト情報

        // 一意な識別ID
        private string m_uniqueID = string.Empty;

        // 画像のパス
        private string m_imagePath = string.Empty;

        /// <summary>
        /// 画像ファイルのパスを取得する
        /// </summary>
        public virtual string ImagePath
        {
            // Set directly by ImageTransformar when loading; SetImage also rewrites it and clears
            // it to empty when the file is missing.
            get { return m_imagePath; }
            set { m_imagePath = value; }
        }

        /// <summary>
        /// 自己完結型オブジェクト
        /// </summary>
        public virtual bool IsSelfContained
        {
            get { return true; }
        }

        /// <summary>
        /// トップレベルオブジェクト
        /// </summary>
        public virtual bool IsTopObject
        {
            get { return true; }
        }

        /// <summary>
        /// オブジェクトの表示形態
        /// </summary>
        public virtual string ObjectDispMode
        {
            get { return ""; }
        }

        /// <summary>
        /// データベースから取得した初期情報
        /// </summary>
        public virtual DB.DBObject DatabaseInfo
        {
            get { return null; }
        }

        /// <summary>
        /// イメージオブジェクトの表示可能な最大幅（[pix]）
        /// </summary>
        public virtual int MaxWidth
        {
            // A fixed limit of 1000 pixels, virtual so a derived node type can return another
            // value.
            get { return 1000; }
        }

        /// <summary>
        /// イメージオブジェクトの表示可能な最大高さ（[pix]）
        /// </summary>
        public virtual int MaxHeight
        {
            get { return 1000; }
        }

        /// <summary>
        /// オブジェクトのディレクトリパス
        /// </summary>
        public virtual string DirectoryPath
        {
            // Computed anew on each read by passing this node to ObjectDirectoryPathCreater, so
            // nothing is cached here.
            get { return Common.ObjectDirectoryPathCreater.GetObjectDirectoryPath(this); }
        }

        #endregion

        #region オブジェクト生成・破棄

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageNode()
            : base()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="uid">一意なID</param>
        public virtual void Initialize(string uid)
        {
            // The ID is kept as given; ImageTransformar passes either the stored ID or, in replace
            // mode, a new GUID.
            m_uniqueID = uid;

            // オブジェクトの設定
            Selectable = false;
            // The node starts hidden and cannot be selected, deleted or copied;
            // ImageTransformar.ConsumeAttributes sets Visible to true only when it loaded an image
            // body, so a node with no picture stays invisible.
            Visible = false;
            Deletable = false;
            Copyable = false;
        }

        #endregion

        #region オブジェクトの情報操作

        /// <summary>
        /// オブジェクトを判別する名称を取得する
        /// </summary>
        /// <returns>オブジェクトを判別する名称</returns>
        public virtual string GetObjectName()
        {
            return ObjectName;
        }

        /// <summary>
        /// カーソル名を取得する
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <returns>カーソル名</returns>
        public override string GetCursorName(GoView view)
        {
            // After Initialize, Selectable is false, so the SizeAll cursor appears only if
            // selection is turned back on later.
            if (Selectable)
            {
                return "SizeAll";
            }
            else
            {
                return base.GetCursorName(view);
            }
        }

        /// <summary>
        /// データベース情報設定関数
        /// </summary>
        /// <returns>データベース情報を設定したらtrue、設定していないときfalse</returns>
        public virtual bool SetStyleForDatabase()
        {
            // Image nodes take no style from the database, so this answers false and DatabaseInfo
            // stays null.
            return false;
        }

        /// <summary>
        /// 特定のオブジェクトを得る
        /// </summary>
        /// <param name="node">追尾したいノード</param>
        /// <param name="type">フォーカスの判定を行いたいプロパティ</param>
        /// <returns>一致するオブジェクトが格納されているコレクション</returns>
        public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type)
        {
            // Collects, from the children of node and recursively from any DesignerGroup among
            // them, each object whose runtime type equals type, derives from it, or implements it
            // as an interface.
            GoCollection objects = new GoCollection();
            // The delegate variable is declared as null first so the lambda body can call itself
            // through it while walking up the base-type chain.
            Func<Type, Type, bool> matchType = null;
            matchType = (Type target, Type want) =>
            {
                if (target == null)
                {
                    return false;
                }
                else if (want == null)
                {
                    return false;
                }
                else if (target != want)
                {
                    var intefaces = target.GetInterfaces();
                    if (intefaces != null)
                    {
                        foreach (var face in intefaces)
                        {
                            if (face == want)
                            {
                                return true;
                            }
                        }
                    }
                    // Climbs to the base class; the chain ends when BaseType becomes null above
                    // object, which the null check at the top turns into false.
                    return matchType(target.BaseType, want);
                }
                else
                {
                    return true;
                }
            };

            // The cast throws InvalidCastException if node is not a GoGroup.
            foreach (GoObject o in ((GoGroup)node))
            {
                if (matchType(o.GetType(), type))
                {
                    objects.Add(o);
                }

                // A nested group is both tested itself and searched; its matches are appended
                // right after it, so the result lists objects depth-first in child order.
                if (o is DesignerGroup)
                {
                    var goGr = o as DesignerGroup;
                    var addDatas = GetTypeMatchObjects(goGr, type);
                    objects.AddRange(addDatas);
                }
            }
            return objects;
        }

        #endregion

        /// <summary>
        /// 複製可能か
        /// </summary>
        public bool CanDuplicate()
        {
            return false;  // 複製禁止区分
        }

        /// <summary>
        /// パラメータのペーストを許可するか
        /// </summary>
        public virtual bool CanPasteParameters()
        {
            return false;
        }

        /// <summary>
        /// オブジェクトの移動処理を行う
        /// </summary>
        /// <param name="view">対象となるviewオブジェクト</param>
        /// <param name="origLoc">現在地</param>
        /// <param name="newLoc">移動後のオブジェクト位置</param>
        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            // Clamps the new top-left so the whole image stays inside the rectangle that starts at
            // DocumentTopLeft and has the size DocumentSize. Example: top-left (0,0), size
            // 800x600, image 100x50, request (750,-10): Y becomes 0, then 750+100 exceeds 800, so
            // X becomes 700 and the node moves to (700,0).
            if (newLoc.X < view.DocumentTopLeft.X)
            {
                newLoc.X = view.DocumentTopLeft.X;
            }
            if (newLoc.Y < view.DocumentTopLeft.Y)
            {
                newLoc.Y = view.DocumentTopLeft.Y;
            }
            // The right and bottom checks run after the left and top ones, so for an image larger
            // than the document the far-edge clamp decides the final value.
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + Size.Width)
            {
                newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + Size.Height)
            {
                newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - Size.Height;
            }
            base.DoMove(view, origLoc, newLoc);
        }

        /// <summary>
        /// 画像を動的に設定する
        /// </summary>
        /// <param name="imageFilePath">画像のファイルパス</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetImage(string imageFilePath)
        {
            // rtn is never changed, so the result is true both when the file loads and when it is
            // missing.
            bool rtn = true;
            // Only existence is checked here; a file that exists but cannot be decoded makes
            // CreateImage throw instead of returning false.
            if (System.IO.File.Exists(imageFilePath))
            {
                this.Image = CreateImage(imageFilePath);
                m_imagePath = imageFilePath;
            }
            else
            {
                // A missing file clears both the picture and the path, so
                // ImageTransformar.GenerateAttributes then writes no name or body for this node.
                this.Image = null;
                m_imagePath = string.Empty;
            }
            return rtn;
        }

        /// <summary>
            /// オブジェクトのフォント属性を変更する
            /// </summary>
            /// <param name="vals">属性の情報を格納しているリスト</param>
            /// <param name="notify">通知を行うか</param>
            /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetFont(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
    
        /// <summary>
        /// オブジェクトの文字色属性を変更する
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
        
        /// <summary>
        /// オブジェクトの背景色属性を変更する
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }

        /// <summary>
        /// オブジェクトの前景色属性を変更する
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }

        /// <summary>
        /// オブジェクトの枠色属性を変更する
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }

        /// <summary>
        /// オブジェクトのブラシのスタイルを変更する
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }

        /// <summary>
        /// オブジェクトのサイズを変更する
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <param name="view">ビュー</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view)
        {
            // Only the first dictionary in vals is used; any further entries are ignored.
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }

            var parameter = vals[0];
            // Both keys are required; a request with just one of them changes nothing and returns
            // false.
            if (!(parameter.ContainsKey("height") && parameter.ContainsKey("width")))
            {
                return false;
            }

            // Width and height may be fractional; non-numeric text makes float.Parse throw.
            SizeF size = new SizeF(float.Parse(parameter["width"].ToString()),
                float.Parse(parameter["height"].ToString()));

            this.Size = size;

            List<Dictionary<string, object>> newVals = new List<Dictionary<string, object>>();
            Dictionary<string, object> newParameter = new Dictionary<string, object>();

            // The notification carries the parsed floats rather than the original objects, so a
            // string "120.5" is sent back as the float 120.5.
            newParameter.Add("width", size.Width);
            newParameter.Add("height", size.Height);

            if (notify)
            {
                // 通知用の値作成
                newVals.Add(newParameter);

                // set_object_size()通知
                Dictionary<string, object> key = new Dictionary<string, object>();
                // The event is sent only if a key can be built, which needs the node to belong to
                // a DesignerDocument; the size is already set either way, and true is still
                // returned.
                if (GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify("designer_notify_set_object_size", key, newVals);
                }
            }

            return true;
        }

        /// <summary>
        /// オブジェクトの位置を変更する（スクリーン座標）
        /// </summary>
        /// <param name="vals">属性の情報を格納しているリスト</param>
        /// <param name="notify">通知を行うか</param>
        /// <param name="view">ビュー</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        public virtual bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view)
        {
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }

            // A missing x or y keeps the current coordinate, so a request with only x moves the
            // node horizontally.
            var parameter = vals[0];
            var oldLocation = this.Location;
            var newLocation = this.Location;

            if (parameter.ContainsKey("x"))
            {
                // float.Parse uses the current culture and throws on text that is not a number.
                newLocation.X = float.Parse(parameter["x"].ToString());
            }

            if (parameter.ContainsKey("y"))
            {
                newLocation.Y = float.Parse(parameter["y"].ToString());
            }

            // シートからはみ出さないように座標を調整
            if (newLocation.X < view.DocumentTopLeft.X)
            {
                newLocation.X = view.DocumentTopLeft.X;
            }

            if (newLocation.Y < view.DocumentTopLeft.Y)
            {
                newLocation.Y = view.DocumentTopLeft.Y;
            }

            // This is the same far-edge clamp as in DoMove, done here first so that the comparison
            // with the old location and the notified values use the final point.
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLocation.X + this.Size.Width)
            {
                newLocation.X = view.DocumentSize.Width + view.DocumentTopLeft.X - this.Size.Width;
            }

            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLocation.Y + this.Size.Height)
            {
                newLocation.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;
            }

            // 値に違いがあればオブジェクトを移動する
            if (!newLocation.Equals(oldLocation))
            {
                // DoMove applies the same clamp again, which leaves an already clamped point
                // unchanged.
                DoMove(view, this.Location, newLocation);
            }
            else
            {
                // A location that is unchanged after clamping returns false before the
                // notification block, so no event is sent; e.g. x=-20 on a node already at the
                // left edge.
                return false;
            }
            

            if (notify)
            {
                List<Dictionary<string, object>> newVals = new List<Dictionary<string, object>>();
                Dictionary<string, object> newParameter = new Dictionary<string, object>();

                // 通知用の値作成
                newParameter.Add("x", newLocation.X);
                newParameter.Add("y", newLocation.Y);

                newVals.Add(newParameter);

                // set_object_location()通知
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    // The notified x and y are the clamped values, not the ones requested.
                    ConnectorInterface.notify("designer_notify_set_object_location", key, newVals);
                }
            }
            return true;
        }
        /// <summary>
        /// 通知用のKeyを作成する
        /// </summary>
        /// <param name="key">作成したKeyを格納するディクショナリ</param>
        /// <returns>作成した場合はtrueを返す</returns>
        public virtual bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            // Without a DesignerDocument as owner, no key can be built; key is left as passed and
            // false is returned.
            var sheet = Document as DesignerDocument;
            if (sheet == null)
            {
                return false;
            }

            // Through ref, a null argument is replaced by a new dictionary that the caller then
            // holds.
            if (key == null)
            {
                key = new Dictionary<string, object>()
                {
                    { "sheet_uniq_id", sheet.SheetUniqueID },
                    { "sheet_type", sheet.SheetType },
                    { "object_uniq_id", UniqueID },
                    { "object_type", this.GetObjectName() }
                };
            }
            else
            {
                // For an existing dictionary, the four entries are overwritten or added, while any
                // other entries are kept.
                if (key.ContainsKey("sheet_uniq_id"))
                {
                    key["sheet_uniq_id"] = sheet.SheetUniqueID;
                }
                else
                {
                    key.Add("sheet_uniq_id", sheet.SheetUniqueID);
                }

                if (key.ContainsKey("sheet_type"))
                {
                    key["sheet_type"] = sheet.SheetType;
                }
                else
                {
                    key.Add("sheet_type", sheet.SheetType);
                }

                if (key.ContainsKey("object_uniq_id"))
                {
                    key["object_uniq_id"] = this.UniqueID;
                }
                else
                {
                    key.Add("object_uniq_id", this.UniqueID);
                }

                if (key.ContainsKey("object_type"))
                {
                    key["object_type"] = this.GetObjectName();
                }
                else
                {
                    key.Add("object_type", this.GetObjectName());
                }
            }

            return true;
        }
        /// <summary>
        /// オブジェクトの属性を取得する
        /// </summary>
        /// <param name="vals">属性を取得するディクショナリリスト</param>
        /// <returns>取得に成功すればtrue、失敗すればfalse</returns>
        public virtual bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            // rslt never changes, so the method returns true.
            var rslt = true;

            // A null list is replaced through ref; otherwise one new dictionary with x, y, width
            // and height is appended after whatever vals already holds.
            if (vals == null)
            {
                vals = new List<Dictionary<string, object>>();
            }

            var param = new Dictionary<string, object>();

            // 取得できる全ての属性を取得して詰める

            // 位置
            if (!param.ContainsKey("x"))
            {
                param.Add("x", this.Location.X);
            }
            else
            {
                param["x"] = this.Location.X;
            }

            // 位置
            if (!param.ContainsKey("y"))
            {
                param.Add("y", this.Location.Y);
            }
            else
            {
                param["y"] = this.Location.Y;
            }

            // 幅
            if (!param.ContainsKey("width"))
            {
                param.Add("width", this.Width);
            }
            else
            {
                param["width"] = this.Width;
            }

            // 高さ
            if (!param.ContainsKey("height"))
            {
                param.Add("height", this.Height);
            }
            else
            {
                param["height"] = this.Height;
            }            

            vals.Add(param);

            return rslt;
        }

        /// <summary>
        /// ビットマップファイルをロードするとき
        /// GDI+ではファイルロックが継続するためファイルロックしないように
        /// 不自然だが以下のような対応を行っている
        /// </summary>
        /// <param name="filename">対象のファイルパス</param>
        /// <returns>イメージ</returns>
        private Image CreateImage(string filename)
        {
            Image dstImage;
            // The file stream is closed when the using blocks end, so the file is released once
            // the picture has been copied into memory.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            using (Image buffImg = Image.FromStream(fs)) // 読み込む
            {
                // The MemoryStream stays open because GDI+ needs the stream behind
                // Image.FromStream for the life of the returned image.
                var stream = new MemoryStream();
                // Re-encoding as JPEG means the in-memory picture is JPEG data, whatever format
                // the file had.
                buffImg.Save(stream, ImageFormat.Jpeg);         // バイト配列へ保存
                dstImage = Image.FromStream(stream);// バイト配列から読み込む
                fs.Close();
            }

            return dstImage;
        }
    }
}
