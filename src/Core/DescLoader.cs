/*
 * Builds the designer's in-memory catalogue from descriptor files under the application's startup
 * directory. load passes each .deg file in descriptor\designer through Common.Scramble.decode,
 * parses the XML and adds categories, components, parameters, connector channels and channel
 * spaces to the shared GlobalDatabase instance, then reads descriptor\Cards.dev into card entries.
 * The static m_complete flag, set at the end of load, makes later load calls return true without
 * rereading. ReloadStyle rereads the same .deg files and overwrites only colours, fonts, brush
 * styles and text layout on objects that already exist. Attribute reads go through
 * GetAttributeValue, so a missing required attribute becomes a parse exception that a catch turns
 * into false.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using System.IO;

using System.Windows.Forms;

using Designer.Memory;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Core
{
    /// <summary>
    /// ローダークラス
    /// </summary>
    public class DescLoader
    {
        /// <summary>
        /// コンポーネント種別データ親要素
        /// </summary>
        private const string ELM_KEY_CATEGORY = "Category";
        /// <summary>
        /// コンポーネントレコード親要素
        /// </summary>
        private const string ELM_KEY_COMPONENT = "Component";
        /// <summary>
        /// パラメタデータ用親要素
        /// </summary>
        private const string ELM_KEY_PARAMETERS = "Parameters";
        /// <summary>
        /// パラメタ用データレコード親要素
        /// </summary>
        private const string ELM_KEY_PARAMETER = "Parameter";
        /// <summary>
        /// 入力コネクタレコード用親要素
        /// </summary>
        private const string ELM_KEY_INPUT = "Input";
        /// <summary>
        /// 出力コネクタレコード用親要素
        /// </summary>
        private const string ELM_KEY_OUTPUT = "Output";
        /// <summary>
        /// 入力チャンネルブロック用親要素
        /// </summary>
        private const string ELM_KEY_IN_SPACE = "InputSpace";
        /// <summary>
        /// 出力チャンネルブロック用親要素
        /// </summary>
        private const string ELM_KEY_OUT_SPACE = "OutputSpace";
        /// <summary>
        /// Textノード
        /// </summary>
        private const string ELM_KEY_TEXT = "Text";
        /// <summary>
        /// 空白ブロックノード
        /// </summary>
        private const string ELM_KEY_USERBLOCK = "UserBlock";
        /// <summary>
        /// 幅可変IOブロックノード
        /// </summary>
        private const string ELM_KEY_IOBLOCK = "IOBlock";
        /// <summary>
        /// スネークブロックノード
        /// </summary>
        private const string ELM_KEY_SNAKE = "Snake";
        /// <summary>
        /// カード情報データ用親要素
        /// </summary>
        private const string ELM_KEY_CARD = "card";

        /// <summary>
        /// ID属性キー
        /// </summary>
        private const string ATTR_KEY_ID = "id";
        /// <summary>
        /// 名前属性キー
        /// </summary>
        private const string ATTR_KEY_NAME = "name";
        /// <summary>
        /// タイプ属性キー
        /// </summary>
        private const string ATTR_KEY_TYPE = "type";
        /// <summary>
        /// ブロック定義コマンド対象ビット属性キー
        /// </summary>
        private const string ATTR_KEY_RMT_BIT = "rmt_bit";
        /// <summary>
        /// パス属性キー
        /// </summary>
        private const string ATTR_KEY_PATH = "path";
        /// <summary>
        /// 背景色属性キー
        /// </summary>
        private const string ATTR_KEY_BACKGROUND_COLOR = "bgcolor";
        /// <summary>
        /// 前景色属性キー
        /// </summary>
        private const string ATTR_KEY_FOREGROUND_COLOR = "fgcolor";
        /// <summary>
        /// 枠線色属性キー
        /// </summary>
        private const string ATTR_KEY_BORDER_COLOR = "bdcolor";
        /// <summary>
        /// 枠線線幅属性キー
        /// </summary>
        private const string ATTR_KEY_BORDER_WIDTH = "bdwidth";
        /// <summary>
        /// フォント属性キー
        /// </summary>
        private const string ATTR_KEY_FONT = "font";
        /// <summary>
        /// 文字色属性キー
        /// </summary>
        private const string ATTR_KEY_FONT_COLOR = "fontcolor";
        /// <summary>
        /// ブラシスタイル属性キー
        /// </summary>
        private const string ATTR_KEY_BRUSH_STYLE = "brush_style";
        /// <summary>
        /// サイズ属性キー
        /// </summary>
        private const string ATTR_KEY_SIZE = "size";
        /// <summary>
        /// No属性キー
        /// </summary>
        private const string ATTR_KEY_NO = "no";
        /// <summary>
        /// 有効属性キー
        /// </summary>
        private const string ATTR_KEY_ENABLE = "enable";
        /// <summary>
        /// 要素番号属性キー
        /// </summary>
        private const string ATTR_KEY_ELM = "elm";
        /// <summary>
        /// 要素数属性キー
        /// </summary>
        private const string ATTR_KEY_ELM_NO = "elm_no";
        /// <summary>
        /// コマンド属性キー
        /// </summary>
        private const string ATTR_KEY_PRM = "prm";
        /// <summary>
        /// コマンド数属性キー
        /// </summary>
        private const string ATTR_KEY_PRM_NO = "prm_no";
        /// <summary>
        /// ｘ属性キー
        /// </summary>
        private const string ATTR_KEY_X = "x";
        /// <summary>
        /// ｙ属性キー
        /// </summary>
        private const string ATTR_KEY_Y = "y";
        /// <summary>
        /// ｘ数属性キー
        /// </summary>
        private const string ATTR_KEY_X_NUM = "x_num";
        /// <summary>
        /// ｙ数属性キー
        /// </summary>
        private const string ATTR_KEY_Y_NUM = "y_num";
        /// <summary>
        /// 編集可属性キー
        /// </summary>
        private const string ATTR_KEY_CH_EDIT = "ch_edit";
        /// <summary>
        /// 初期化時コマンド上限属性キー
        /// </summary>
        private const string ATTR_KEY_LIMIT = "limit";
        /// <summary>
        /// コマンド通信設定制御パラメータ用属性キー
        /// </summary>
        private const string ATTR_KEY_PRMGP = "prm_gp";
        /// <summary>
        /// コマンド通信設定制御リンク用属性キー
        /// </summary>
        private const string ATTR_KEY_LINKGP = "link_gp";
        /// <summary>
        /// パラメタ割付情報属性キー
        /// </summary>
        private const string ATTR_KEY_ASSIGN = "assign";
        /// <summary>
        /// パラメタタイプ属性キー
        /// </summary>
        private const string ATTR_KEY_PRMTYPE = "prm_type";
        /// <summary>
        /// 通信リンクタイプ属性キー
        /// </summary>
        private const string ATTR_KEY_LINKTYPE = "link_type";
        /// <summary>
        /// 横文字揃えキー
        /// </summary>
        private const string ATTR_KEY_H_ALIGNMENT = "h_alignment";
        /// <summary>
        /// 縦文字揃えキー
        /// </summary>
        private const string ATTR_KEY_V_ALIGNMENT = "v_alignment";
        /// <summary>
        /// 表示名キー
        /// </summary>
        private const string ATTR_KEY_DISP_NAME = "dispName";
        /// <summary>
        /// コンポーネントグループ化キー
        /// </summary>
        private const string ATTR_KEY_GROUP = "group";
        /// <summary>
        /// コンポーネント短縮表示名キー
        /// </summary>
        private const string ATTR_KEY_SHORT_DISP_NAME = "shortDispName";
        /// <summary>
        /// 最大入力数キー
        /// </summary>
        private const string ATTR_KEY_IN = "in";
        /// <summary>
        /// 最大出力数キー
        /// </summary>
        private const string ATTR_KEY_OUT = "out";
        /// <summary>
        /// ブロック定義要求負担キー
        /// </summary>
        private const string ATTR_KEY_REQUIRE_DLG = "require_dlg";
        /// <summary>
        /// チャンネル番号開始キー
        /// </summary>
        private const string ATTR_KEY_FROM = "from";
        /// <summary>
        /// チャンネル番号終了キー
        /// </summary>
        private const string ATTR_KEY_TO = "to";
        /// <summary>
        /// チャンネル番号開始キー
        /// </summary>
        private const string ATTR_KEY_SPACE = "space";
        /// <summary>
        /// パラメタ表示順キー
        /// </summary>
        private const string ATTR_KEY_SORT_PRIORITY = "sortPriority";
        /// <summary>
        /// 配列順キー
        /// </summary>
        private const string ATTR_KEY_SUB_SORT_PRIORITY = "subSortPriority";
        /// <summary>
        /// ループ配列の基準キー
        /// </summary>
        private const string ATTR_KEY_LOOP_BASE = "loop_base";
        /// <summary>
        /// 入力コネクタ最大キー
        /// </summary>
        private const string ATTR_KEY_INPUT_MAX = "inputmax";
        /// <summary>
        /// 出力コネクタ最大キー
        /// </summary>
        private const string ATTR_KEY_OUTPUT_MAX = "outputmax";
        /// <summary>
        /// コネクタライト表示形式キー
        /// </summary>
        private const string ATTR_KEY_SFS_LBL_DIRECTION = "sfs_lbl_direction";
        /// <summary>
        /// コネクタライト使用有無キー
        /// </summary>
        private const string ATTR_KEY_SFS_LBL_USE = "sfs_lbl_use";
        /// <summary>
        /// コネクタライト使用位置数キー
        /// </summary>
        private const string ATTR_KEY_SFS_LBL_USE_NO = "sfs_lbl_use_no";

        /// <summary>
        /// 構造ロードの完了フラグ
        /// </summary>
        private static bool m_complete;

        /// <summary>
        /// 構造ロード
        /// </summary>
        /// <returns>実行結果</returns>
        public static bool load()
        {
            // Starts as true and only ever drops to false. A failed .deg file does not stop the
            // loop, so the remaining files are still read into the database.
            bool result = true;

            try
            {
                // Once complete() has run, this whole block is skipped and the method returns true
                // at once. That happens even if the first run reported a failure, so a failed load
                // is not retried by calling load again.
                if (false == m_complete)
                {
                    // 設定情報のパスを取得
                    String designationPath = GetDesignerDescPath();

                    // Directory.GetFiles throws when descriptor\designer is missing. The catch
                    // below then returns false without reaching complete(), so a later call can
                    // try again. GetFiles gives no guaranteed order, which matters because several
                    // files can overwrite the same single-instance Text, UserBlock, IOBlock and
                    // Snake settings.
                    string[] paths = Directory.GetFiles(designationPath);

                    foreach (string path in paths)
                    {
                        string ext = Path.GetExtension(path);

                        // The comparison is exact and case-sensitive, so a file ending in ".DEG"
                        // or ".deg.bak" is skipped.
                        if (ext == ".deg")
                        {
                            // objectLoad catches its own parse and decode exceptions and reports
                            // them as false. Only an exception from opening the file reaches the
                            // catch of this method.
                            if (false == objectLoad(path))
                            {
                                result = false;
                            }
                        }
                    }

                    // Cards.dev is read only when every .deg file succeeded. complete() then runs
                    // whatever cardLoad returned, so after a failed object or card load the flag
                    // is still set and later calls return true.
                    if (true == result)
                    {
                        // カード情報情報のロード
                        result = cardLoad();
                    }

                    // ロードを完了とする
                    complete();
                }
            }
            catch (Exception)
            {
                // Reached when listing the directory fails, when opening a .deg file fails, or
                // when cardLoad fails to read its file. In each case complete() has not run, so
                // m_complete stays false.
                result = false;
            }

            // True only if every .deg file and Cards.dev parsed without error, or if loading had
            // already been completed earlier.
            return result;
        }

        /// <summary>
        /// オブジェクトクラスインスタンス
        /// </summary>
        /// <param name="filepath">ロードするファイル</param>
        /// <returns>実行結果</returns>
        private static bool objectLoad(string filepath)
        {
            // Result for one .deg file. It stays true when the file has vanished since the
            // directory listing or when loading is already complete, because neither case counts
            // as an error.
            bool result = true;

            // Repeats load's guard, so this method adds nothing to the database once loading has
            // been marked complete.
            if (false == m_complete)
            {
                // 入力ファイルが存在したら
                if (true == File.Exists(filepath))
                {
                    // Filled by Common.Scramble.decode through its ref parameter. It is used only
                    // when decode returns true.
                    String xmlString = "";

                    // The FileStream is created outside the try below. An exception while opening,
                    // such as a locked file, therefore escapes to load's catch instead of just
                    // making this file fail.
                    using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            try
                            {
                                // Reads the whole file in one call, using the stream length cast
                                // to int as the byte count.
                                byte[] encString = br.ReadBytes((int)fs.Length);

                                // 復号処理
                                result = Common.Scramble.decode(ref xmlString, encString);
                            }
                            catch (Exception)
                            {
                                result = false;
                            }
                        }
                    }

                    // Nothing is added to the database unless decode succeeded. A false result
                    // goes to the else branch near the end, which keeps result false.
                    if (true == result)
                    {
                        // Every .deg file and Cards.dev add to this one shared database object.
                        // Entries added before a parse exception stay in it, so a file that fails
                        // halfway leaves a partial category or component list behind.
                        GlobalDatabase i = GlobalDatabaseInstance.instance();

                        // The decoded text is turned back into UTF-8 bytes so that XDocument.Load
                        // can read it from a stream. The root element's name becomes the device
                        // name: it is added to SupportedDevices and passed to every Category from
                        // this file.
                        using (Stream sm = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
                        {
                            // Any exception in this block makes the whole file return false.
                            // Examples are a missing attribute, a bad hex or number string, a bad
                            // GUID, or an unconvertible font or size. Categories already added
                            // from this file remain in the database.
                            try
                            {
                                // XMLファイルを読み込む
                                XDocument xml = XDocument.Load(sm);

                                // 機種名の取得
                                String designation = xml.Root.Name.ToString();

                                // 現在サポート中の機種を登録
                                i.Application.SupportedDevices.Add(designation);

                                // コンポーネント種別
                                var xcategories = xml.Root.Elements(ELM_KEY_CATEGORY);

                                // 
                                // コンポーネント種別ループ
                                // 
                                foreach (var category in xcategories)
                                {
                                    // カテゴリID
                                    Guid categoryId = Guid.Parse(category.Attribute(ATTR_KEY_ID).Value);

                                    // 名前
                                    string categoryName = GetAttributeValue(category, ATTR_KEY_NAME);

                                    // 表示名
                                    String dispName = GetAttributeValue(category, ATTR_KEY_DISP_NAME);

                                    // グループ化
                                    string group = GetAttributeValue(category, ATTR_KEY_GROUP);

                                    // 種別
                                    string categoryType = GetAttributeValue(category, ATTR_KEY_TYPE);

                                    // ブロック定義要求マッピングビット
                                    int rmtBit = Convert.ToInt32(GetAttributeValue(category, ATTR_KEY_RMT_BIT), 16);

                                    // チャンネル編集許可
                                    bool chEdit = Convert.ToBoolean(GetAttributeValue(category, ATTR_KEY_CH_EDIT));

                                    // 初期化時コマンド上限
                                    string limit = GetAttributeValue(category, ATTR_KEY_LIMIT);

                                    // パラメタ割付情報
                                    int assign = Convert.ToInt32(GetAttributeValue(category, ATTR_KEY_ASSIGN), 16);

                                    // 描画設定用リソースファイルのパス
                                    string resource = GetAttributeValue(category, ATTR_KEY_PATH);

                                    // 背景色
                                    string background = GetAttributeValue(category, ATTR_KEY_BACKGROUND_COLOR);

                                    // 前景色
                                    string foreground = GetAttributeValue(category, ATTR_KEY_FOREGROUND_COLOR);

                                    // 枠線色
                                    string borderColor = GetAttributeValue(category, ATTR_KEY_BORDER_COLOR);

                                    // フォント
                                    string font = GetAttributeValue(category, ATTR_KEY_FONT);

                                    // 文字色
                                    string fontColor = GetAttributeValue(category, ATTR_KEY_FONT_COLOR);

                                    // ブラシスタイル
                                    GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                    // Enum.TryParse matches member names and numeric strings. On
                                    // failure, including the empty string that a missing attribute
                                    // gives, it sets brushStyle to the enum's zero value. The
                                    // Solid initializer above does not survive a failed parse.
                                    Enum.TryParse(GetAttributeValue(category, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                    // サイズ
                                    string size = GetAttributeValue(category, ATTR_KEY_SIZE);

                                    // ブロック定義要求負担
                                    bool requireDlg = Convert.ToBoolean(GetAttributeValue(category, ATTR_KEY_REQUIRE_DLG));

                                    // The category attributes above are parsed strictly. rmt_bit
                                    // and assign are read as hex, so "0010" gives 16. ch_edit and
                                    // require_dlg must be "true" or "false" in any case. limit,
                                    // path and size stay as strings until here. An empty value for
                                    // any hex or boolean attribute throws and aborts the file.
                                    SizeConverter sc = new SizeConverter();
                                    // size is read with the invariant culture, so "120, 40"
                                    // becomes a Size of width 120 and height 40.
                                    Category c = new Category(i, categoryId, categoryName, dispName, group, categoryType, rmtBit, chEdit, limit, assign, resource, (Size)sc.ConvertFromInvariantString(size), designation, requireDlg);

                                    // Colours are eight hex digits in AARRGGBB order.
                                    // Convert.ToInt32 with base 16 wraps values above 7FFFFFFF to
                                    // negative numbers, so "FF336699" gives -13408615. FromArgb
                                    // decodes that as opaque 0x33,0x66,0x99. A six-digit value
                                    // like "336699" has alpha 0 and is fully transparent.
                                    c.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(background, 16));
                                    c.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(foreground, 16));
                                    c.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                    FontConverter fc = new FontConverter();
                                    // The font string uses the invariant FontConverter format, for
                                    // example "Arial, 9pt". If it cannot be parsed, the conversion
                                    // throws and the whole file fails.
                                    c.Font = (Font)fc.ConvertFromInvariantString(font);
                                    c.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                    c.BrushStyle = brushStyle;

                                    // 
                                    // コンポーネントレコードループ
                                    // 
                                    var xcomponents = category.Elements(ELM_KEY_COMPONENT);

                                    // Each Component element becomes a Component owned by this
                                    // category. It is added to the category only at the end of the
                                    // loop body, after its parameters, channels and spaces are
                                    // complete.
                                    foreach (var component in xcomponents)
                                    {
                                        // A missing id gives an empty string, which Guid.Parse
                                        // rejects with a FormatException. The category id above is
                                        // read with Attribute(...).Value directly, so a missing
                                        // category id throws a NullReferenceException instead.
                                        // Both are caught below.
                                        Guid id = Guid.Parse(GetAttributeValue(component, ATTR_KEY_ID));
                                        string name = GetAttributeValue(component, ATTR_KEY_NAME);
                                        string compGroup = GetAttributeValue(component, ATTR_KEY_GROUP);

                                        // name and group are passed as found; a missing one
                                        // becomes an empty string rather than an error.
                                        Component comp = new Component(c, id, name, compGroup);

                                        // 属性値をディティールに追加
                                        var attributes = component.Attributes();

                                        // Copies every attribute of the component element into
                                        // Ditail under its XML name. That includes id, name and
                                        // group as well as any attributes this loader does not
                                        // otherwise read.
                                        foreach (var attribute in attributes)
                                        {
                                            comp.Ditail.Add(attribute.Name.ToString(), attribute.Value.ToString());
                                        }

                                        // 
                                        // パラメタレコードループ
                                        // 
                                        var xparameters = component.Elements(ELM_KEY_PARAMETERS);

                                        // Each Parameters element describes a grid of up to x_num
                                        // by y_num parameters. GetParameterInfo names each cell,
                                        // and cells that get an empty name are dropped. elm_no,
                                        // prm_no, x_num and y_num are parsed with int.Parse, so
                                        // each must be present and numeric.
                                        foreach (var parameters in xparameters)
                                        {
                                            // エレメント名称
                                            string eElm = GetAttributeValue(parameters, ATTR_KEY_ELM);

                                            // エレメント番号
                                            int eElmNo = int.Parse(GetAttributeValue(parameters, ATTR_KEY_ELM_NO));

                                            // 制御パラメタ名称
                                            string eComponent = GetAttributeValue(parameters, ATTR_KEY_PRM);

                                            // 制御パラメタ番号
                                            int eComponentNo = int.Parse(GetAttributeValue(parameters, ATTR_KEY_PRM_NO));

                                            // 要素X数(最大配列要素)
                                            int xNum = int.Parse(GetAttributeValue(parameters, ATTR_KEY_X_NUM));

                                            // 要素Y数(最大配列要素)
                                            int yNum = int.Parse(GetAttributeValue(parameters, ATTR_KEY_Y_NUM));

                                            // 割付情報
                                            int assigned = Convert.ToInt32(GetAttributeValue(parameters, ATTR_KEY_ASSIGN), 16);

                                            // パラメタ振り分け位置
                                            string loopBase = GetAttributeValue(parameters, ATTR_KEY_LOOP_BASE);

                                            // 表示順
                                            int sort_priority = 0;
                                            // A missing or non-numeric sortPriority is not an
                                            // error here, unlike the other numeric attributes of
                                            // this element.
                                            bool hasSortPriority = int.TryParse(GetAttributeValue(parameters, ATTR_KEY_SORT_PRIORITY), out sort_priority);
                                            if (false == hasSortPriority)
                                            {
                                                // The fallback 99999 is given to every parameter of
                                                // this group that has no explicit sortPriority.
                                                sort_priority = 99999;
                                            }

                                            // パラメタタイプ
                                            string paramType = GetAttributeValue(parameters, ATTR_KEY_PRMTYPE);

                                            // リンクタイプ
                                            CmdAttrVal.MAPI_LINK_TYPE linkType = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;
                                            // As with brushStyle, a failed parse leaves linkType
                                            // at the enum's zero value, not necessarily the
                                            // UNDEFINED member set just above.
                                            Enum.TryParse(GetAttributeValue(parameters, ATTR_KEY_LINKTYPE), out linkType);

                                            // ボトムアップで生成
                                            if (loopBase == "" || loopBase == "x")
                                            {
                                                // With loop_base absent or "x", x is the outer
                                                // index. With x_num 2 and y_num 3, cells are visited
                                                // as (0,0),(0,1),(0,2),(1,0),(1,1),(1,2), which is
                                                // the order they are added to comp.Parameters.
                                                for (int x = 0; x < xNum; x++)
                                                {
                                                    for (int y = 0; y < yNum; y++)
                                                    {
                                                        // Reset for every cell. GetParameterInfo overwrites
                                                        // it only when the matching element supplies a
                                                        // sub-priority, so otherwise the parameter keeps
                                                        // 99999.
                                                        int subPriority = 99999;

                                                        // パラメータ情報取得
                                                        string paramName = GetParameterInfo(parameters, x, y, loopBase, ref subPriority);

                                                        // An empty name means no Parameter child matched
                                                        // this cell, or the replace mode was not recognised.
                                                        // No Parameter object is created in either case.
                                                        if (paramName != "")
                                                        {
                                                            // パラメタ
                                                            Parameter param = new Parameter(comp, eElm, eElmNo, x, y, eComponent, categoryName, eComponentNo, assigned, paramType, linkType, paramName, sort_priority, subPriority);

                                                            comp.Parameters.Add(param);
                                                        }
                                                    }
                                                }
                                            }
                                            else if (loopBase == "y")
                                            {
                                                // With loop_base "y" the roles swap. The outer
                                                // variable named x actually runs over y_num, and the
                                                // inner one named y runs over x_num. Every call
                                                // below passes (y, x), so the real x index is the
                                                // inner counter. With x_num 2 and y_num 3, the order
                                                // is (0,0),(1,0),(0,1),(1,1),(0,2),(1,2) in (x,y)
                                                // terms.
                                                for (int x = 0; x < yNum; x++)
                                                {
                                                    // The inner counter is bounded by x_num, matching
                                                    // its use as the real x index in the calls below.
                                                    for (int y = 0; y < xNum; y++)
                                                    {
                                                        // Same per-cell default as in the x-based loop.
                                                        int subPriority = 99999;

                                                        // パラメータ情報取得
                                                        string paramName = GetParameterInfo(parameters, y, x, loopBase, ref subPriority);

                                                        // Any other loop_base value, such as "z", matches
                                                        // neither branch, so that Parameters element adds no
                                                        // parameters at all.
                                                        if (paramName != "")
                                                        {
                                                            // パラメタ
                                                            Parameter param = new Parameter(comp, eElm, eElmNo, y, x, eComponent, categoryName, eComponentNo, assigned, paramType, linkType, paramName, sort_priority, subPriority);

                                                            // Parameters are created with the real (x, y) order
                                                            // restored, so the Parameter objects look the same
                                                            // whichever loop_base was used. Only their order in
                                                            // the list differs.
                                                            comp.Parameters.Add(param);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // 
                                        // 入力コネクタレコードループ
                                        // 
                                        var xinput = component.Elements(ELM_KEY_INPUT);

                                        // Each Input element becomes one input Channel in document
                                        // order. Channels are neither sorted nor checked for
                                        // duplicate numbers.
                                        foreach (var input in xinput)
                                        {
                                            // no must be a number and enable must be "true" or
                                            // "false". Either one missing throws and fails the
                                            // whole file.
                                            int no = int.Parse(GetAttributeValue(input, ATTR_KEY_NO));
                                            string name2 = GetAttributeValue(input, ATTR_KEY_NAME);
                                            bool enable = Convert.ToBoolean(GetAttributeValue(input, ATTR_KEY_ENABLE));
                                            // The two sfs_lbl values go through
                                            // Utility.ConvertHexStr2Int instead of
                                            // Convert.ToInt32, so their handling of empty or bad
                                            // text is whatever that helper does.
                                            int sfsLblDir = Utility.ConvertHexStr2Int(GetAttributeValue(input, ATTR_KEY_SFS_LBL_DIRECTION));
                                            int sfsLblUse = Utility.ConvertHexStr2Int(GetAttributeValue(input, ATTR_KEY_SFS_LBL_USE));
                                            int sfsLblUseNo = 0;
                                            // sfs_lbl_use_no is optional. A missing or non-numeric
                                            // value is stored as -1.
                                            if (!int.TryParse(GetAttributeValue(input, ATTR_KEY_SFS_LBL_USE_NO), out sfsLblUseNo))
                                            {
                                                sfsLblUseNo = -1;
                                            }
                                            // The channel gets its owning component as its first
                                            // argument and is then added to the component's input
                                            // list.
                                            Channel ch = new Channel(comp, no, name2, enable, sfsLblDir, sfsLblUse, sfsLblUseNo);
                                            comp.Inputs.Add(ch);
                                        }

                                        // 
                                        // 出力コネクタレコードループ
                                        // 
                                        var xoutput = component.Elements(ELM_KEY_OUTPUT);

                                        // Output connectors are read exactly like inputs, with the
                                        // same rules and the same -1 fallback, and go into
                                        // comp.Outputs.
                                        foreach (var output in xoutput)
                                        {
                                            int no = int.Parse(GetAttributeValue(output, ATTR_KEY_NO));
                                            string name2 = GetAttributeValue(output, ATTR_KEY_NAME);
                                            bool enable = Convert.ToBoolean(GetAttributeValue(output, ATTR_KEY_ENABLE));
                                            int sfsLblDir = Utility.ConvertHexStr2Int(GetAttributeValue(output, ATTR_KEY_SFS_LBL_DIRECTION));
                                            int sfsLblUse = Utility.ConvertHexStr2Int(GetAttributeValue(output, ATTR_KEY_SFS_LBL_USE));
                                            int sfsLblUseNo = 0;
                                            // An absent sfs_lbl_use_no again gives -1.
                                            if (!int.TryParse(GetAttributeValue(output, ATTR_KEY_SFS_LBL_USE_NO), out sfsLblUseNo))
                                            {
                                                sfsLblUseNo = -1;
                                            }
                                            Channel ch = new Channel(comp, no, name2, enable, sfsLblDir, sfsLblUse, sfsLblUseNo);
                                            // Output channels keep their document order too.
                                            comp.Outputs.Add(ch);
                                        }

                                        // 
                                        // 入力チャンネル
                                        // 
                                        var xinputSpace = component.Elements(ELM_KEY_IN_SPACE);

                                        // Each InputSpace element gives a range from..to and a
                                        // space value, all parsed with int.Parse. The loader does
                                        // not check that from is less than or equal to to.
                                        foreach (var inputSpace in xinputSpace)
                                        {
                                            int from = int.Parse(GetAttributeValue(inputSpace, ATTR_KEY_FROM));
                                            int to = int.Parse(GetAttributeValue(inputSpace, ATTR_KEY_TO));
                                            int space = int.Parse(GetAttributeValue(inputSpace, ATTR_KEY_SPACE));

                                            // The range is stored on a ChannelSpace tied to this
                                            // component.
                                            ChannelSpace ch = new ChannelSpace(comp, from, to, space);

                                            comp.InputSpaces.Add(ch);
                                        }

                                        // 
                                        // 出力チャンネルレコードループ
                                        // 
                                        var xoutputSpace = component.Elements(ELM_KEY_OUT_SPACE);

                                        // OutputSpace elements follow the same three-number format
                                        // and go into comp.OutputSpaces.
                                        foreach (var outputSpace in xoutputSpace)
                                        {
                                            int from = int.Parse(GetAttributeValue(outputSpace, ATTR_KEY_FROM));
                                            int to = int.Parse(GetAttributeValue(outputSpace, ATTR_KEY_TO));
                                            int space = int.Parse(GetAttributeValue(outputSpace, ATTR_KEY_SPACE));

                                            // Built the same way as the input spaces.
                                            ChannelSpace ch = new ChannelSpace(comp, from, to, space);

                                            comp.OutputSpaces.Add(ch);
                                        }

                                        // Reached only when every child of the component parsed.
                                        // An exception anywhere above leaves this component out,
                                        // but keeps components and categories added before it.
                                        c.Components.Add(comp);
                                    }

                                    // The category joins the global list only after all its
                                    // components were read. Because this is inside the per-file
                                    // loop, categories from several .deg files accumulate in the
                                    // same list.
                                    i.Categories.Add(c);
                                }

                                // SFSデザイン関連も別に設定されるためカテゴリ属性とは別にキャンパス上設定情報としてセット
                                var xText = xml.Root.Elements(ELM_KEY_TEXT);
                                // There is one Text settings object on the database. Each Text
                                // element, in this file or a later one, overwrites it, so the last
                                // one read wins.
                                foreach (var xcatText in xText)
                                {
                                    string fontString = GetAttributeValue(xcatText, ATTR_KEY_FONT);
                                    string fontColor = GetAttributeValue(xcatText, ATTR_KEY_FONT_COLOR);
                                    // h_alignment, v_alignment and bdwidth are plain decimal
                                    // integers. The alignments are cast to the Text enums without
                                    // any range check.
                                    int hortAlign = int.Parse(GetAttributeValue(xcatText, ATTR_KEY_H_ALIGNMENT));
                                    int vertAlign = int.Parse(GetAttributeValue(xcatText, ATTR_KEY_V_ALIGNMENT));
                                    string bgColor = GetAttributeValue(xcatText, ATTR_KEY_BACKGROUND_COLOR);
                                    string borderColor = GetAttributeValue(xcatText, ATTR_KEY_BORDER_COLOR);
                                    int borderWidth = int.Parse(GetAttributeValue(xcatText, ATTR_KEY_BORDER_WIDTH));
                                    string sizestring = GetAttributeValue(xcatText, ATTR_KEY_SIZE);
                                    string path = GetAttributeValue(xcatText, ATTR_KEY_PATH);

                                    SizeConverter conventerSize = new SizeConverter();
                                    FontConverter converterFont = new FontConverter();
                                    // The element was selected by the name "Text", so this always
                                    // stores "Text" as the name.
                                    i.Text.Name = xcatText.Name.ToString();
                                    i.Text.Path = path;
                                    // Uses the same invariant "width, height" format as category
                                    // sizes.
                                    i.Text.Size = (System.Drawing.Size)conventerSize.ConvertFromInvariantString(sizestring);
                                    i.Text.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                    i.Text.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                    // Any integer is accepted by the cast, including values with
                                    // no named member in the enum.
                                    i.Text.HAlignment = (Text.HorizontalAlignment)hortAlign;
                                    i.Text.VAlignment = (Text.VerticalAlignment)vertAlign;
                                    i.Text.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                    i.Text.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                    // The border width is stored as given, with no range check.
                                    i.Text.BorderWidth = borderWidth;
                                }

                                // The single UserBlock settings object works like Text: the last
                                // UserBlock element read from any file overwrites earlier ones.
                                var xUserBlk = xml.Root.Elements(ELM_KEY_USERBLOCK);
                                foreach (var xcatUserBlk in xUserBlk)
                                {
                                    string name = GetAttributeValue(xcatUserBlk, ATTR_KEY_NAME);
                                    string fontString = GetAttributeValue(xcatUserBlk, ATTR_KEY_FONT);
                                    string fontColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_FONT_COLOR);
                                    string bgColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_BACKGROUND_COLOR);
                                    string fgColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_FOREGROUND_COLOR);
                                    string borderColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_BORDER_COLOR);
                                    string sizestring = GetAttributeValue(xcatUserBlk, ATTR_KEY_SIZE);
                                    string path = GetAttributeValue(xcatUserBlk, ATTR_KEY_PATH);
                                    string dispName = GetAttributeValue(xcatUserBlk, ATTR_KEY_DISP_NAME);
                                    string shortDispName = GetAttributeValue(xcatUserBlk, ATTR_KEY_SHORT_DISP_NAME);
                                    // require_dlg must be "true" or "false", and inputmax and
                                    // outputmax must be decimal numbers. Convert.ToInt32 with no
                                    // base rejects an empty string, so each of these attributes is
                                    // required.
                                    bool requireDlg = Convert.ToBoolean(GetAttributeValue(xcatUserBlk, ATTR_KEY_REQUIRE_DLG));
                                    int in_max = Convert.ToInt32(GetAttributeValue(xcatUserBlk, ATTR_KEY_INPUT_MAX));
                                    int out_max = Convert.ToInt32(GetAttributeValue(xcatUserBlk, ATTR_KEY_OUTPUT_MAX));

                                    // ブラシスタイル
                                    GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                    // Same zero-value fallback as the category brush style when
                                    // brush_style is missing or unknown.
                                    Enum.TryParse(GetAttributeValue(xcatUserBlk, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                    SizeConverter conventerSize = new SizeConverter();
                                    FontConverter converterFont = new FontConverter();
                                    // Unlike Text, UserBlock takes its name from the name
                                    // attribute, which may be empty.
                                    i.UserBlock.Name = name;
                                    i.UserBlock.Path = path;
                                    // Same invariant size parsing as above.
                                    i.UserBlock.Size = (System.Drawing.Size)conventerSize.ConvertFromInvariantString(sizestring);
                                    i.UserBlock.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                    i.UserBlock.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                    i.UserBlock.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                    i.UserBlock.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                    i.UserBlock.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                    i.UserBlock.RequireDlg = requireDlg;
                                    i.UserBlock.BrushStyle = brushStyle;
                                    // dispName and shortDispName may be empty strings when the
                                    // attributes are absent.
                                    i.UserBlock.DispName = dispName;
                                    i.UserBlock.ShortDispName = shortDispName;
                                    // These maximum counts are stored as read, with no check
                                    // against zero or negative values.
                                    i.UserBlock.InputMax = in_max;
                                    i.UserBlock.OutputMax = out_max;
                                }

                                // IOBlock settings are also a single shared object, overwritten by
                                // each IOBlock element read. Unlike UserBlock, no size, path,
                                // display names or require_dlg are read for it.
                                var xIOBlk = xml.Root.Elements(ELM_KEY_IOBLOCK);
                                foreach (var xcatIOBlk in xIOBlk)
                                {
                                    string name = GetAttributeValue(xcatIOBlk, ATTR_KEY_NAME);
                                    string fontString = GetAttributeValue(xcatIOBlk, ATTR_KEY_FONT);
                                    string fontColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_FONT_COLOR);
                                    string bgColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_BACKGROUND_COLOR);
                                    string fgColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_FOREGROUND_COLOR);
                                    string borderColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_BORDER_COLOR);
                                    // inputmax and outputmax are required decimal numbers here as
                                    // well.
                                    int in_max = Convert.ToInt32(GetAttributeValue(xcatIOBlk, ATTR_KEY_INPUT_MAX));
                                    int out_max = Convert.ToInt32(GetAttributeValue(xcatIOBlk, ATTR_KEY_OUTPUT_MAX));

                                    // ブラシスタイル
                                    GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                    // Same zero-value fallback when brush_style is missing or
                                    // unknown.
                                    Enum.TryParse(GetAttributeValue(xcatIOBlk, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                    SizeConverter conventerSize = new SizeConverter();
                                    FontConverter converterFont = new FontConverter();
                                    // Only name, font, colours, brush style and the two maximums
                                    // are set. Any other IOBlock properties keep earlier values.
                                    i.IOBlock.Name = name;
                                    i.IOBlock.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                    i.IOBlock.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                    i.IOBlock.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                    i.IOBlock.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                    i.IOBlock.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                    i.IOBlock.BrushStyle = brushStyle;
                                    i.IOBlock.InputMax = in_max;
                                    // Last of the IOBlock values; a later IOBlock element replaces
                                    // them all.
                                    i.IOBlock.OutputMax = out_max;
                                }

                                // Snake elements fill one of two shared objects, chosen by the
                                // name attribute. Every attribute is parsed before the name is
                                // checked, so a malformed element fails the file even if its name
                                // matches neither target.
                                var xSnakeBlks = xml.Root.Elements(ELM_KEY_SNAKE);
                                foreach (var xSnakeBlk in xSnakeBlks)
                                {
                                    string name = GetAttributeValue(xSnakeBlk, ATTR_KEY_NAME); // 入出力で一緒
                                    string fontString = GetAttributeValue(xSnakeBlk, ATTR_KEY_FONT);
                                    string fontColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_FONT_COLOR);
                                    string bgColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_BACKGROUND_COLOR);
                                    string fgColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_FOREGROUND_COLOR);
                                    string borderColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_BORDER_COLOR);
                                    string path = GetAttributeValue(xSnakeBlk, ATTR_KEY_PATH);// 入出力で一緒
                                    string dispName = GetAttributeValue(xSnakeBlk, ATTR_KEY_DISP_NAME);
                                    string shortDispName = GetAttributeValue(xSnakeBlk, ATTR_KEY_SHORT_DISP_NAME);
                                    // require_dlg, inputmax and outputmax are required, as for
                                    // UserBlock.
                                    bool requireDlg = Convert.ToBoolean(GetAttributeValue(xSnakeBlk, ATTR_KEY_REQUIRE_DLG));
                                    int in_max = Convert.ToInt32(GetAttributeValue(xSnakeBlk, ATTR_KEY_INPUT_MAX));
                                    int out_max = Convert.ToInt32(GetAttributeValue(xSnakeBlk, ATTR_KEY_OUTPUT_MAX));

                                    // ブラシスタイル
                                    GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                    // Same zero-value fallback when brush_style is missing or
                                    // unknown.
                                    Enum.TryParse(GetAttributeValue(xSnakeBlk, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                    // The size converter is created but nothing in this loop reads
                                    // a size.
                                    SizeConverter conventerSize = new SizeConverter();
                                    FontConverter converterFont = new FontConverter();

                                    // The name must match exactly, including case. Any other name
                                    // is parsed and then ignored.
                                    if (name == "SnakeInput")
                                    {
                                        // SnakeInput receives the full set of values, including
                                        // path, display names and maximums.
                                        i.SnakeInput.Name = name;
                                        i.SnakeInput.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                        i.SnakeInput.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                        i.SnakeInput.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                        i.SnakeInput.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                        i.SnakeInput.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                        i.SnakeInput.Path = path;
                                        i.SnakeInput.BrushStyle = brushStyle;
                                        i.SnakeInput.DispName = dispName;
                                        i.SnakeInput.ShortDispName = shortDispName;
                                        i.SnakeInput.RequireDlg = requireDlg;
                                        i.SnakeInput.InputMax = in_max;
                                        i.SnakeInput.OutputMax = out_max;
                                    }
                                    else if (name == "SnakeOutput")
                                    {
                                        i.SnakeOutput.Name = name;
                                        i.SnakeOutput.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                        i.SnakeOutput.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                        i.SnakeOutput.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                        i.SnakeOutput.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                        i.SnakeOutput.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                        i.SnakeOutput.Path = path;
                                        i.SnakeOutput.BrushStyle = brushStyle;
                                        i.SnakeOutput.DispName = dispName;
                                        i.SnakeOutput.ShortDispName = shortDispName;
                                        i.SnakeOutput.RequireDlg = requireDlg;
                                        i.SnakeOutput.InputMax = in_max;
                                        // End of the SnakeOutput assignments; a later SnakeOutput
                                        // element overwrites them.
                                        i.SnakeOutput.OutputMax = out_max;
                                    }

                                }
                            }
                            catch (Exception)
                            {
                                // Any parse or conversion error in this file lands here.
                                // Everything added to the database before the failing element
                                // stays there.
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        // Decode returned false or threw, so none of this file's content was
                        // parsed.
                        result = false;
                    }
                }
            }
            // False if decoding or parsing failed. True if the file was parsed, was missing, or
            // loading was already complete.
            return result;
        }

        /// <summary>
        /// スタイルの再読み込み
        /// </summary>
        /// <returns>実行結果</returns>
        public static bool ReloadStyle()
        {
            // Unlike load, this ignores m_complete and rereads every .deg file on each call.
            bool result = true;

            try
            {
                // 設定情報のパスを取得
                String designationPath = GetDesignerDescPath();

                // Same directory and the same unordered listing as load, so when files define the
                // same shared style, the order they are listed decides which one wins.
                string[] paths = Directory.GetFiles(designationPath);

                foreach (string path in paths)
                {
                    string ext = Path.GetExtension(path);

                    // Same case-sensitive extension filter as load.
                    if (ext == ".deg")
                    {
                        // Each file is handled on its own. A failure is recorded, but later files
                        // are still restyled.
                        if (false == objectLoadTheStyle(path))
                        {
                            result = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Covers a missing directory and exceptions from opening a file, which
                // objectLoadTheStyle does not catch itself.
                result = false;
            }

            // True only when every .deg file was restyled without error.
            return result;
        }

        /// <summary>
        /// オブジェクトクラスインスタンス
        /// </summary>
        /// <param name="filepath">ロードするファイル</param>
        /// <returns>実行結果</returns>
        private static bool objectLoadTheStyle(string filepath)
        {
            // Stays true for a file that no longer exists, as in objectLoad.
            bool result = true;

            // 入力ファイルが存在したら
            if (true == File.Exists(filepath))
            {
                String xmlString = "";

                // Like objectLoad, this opens the file with read access only. The using block is
                // outside the try here, so an exception on opening is caught by ReloadStyle
                // instead.
                using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        try
                        {
                            // The whole file is read at once, the same way as in objectLoad.
                            byte[] encString = br.ReadBytes((int)fs.Length);

                            // 復号処理
                            result = Common.Scramble.decode(ref xmlString, encString);
                        }
                        catch (Exception)
                        {
                            result = false;
                        }
                    }
                }

                // Style updates are applied only when decode reported success.
                if (true == result)
                {
                    // Works on the database filled by load. Nothing is added here; existing
                    // objects only have their visual fields overwritten.
                    GlobalDatabase i = GlobalDatabaseInstance.instance();

                    // Same UTF-8 round trip as in objectLoad. The device name read just below is
                    // not used by this method.
                    using (Stream sm = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
                    {
                        // Any error inside this try, including a category lookup that fails, stops
                        // restyling for this file. Categories changed before the error keep their
                        // new values.
                        try
                        {
                            // XMLファイルを読み込む
                            XDocument xml = XDocument.Load(sm);

                            // 機種名の取得
                            String designation = xml.Root.Name.ToString();

                            // コンポーネント種別
                            var xstyles = xml.Root.Elements(ELM_KEY_CATEGORY);

                            // 
                            // コンポーネント種別ループ
                            // 
                            foreach (var style in xstyles)
                            {
                                // カテゴリID
                                Guid categoryId = Guid.Parse(style.Attribute(ATTR_KEY_ID).Value);

                                // 背景色
                                string background = GetAttributeValue(style, ATTR_KEY_BACKGROUND_COLOR);

                                // 前景色
                                string foreground = GetAttributeValue(style, ATTR_KEY_FOREGROUND_COLOR);

                                // 枠線色
                                string borderColor = GetAttributeValue(style, ATTR_KEY_BORDER_COLOR);

                                // フォント
                                string fontString = GetAttributeValue(style, ATTR_KEY_FONT);

                                // 文字色
                                string fontColor = GetAttributeValue(style, ATTR_KEY_FONT_COLOR);

                                // ブラシスタイル
                                GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                // Same zero-value fallback as the other brush style parses.
                                Enum.TryParse(GetAttributeValue(style, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                // The "B" format writes the GUID in braces, like
                                // {00000000-0000-0000-0000-000000000000}. That is the key format
                                // passed to GetCategory for a category that load already created.
                                Category c = i.GetCategory(categoryId.ToString("B"));

                                // Colours use the same AARRGGBB hex format as the initial load; an
                                // empty or bad value throws.
                                c.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(background, 16));
                                c.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(foreground, 16));
                                c.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                FontConverter fc = new FontConverter();
                                // Only the font is rebuilt from a string here. The category's size
                                // and other structure stay untouched.
                                c.Font = (Font)fc.ConvertFromInvariantString(fontString);
                                c.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                c.BrushStyle = brushStyle;
                            }

                            // SFSデザイン関連も別に設定されるためカテゴリ属性とは別にキャンパス上設定情報としてセット
                            var xText = xml.Root.Elements(ELM_KEY_TEXT);
                            // Text is restyled from font, colours, alignment and border width. Its
                            // name, path and size are left as load set them.
                            foreach (var xcatText in xText)
                            {
                                string fontString = GetAttributeValue(xcatText, ATTR_KEY_FONT);
                                string fontColor = GetAttributeValue(xcatText, ATTR_KEY_FONT_COLOR);
                                // Alignments and border width must still be present and numeric,
                                // or the file's restyle fails.
                                int hortAlign = int.Parse(GetAttributeValue(xcatText, ATTR_KEY_H_ALIGNMENT));
                                int vertAlign = int.Parse(GetAttributeValue(xcatText, ATTR_KEY_V_ALIGNMENT));
                                string bgColor = GetAttributeValue(xcatText, ATTR_KEY_BACKGROUND_COLOR);
                                string borderColor = GetAttributeValue(xcatText, ATTR_KEY_BORDER_COLOR);
                                int borderWidth = int.Parse(GetAttributeValue(xcatText, ATTR_KEY_BORDER_WIDTH));

                                FontConverter converterFont = new FontConverter();
                                i.Text.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                i.Text.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                // Same unchecked enum casts as during load.
                                i.Text.HAlignment = (Text.HorizontalAlignment)hortAlign;
                                i.Text.VAlignment = (Text.VerticalAlignment)vertAlign;
                                i.Text.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                i.Text.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                i.Text.BorderWidth = borderWidth;
                            }

                            // UserBlock gets only its font, colours and brush style again. Name,
                            // size, path, display names, require_dlg and maximums are not reread.
                            var xUserBlk = xml.Root.Elements(ELM_KEY_USERBLOCK);
                            foreach (var xcatUserBlk in xUserBlk)
                            {
                                string fontString = GetAttributeValue(xcatUserBlk, ATTR_KEY_FONT);
                                string fontColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_FONT_COLOR);
                                string bgColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_BACKGROUND_COLOR);
                                string fgColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_FOREGROUND_COLOR);
                                string borderColor = GetAttributeValue(xcatUserBlk, ATTR_KEY_BORDER_COLOR);

                                // ブラシスタイル
                                GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                // Same zero-value fallback for a missing or unknown brush style.
                                Enum.TryParse(GetAttributeValue(xcatUserBlk, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                FontConverter converterFont = new FontConverter();
                                i.UserBlock.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                i.UserBlock.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                i.UserBlock.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                i.UserBlock.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                i.UserBlock.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                i.UserBlock.BrushStyle = brushStyle;
                            }

                            // IOBlock is restyled with the same five visual values and brush
                            // style, and nothing else.
                            var xIOBlk = xml.Root.Elements(ELM_KEY_IOBLOCK);
                            foreach (var xcatIOBlk in xIOBlk)
                            {
                                string fontString = GetAttributeValue(xcatIOBlk, ATTR_KEY_FONT);
                                string fontColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_FONT_COLOR);
                                string bgColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_BACKGROUND_COLOR);
                                string fgColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_FOREGROUND_COLOR);
                                string borderColor = GetAttributeValue(xcatIOBlk, ATTR_KEY_BORDER_COLOR);

                                // ブラシスタイル
                                GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                // Same zero-value fallback for a missing or unknown brush style.
                                Enum.TryParse(GetAttributeValue(xcatIOBlk, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                FontConverter converterFont = new FontConverter();
                                i.IOBlock.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                i.IOBlock.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                i.IOBlock.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                i.IOBlock.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                i.IOBlock.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                i.IOBlock.BrushStyle = brushStyle;
                            }

                            // Snake elements are again routed by name. Only visual fields are
                            // updated; path, display names and maximums stay as load set them.
                            var xSnakeBlks = xml.Root.Elements(ELM_KEY_SNAKE);
                            foreach (var xSnakeBlk in xSnakeBlks)
                            {
                                string name = GetAttributeValue(xSnakeBlk, ATTR_KEY_NAME); // 入出力で一緒
                                string fontString = GetAttributeValue(xSnakeBlk, ATTR_KEY_FONT);
                                string fontColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_FONT_COLOR);
                                string bgColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_BACKGROUND_COLOR);
                                string fgColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_FOREGROUND_COLOR);
                                string borderColor = GetAttributeValue(xSnakeBlk, ATTR_KEY_BORDER_COLOR);

                                // ブラシスタイル
                                GoBrushStyle brushStyle = GoBrushStyle.Solid;
                                // Same zero-value fallback for a missing or unknown brush style.
                                Enum.TryParse(GetAttributeValue(xSnakeBlk, ATTR_KEY_BRUSH_STYLE), out brushStyle);

                                FontConverter converterFont = new FontConverter();

                                // Exact, case-sensitive name match, as in objectLoad.
                                if (name == "SnakeInput")
                                {
                                    i.SnakeInput.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                    i.SnakeInput.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                    i.SnakeInput.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                    i.SnakeInput.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                    i.SnakeInput.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                    i.SnakeInput.BrushStyle = brushStyle;
                                }
                                else if (name == "SnakeOutput")
                                {
                                    i.SnakeOutput.Font = (Font)converterFont.ConvertFromInvariantString(fontString);
                                    i.SnakeOutput.FontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor, 16));
                                    i.SnakeOutput.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(bgColor, 16));
                                    i.SnakeOutput.ForegroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fgColor, 16));
                                    i.SnakeOutput.BorderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor, 16));
                                    i.SnakeOutput.BrushStyle = brushStyle;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any parse or lookup error lands here and marks this file as failed.
                            result = false;
                        }
                    }
                }
                else
                {
                    // Decode failed, so this file was not parsed at all.
                    result = false;
                }
            }

            // The outcome for this one file; ReloadStyle combines the results of all files.
            return result;
        }

        /// <summary>
        /// カード情報クラスのロード
        /// </summary>
        /// <returns>実行結果</returns>
        private static bool cardLoad()
        {
            // Unlike objectLoad, a missing Cards.dev counts as a failure, so load returns false
            // when the file is absent.
            bool result = true;

            string xmlString = string.Empty;

            string cardPath = GetCardDescPath();

            // 入力ファイルが存在したら
            if (true == File.Exists(cardPath))
            {
                // ReadAllBytes is outside any try. An I/O error here goes up to load's catch,
                // which returns false and skips complete().
                byte[] cardCompress = File.ReadAllBytes(cardPath);

                // 復号処理
                result = Common.Scramble.decode(ref xmlString, cardCompress);
            }
            else
            {
                result = false;
            }

            // Cards are parsed only when the file existed and decode succeeded.
            if (true == result)
            {
                GlobalDatabase g = GlobalDatabaseInstance.instance();

                // The decoded string is read directly through a StringReader, with no byte round
                // trip as used for the .deg files.
                using (StringReader str = new StringReader(xmlString))
                {
                    // A malformed card stops the loop. Cards already added to g.Cards stay there.
                    try
                    {
                        // XMLファイルを読み込む
                        XDocument xml = XDocument.Load(str);

                        // カード情報クラス
                        var xCards = xml.Root.Elements(ELM_KEY_CARD);

                        //
                        // カード情報ループ
                        //
                        foreach (var card in xCards)
                        {
                            // カードで使われている論理名では現状ディスプレイネームしか無し
                            string dispName = GetAttributeValue(card, ATTR_KEY_DISP_NAME);

                            // Input最大数
                            int in_max = int.Parse(GetAttributeValue(card, ATTR_KEY_IN));

                            // Output最大数
                            int out_max = int.Parse(GetAttributeValue(card, ATTR_KEY_OUT));

                            // Each card element named "card" (lower case) needs decimal in and out
                            // attributes. An empty dispName is accepted.
                            Card c = new Card(g, dispName, in_max, out_max);

                            // Cards are appended in document order. Repeated display names are not
                            // merged or rejected.
                            g.Cards.Add(c);
                        }
                    }
                    catch (Exception)
                    {
                        // The parse failure is reported to load, which still calls complete()
                        // afterwards.
                        result = false;
                    }
                }
            }

            // Only load uses this result, and only after every .deg file succeeded.
            return result;
        }

        /// <summary>
        /// 属性を取得
        /// </summary>
        /// <param name="elm">属性取得対象ノード</param>
        /// <param name="key">キー</param>
        /// <returns>属性値</returns>
        private static string GetAttributeValue(XElement elm, string key)
        {
            // The empty string is what every caller receives for a missing attribute. Callers that
            // parse it strictly fail; callers that use TryParse or check for "" treat it as
            // absent.
            string value = string.Empty;

            XAttribute attribute = elm.Attribute(key);

            // An attribute that is present but empty also returns an empty string, so callers
            // cannot tell it apart from a missing one.
            if (null != attribute)
            {
                value = elm.Attribute(key).Value;
            }
            return value;
        }

        /// <summary>
        /// ロード完了
        /// </summary>
        /// <returns>実行結果</returns>
        private static bool complete()
        {
            // Loading is marked finished before load returns. After this, load and objectLoad do
            // nothing.
            m_complete = true;
            // Always returns true.
            return true;
        }

        /// <summary>
        /// ルンファイル定義情報カードの設定情報のパスを取得
        /// </summary>
        /// <returns></returns>
        private static String GetCardDescPath()
        {
            // Startup directory of the running WinForms application.
            string appPath = System.Windows.Forms.Application.StartupPath;

            // Builds the path <startup>\descriptor\Cards.dev.
            return Path.Combine(appPath, "descriptor", "Cards.dev");
        }

        /// <summary>
        /// デザイナーで使う設定情報のパスを取得
        /// </summary>
        /// <returns></returns>
        private static String GetDesignerDescPath()
        {
            // Same base directory as the card file.
            string appPath = System.Windows.Forms.Application.StartupPath;

            // Names a directory, not a file; load and ReloadStyle list its .deg files.
            return Path.Combine(appPath, "descriptor", "designer");
        }

        /// <summary>
        /// パラメータ表示・パラメータID取得関数
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="loopBase"></param>
        /// <param name="subPriority"></param>
        /// <returns></returns>
        private static String GetParameterInfo(XElement parameter, int x, int y, string loopBase, ref int subPriority)
        {
            // Returns the parameter name for cell (x, y), always given in real x/y terms by the
            // caller. An empty result tells the caller to skip the cell. The replace attribute on
            // the Parameters element chooses between an explicit lookup and a name template.
            string result = string.Empty;

            // The direct child Parameter elements of this Parameters element; the template modes
            // use only the first of them.
            var subParams = parameter.Elements(ELM_KEY_PARAMETER);

            // Without replace, each cell needs its own Parameter child with matching x and y
            // attributes. Cells with no match produce no parameter.
            if (null == parameter.Attribute("replace"))
            {
                foreach (var e in subParams)
                {
                    // x and y must be numeric on every child that is examined, or int.Parse throws
                    // and the whole file fails.
                    int c_x = int.Parse(GetAttributeValue(e, ATTR_KEY_X));
                    int c_y = int.Parse(GetAttributeValue(e, ATTR_KEY_Y));

                    // The first child matching both coordinates wins, and the loop breaks at once.
                    // Later duplicates for the same cell are never read.
                    if ((x == c_x) && (y == c_y))
                    {
                        result = GetAttributeValue(e, ATTR_KEY_NAME);

                        // ソート判定
                        string sub_sortPriority = GetAttributeValue(e, ATTR_KEY_SUB_SORT_PRIORITY);
                        if (sub_sortPriority != "")
                        {
                            // Only an explicit numeric subSortPriority changes the caller's value.
                            // Without one, the caller's 99999 stays.
                            subPriority = int.Parse(sub_sortPriority);
                        }
                        break;
                    }
                }
            }
            else if ("xy_inc" == parameter.Attribute("replace").Value)
            {
                // 1要素のみ
                var e = parameter.Element(ELM_KEY_PARAMETER);
                // Template mode uses a single Parameter child. If there is none, Element returns
                // null and the next line throws, which fails the file.
                result = e.Attribute(ATTR_KEY_NAME).Value;
                // Placeholders become 1-based numbers padded to at least two digits. For
                // "CH{x}-{y}" at x=0, y=1 the name is "CH01-02"; x=99 gives "100".
                result = result.Replace("{x}", (x + 1).ToString("00"));
                result = result.Replace("{y}", (y + 1).ToString("00"));

                // ソート判定
                string sub_sortPriority = GetAttributeValue(e, ATTR_KEY_SUB_SORT_PRIORITY);
                // Only the literal "index" sets a sub-priority in template mode. A numeric
                // subSortPriority is ignored here, so those cells keep 99999.
                if (sub_sortPriority == "index")
                {
                    // The index follows the caller's visiting order. For the x base it is x *
                    // y_num + y: with y_num 3, cell (1,2) gets 1*3+2 = 5. The local named xNum
                    // actually holds y_num.
                    if (loopBase == "" || loopBase == "x")
                    {
                        int xNum = int.Parse(GetAttributeValue(parameter, ATTR_KEY_Y_NUM));
                        subPriority = x * xNum + y;
                    }
                    else if (loopBase == "y")
                    {
                        // For the y base it is y * x_num + x: with x_num 2, cell (1,2) gets 2*2+1
                        // = 5. The local named yNum actually holds x_num.
                        int yNum = int.Parse(GetAttributeValue(parameter, ATTR_KEY_X_NUM));
                        subPriority = y * yNum + x;
                    }
                }
            }
            else if ("y_inc" == parameter.Attribute("replace").Value)
            {
                // 1要素のみ
                var e = parameter.Element(ELM_KEY_PARAMETER);
                // Only {y} is replaced. A {x} placeholder stays in the name as literal text, so
                // every x column gets the same name.
                result = e.Attribute(ATTR_KEY_NAME).Value;
                result = result.Replace("{y}", (y + 1).ToString("00"));

                // ソート判定
                string sub_sortPriority = GetAttributeValue(e, ATTR_KEY_SUB_SORT_PRIORITY);
                if (sub_sortPriority == "index")
                {
                    // The sub-priority is the raw 0-based y index, so cells in different x columns
                    // share values.
                    subPriority = y;
                }
            }
            else if ("x_inc" == parameter.Attribute("replace").Value)
            {
                // 1要素のみ
                var e = parameter.Element(ELM_KEY_PARAMETER);
                // Mirrors y_inc: only {x} is replaced, for example "OUT{x}" at x=2 gives "OUT03".
                result = e.Attribute(ATTR_KEY_NAME).Value;
                result = result.Replace("{x}", (x + 1).ToString("00"));

                // ソート判定
                string sub_sortPriority = GetAttributeValue(e, ATTR_KEY_SUB_SORT_PRIORITY);
                if (sub_sortPriority == "index")
                {
                    // The raw 0-based x index becomes the sub-priority.
                    subPriority = x;
                }
            }

            // An unrecognised replace value reaches here with the empty string, so every cell of
            // that Parameters element is skipped.
            return result;
        }
    }
}
