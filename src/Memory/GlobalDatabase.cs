/*
 * Holds one instance of each designer part (windows, print, sheet, line, terminal, text, blocks
 * and two snakes) plus category and card collections, and persists them to three XML files under a
 * caller-given directory. PreferenceSave and PreferenceLoad handle the version-prefixed settings
 * file, StyleSave and StyleLoad the style file, and Save, Load and ClearFile the designer.xml
 * file. Each save builds a document whose GlobalDatabase root receives one child per part, written
 * by that part's own save method. Each load finds elements by tag name and hands them to the
 * matching part. Every public file method catches all exceptions and reports them as false.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;

namespace Designer.Memory
{
    /// <summary>
    /// グローバルデータベース
    /// </summary>
    [Serializable]
    public class GlobalDatabase : Core.Info
    {
        /// <summary>
        /// Every part below is created once in the constructor with this database as its parent.
        /// Each is exposed only through a get-only property, so callers change parts in place and
        /// cannot replace them.
        /// </summary>
        private Application m_application;          // アプリケーション
        private MainWindowInfo m_mainWindowInfo;     // メインウィンド情報
        private BirdWindowInfo m_birdWindowInfo;     // バードウィンド情報
        private ShortcutKeysWindowInfo m_shortcutKeysWindowInfo; // ショートカットキーウィンド
        private OperationManualWindowInfo m_operationManualWindowInfo; // 操作説明ウィンド
        private PrintInfo m_printInfo;                          // 印刷情報ウィンド情報を含む
        private Sheet m_sheet;                          // 図面
        private Line m_line;                            // 線
        private Terminal m_terminal;                    // 端子
        private Text m_text;                            // 文字
        private UserBlock m_userblock;                  // ユーザーブロック
        private IOBlock m_ioblock;                      // 入出力ブロック
        /// <summary>
        /// Input and output snakes share one type; the XML name attribute SnakeInput or SnakeOutput
        /// is what routes a loaded Snake element to one or the other.
        /// </summary>
        private Snake m_snakeInput;                     // 入力Snakeブロック
        private Snake m_snakeOutput;                    // 出力Snakeブロック
        /// <summary>
        /// Both collections start empty. Both loaders only update categories already present here,
        /// matched by the element's id, and skip file entries whose id is not found.
        /// </summary>
        private Designer.Core.Infos<Category> m_categories;                // カテゴリ
        private Designer.Core.Infos<Card> m_cards;                          // カード

        /// <summary>
        /// アプリケーションアクセス用プロパティ
        /// </summary>
        public Application Application
        {
            get { return m_application; }
        }

        /// <summary>
        /// メインウィンド
        /// </summary>
        public MainWindowInfo MainWindowInfo
        {
            get { return m_mainWindowInfo; }
        }

        /// <summary>
        /// バードウィンド
        /// </summary>
        public BirdWindowInfo BirdWindowInfo
        {
            get { return m_birdWindowInfo; }
        }

        /// <summary>
        /// ショートカットキーウィンド
        /// </summary>
        public ShortcutKeysWindowInfo ShortcutKeysWindowInfo {
            get { return m_shortcutKeysWindowInfo; }
        }

        /// <summary>
        /// 操作説明ウィンド
        /// </summary>
        public OperationManualWindowInfo OperationManualWindowInfo
        {
            get { return m_operationManualWindowInfo; }
        }

        /// <summary>
        /// 印刷情報
        /// </summary>
        public PrintInfo PrintInfo {
            get { return m_printInfo; }
        }

        /// <summary>
        /// 図面
        /// </summary>
        public Sheet Sheet
        {
            get { return m_sheet; }
        }

        /// <summary>
        /// 線
        /// </summary>
        public Line Line
        {
            get { return m_line; }
        }

        /// <summary>
        /// 端子
        /// </summary>
        public Terminal Terminal
        {
            get { return m_terminal; }
        }

        /// <summary>
        /// 文字
        /// </summary>
        public Text Text
        {
            get { return m_text; }
        }

        /// <summary>
        /// ユーザーブロック
        /// </summary>
        public UserBlock UserBlock
        {
            get { return m_userblock; }
        }

        /// <summary>
        /// 入出力ブロック
        /// </summary>
        public IOBlock IOBlock
        {
            get { return m_ioblock; }
        }

        /// <summary>
        /// 入力Snakeブロック
        /// </summary>
        public Snake SnakeInput {
            get { return m_snakeInput; }
        }

        /// <summary>
        /// 出力Snakeブロック
        /// </summary>
        public Snake SnakeOutput
        {
            get { return m_snakeOutput; }
        }

        /// <summary>
        /// カテゴリ
        /// </summary>
        public Designer.Core.Infos<Category> Categories
        {
            get { return m_categories; }
        }

        /// <summary>
        /// カード
        /// </summary>
        public Designer.Core.Infos<Card> Cards {
            get { return m_cards; }
        }

        /// <summary>
        /// 現在のカード
        /// </summary>
        private string     m_currentCard   = string.Empty;

        /// <summary>
        /// 現在のカードのプロパティ
        /// </summary>
        public string      CurrentCard {
            get { return m_currentCard; }
            // Saved as the current attribute of the preference file's Slot element and restored
            // from it by PreferenceLoad; setting it only assigns the field and sends no
            // notification.
            set { m_currentCard = value; }
        }




        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親情報</param>
        public GlobalDatabase(Core.Info parent)
            : base(parent)
        {
            // Every part gets this database as parent; building Sheet also runs its Default, which
            // queries the printer system, so creating the database touches printing.
            m_application = new Application(this);
            m_mainWindowInfo = new MainWindowInfo(this);
            m_birdWindowInfo = new BirdWindowInfo(this);
            m_shortcutKeysWindowInfo = new ShortcutKeysWindowInfo(this);
            m_operationManualWindowInfo = new OperationManualWindowInfo(this);
            m_printInfo = new PrintInfo(this);
            m_sheet = new Sheet(this);
            m_line = new Line(this);
            m_terminal = new Terminal(this);
            m_text = new Text(this);
            m_userblock = new UserBlock(this);
            m_ioblock = new IOBlock(this);
            m_snakeInput = new Snake(this);
            m_snakeOutput = new Snake(this);
            // The collections take no parent.
            m_categories = new Designer.Core.Infos<Designer.Memory.Category>();
            m_cards = new Core.Infos<Card>();
        }

        /// <summary>
        /// カテゴリを検索する
        /// </summary>
        /// <param name="categoryGuid">カテゴリGuid</param>
        /// <returns>カテゴリインスタンス</returns>
        public Category GetCategory(string categoryGuid)
        {
            return this.Categories.FindInfo(categoryGuid);
        }

        /// <summary>
        /// 部品を検索する
        /// </summary>
        /// <param name="categoryGuid">カテゴリGuid</param>
        /// <param name="componentGuid">部品Guid</param>
        /// <returns>部品インスタンス</returns>
        public Component GetComponent(string categoryGuid, string componentGuid)
        {
            // When the lookup yields no category this returns null without searching components;
            // otherwise the component is looked up by its GUID in that category's Components.
            Category oCategory = this.GetCategory(categoryGuid);
            if (oCategory == null)
            {
                return null;
            }
            return oCategory.Components.FindInfo(componentGuid);
        }

        /// <summary>
        /// 設定を保存する
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool PreferenceSave(string path)
        {
            bool bStatus = true;

            try {
                // Creating the directory first keeps XmlDocument.Save from failing on a missing
                // folder; CreateDirectory also builds missing parent folders.
                if (System.IO.Directory.Exists(path) == false) {
                    System.IO.Directory.CreateDirectory(path);
                }

                XmlDocument doc = new XmlDocument();
                // The declaration is appended to the document just before root, after all sections
                // are built, so it ends up as the first node.
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                XmlElement root = doc.CreateElement("GlobalDatabase");

                // メインウィンド情報
                this.m_mainWindowInfo.PreferenceSave(root);

                // バードウィンド情報
                this.m_birdWindowInfo.PreferenceSave(root);

                // ショートカットキーウィンド情報
                this.m_shortcutKeysWindowInfo.PreferenceSave(root);

                // 操作説明ウィンド情報
                this.m_operationManualWindowInfo.PreferenceSave(root);

                // 印刷ウィンド情報
                this.m_printInfo.PreferenceSave(root);

                // カテゴリ
                foreach (Designer.Memory.Category category in this.Categories) {
                    // Each category writes its own element into root; PreferenceLoad matches
                    // Category elements back by their id attribute.
                    category.PreferenceSave(root);
                }

                // ユーザーブロック
                this.m_userblock.PreferenceSave(root);

                // Snake (入力)
                this.m_snakeInput.PreferenceSave(root);

                // Snake (出力)
                this.m_snakeOutput.PreferenceSave(root);

                // 図面
                this.m_sheet.PreferenceSave(root);

                // スロット情報
                this.RereferenceSaveSlot(root);

                // Nothing reaches disk before this point, so an exception from any section's save
                // leaves the existing settings file untouched and returns false.
                doc.AppendChild(xmldecl);
                doc.AppendChild(root);
                doc.Save(path + "/"+GetAppVersion()+"_DesigerSettings.xml");
            } catch (Exception) {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Writes a Slot element whose current attribute carries CurrentCard; always returns true,
        /// and PreferenceSave does not use the result.
        /// </summary>
        private bool RereferenceSaveSlot(System.Xml.XmlElement parentElm) {
            XmlElement elm    = (XmlElement)parentElm.OwnerDocument.CreateElement("Slot");

            elm.SetAttribute("current", m_currentCard);

            parentElm.AppendChild(elm);
            return true;
        }


        /// <summary>
        /// 設定を読み込む
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool PreferenceLoad(string path)
        {
            // Each section found overwrites bStatus with its own load result, so the value
            // returned comes from the last such section present. Category and Snake loads do not
            // touch it, and a present Slot element ends with true.
            bool bStatus = true;

            try
            {
                string xmlpath = path + "/" + GetAppVersion() + "_DesigerSettings.xml";

                // 初期化
                XmlElement rootElm = null;
                XmlElement mainwindowElm = null;
                XmlElement birdwindowElm = null;
                XmlElement shortcutkeyswindowElm = null;
                XmlElement operationmanualwindowElm = null;
                XmlElement printElm = null;
                XmlElement userblockElm = null;
                XmlElement sheetElm = null;
                XmlElement slotElm = null;

                // A missing file sets bStatus false and leaves rootElm null, which leads to the
                // else branch below; a file with no GlobalDatabase element takes the same path.
                bStatus = System.IO.File.Exists(xmlpath);
                if (bStatus == true)
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing XmlResolver stops Load from fetching any external DTD or entity the
                    // file refers to.
                    doc.XmlResolver = null;
                    doc.Load(xmlpath);

                    // GetElementsByTagName searches all descendants, not only direct children, so
                    // here and below the first matching element in document order is used.
                    rootElm = doc.GetElementsByTagName("GlobalDatabase").Item(0) as XmlElement;
                }

                if (rootElm != null)
                {
                    // メインウィンド情報
                    mainwindowElm = rootElm.GetElementsByTagName("MainWindow").Item(0) as XmlElement;
                    if (mainwindowElm != null)
                    {
                        bStatus = m_mainWindowInfo.PreferenceLoad(mainwindowElm);
                    }

                    // バードウィンド情報
                    birdwindowElm = rootElm.GetElementsByTagName("BirdWindow").Item(0) as XmlElement;
                    if (birdwindowElm != null)
                    {
                        bStatus = m_birdWindowInfo.PreferenceLoad(birdwindowElm);
                    }

                    // ショートカットキーウィンド情報
                    shortcutkeyswindowElm = rootElm.GetElementsByTagName("ShortcutKeysWindow").Item(0) as XmlElement;
                    if(shortcutkeyswindowElm != null)
                    {
                        bStatus = m_shortcutKeysWindowInfo.PreferenceLoad(shortcutkeyswindowElm);
                    }

                    // 操作説明ウィンド情報
                    operationmanualwindowElm = rootElm.GetElementsByTagName("OperationManualWindow").Item(0) as XmlElement;
                    if (operationmanualwindowElm != null)
                    {
                        bStatus = m_operationManualWindowInfo.PreferenceLoad(operationmanualwindowElm);
                    }

                    // 印刷ウィンド情報
                    printElm = rootElm.GetElementsByTagName("PrintWindow").Item(0) as XmlElement;
                    if (printElm != null) {
                        bStatus = m_printInfo.PreferenceLoad(printElm);
                    }

                    // カテゴリ
                    foreach (XmlNode node in rootElm.GetElementsByTagName("Category")) {
                        XmlElement elm = node as XmlElement;
                        if (elm != null) {
                            // The id attribute is read without a HasAttribute check. A Category
                            // element lacking id throws, the catch returns false, and the sections
                            // after it (Snake, Sheet and Slot) stay unloaded.
                            string sGuid = elm.Attributes["id"].Value;
                            Category category = m_categories.FindInfo(sGuid);
                            if (category != null) {
                                category.PreferenceLoad(elm);
                            }
                        }
                    }

                    // ユーザーブロック
                    userblockElm = rootElm.GetElementsByTagName("UserBlock").Item(0) as XmlElement;
                    if (userblockElm != null) {
                        bStatus = m_userblock.PreferenceLoad(userblockElm);
                    }

                    // Snake
                    foreach (XmlNode node in rootElm.GetElementsByTagName("Snake"))
                    {
                        XmlElement elm = node as XmlElement;
                        if (elm != null) {
                            // A Snake element without a name attribute throws here and ends the
                            // load the same way; names other than SnakeInput and SnakeOutput are
                            // skipped.
                            string sName = elm.Attributes["name"].Value;
                            if (sName == "SnakeInput") {
                                // 入力
                                m_snakeInput.PreferenceLoad(elm);
                            } else if(sName == "SnakeOutput") {
                                // 出力
                                m_snakeOutput.PreferenceLoad(elm);
                            }
                        }
                    }

                    // 図面
                    sheetElm = rootElm.GetElementsByTagName("Sheet").Item(0) as XmlElement;
                    if(sheetElm != null) {
                        bStatus = m_sheet.PreferenceLoad(sheetElm);
                    }

                    // スロット
                    slotElm = rootElm.GetElementsByTagName("Slot").Item(0) as XmlElement;
                    if (slotElm != null) {
                        bStatus = RereferenceLoadSlot(slotElm);
                    }

                } else {
                    bStatus = false;
                }
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// An absent current attribute leaves CurrentCard unchanged rather than clearing it; the
        /// method always returns true.
        /// </summary>
        private bool RereferenceLoadSlot(System.Xml.XmlElement elm) {
            if (elm.HasAttribute("current")) {
                m_currentCard = elm.Attributes["current"].Value;
            }

            return true;
        }

        /// <summary>
        /// スタイルを保存する
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool StyleSave(string path)
        {
            bool bStatus = true;

            try
            {
                if (System.IO.Directory.Exists(path) == false)
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                XmlElement root = doc.CreateElement("GlobalDatabase");

                // シート
                this.m_sheet.StyleSave(root);

                // 線
                this.m_line.StyleSave(root);

                // 端子
                this.m_terminal.StyleSave(root);

                // 文字
                this.m_text.StyleSave(root);

                // ユーザーブロック
                this.m_userblock.StyleSave(root);

                // 入出力ブロック
                this.m_ioblock.StyleSave(root);

                // 入力Snakeブロック
                this.m_snakeInput.StyleSave(root);

                // 出力Snakeブロック
                this.m_snakeOutput.StyleSave(root);

                // カテゴリ
                foreach (Designer.Memory.Category category in this.Categories)
                {
                    category.StyleSave(root);
                }

                // The file is written only after every part has added its element, so a failing
                // part leaves the existing style file unchanged.
                doc.AppendChild(xmldecl);
                doc.AppendChild(root);
                // The style file name has no version prefix, unlike the preference file, so every
                // application version reads and writes the same style file.
                doc.Save(path + "/DesigerStyle.xml");
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// スタイルを読み込む
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool StyleLoad(string path)
        {
            // As in PreferenceLoad, each section found overwrites bStatus. The return value is
            // that of the last of Sheet, Line, Terminal, Text, UserBlock and IOBLOCK present, or
            // true if none is. Snake and Category loads do not affect it.
            bool bStatus = true;

            try
            {
                string xmlpath = path + "/DesigerStyle.xml";

                // 初期化
                XmlElement rootElm = null;
                XmlElement sheetElm = null;
                XmlElement lineElm = null;
                XmlElement terminalElm = null;
                XmlElement textElm = null;
                XmlElement userblockElm = null;
                XmlElement ioblockElm   = null;

                // A missing file leaves rootElm null, so the method returns false without changing
                // any style.
                if (System.IO.File.Exists(xmlpath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlpath);

                    rootElm = doc.GetElementsByTagName("GlobalDatabase").Item(0) as XmlElement;
                }

                if (rootElm != null)
                {
                    sheetElm = rootElm.GetElementsByTagName("Sheet").Item(0) as XmlElement;
                    if (sheetElm != null)
                    {
                        bStatus = m_sheet.StyleLoad(sheetElm);
                    }

                    lineElm = rootElm.GetElementsByTagName("Line").Item(0) as XmlElement;
                    if (lineElm != null)
                    {
                        bStatus = m_line.StyleLoad(lineElm);
                    }

                    terminalElm = rootElm.GetElementsByTagName("Terminal").Item(0) as XmlElement;
                    if (terminalElm != null)
                    {
                        bStatus = m_terminal.StyleLoad(terminalElm);
                    }

                    textElm = rootElm.GetElementsByTagName("Text").Item(0) as XmlElement;
                    if (textElm != null)
                    {
                        bStatus = m_text.StyleLoad(textElm);
                    }

                    userblockElm = rootElm.GetElementsByTagName("UserBlock").Item(0) as XmlElement;
                    if (userblockElm != null)
                    {
                        bStatus = m_userblock.StyleLoad(userblockElm);
                    }

                    // XML names are case-sensitive, so m_ioblock is loaded only from an element
                    // named exactly IOBLOCK.
                    ioblockElm = rootElm.GetElementsByTagName("IOBLOCK").Item(0) as XmlElement;
                    if (ioblockElm != null)
                    {
                        bStatus = m_ioblock.StyleLoad(ioblockElm);
                    }

                    // Snake
                    foreach (XmlNode node in rootElm.GetElementsByTagName("Snake"))
                    {
                        XmlElement elm = node as XmlElement;
                        // Here a Snake element without a name attribute is skipped instead of
                        // throwing, unlike in PreferenceLoad.
                        if (elm != null && elm.HasAttribute("name"))
                        {
                            string sName = elm.Attributes["name"].Value;
                            if (sName == "SnakeInput")
                            {
                                m_snakeInput.StyleLoad(elm);
                            } else if (sName == "SnakeOutput")
                            {
                                m_snakeOutput.StyleLoad(elm);
                            }
                        }
                    }

                    // カテゴリ
                    foreach (XmlNode node in rootElm.GetElementsByTagName("Category"))
                    {
                        XmlElement elm = node as XmlElement;
                        if (elm != null)
                        {
                            // A Category element without id throws and the method returns false.
                            // Categories come last, so every other section has already been
                            // applied by then.
                            string sGuid = elm.Attributes["id"].Value;
                            Category category = m_categories.FindInfo(sGuid);
                            if (category != null)
                            {
                                category.StyleLoad(elm);
                            }
                        }
                    }
                }
                else
                {
                    bStatus = false;
                }
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// スタイルを規定値に戻す
        /// </summary>
        /// <returns>結果</returns>
        public bool StyleDefault()
        {
            // Only Sheet, Terminal and Line are reset here, after DescLoader.ReloadStyle. Text,
            // blocks, snakes and categories keep their current style, and the result is always
            // true.
            bool bStatus = true;

            // 規定値を再読み込みする
            Designer.Core.DescLoader.ReloadStyle();

            // シートのスタイルを作成する
            this.Sheet.StyleDefault();

            // 端子のスタイルを作成する
            this.Terminal.StyleDefault();

            // 線のスタイルを作成する
            this.Line.StyleDefault();

            return bStatus;
        }

        /// <summary>
        /// グローバルデータベースを規定値に戻す
        /// </summary>
        /// <returns>結果</returns>
        public bool Default()
        {
            bool bStatus = true;

            return bStatus;
        }

        /// <summary>
        /// アプリケーションバージョンを取得する
        /// </summary>
        /// <returns>アプリケーションバージョン</returns>
        private string GetAppVersion()
        {
            string version = "";
            // アセンブリ情報を取得
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            Version ver = myAssembly.GetName().Version;

            // 結果を出力
            int major = ver.Major;
            version = major.ToString() + "." + ver.Minor.ToString();

            return version;
        }



        /// <summary>
        /// 保存する
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool Save(string path)
        {
            // Writes only a declaration and an empty GlobalDatabase root to designer.xml; no part
            // contributes content.
            bool bStatus = true;

            try {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                XmlElement root = doc.CreateElement("GlobalDatabase");

                doc.AppendChild(xmldecl);
                doc.AppendChild(root);
                // Unlike PreferenceSave and StyleSave, this does not create the directory first,
                // so a missing folder makes Save return false.
                doc.Save(path + "/designer.xml");

                // ResetModify runs only after a successful write; an exception skips it.
                this.ResetModify();
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// 読み込む
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool Load(string path)
        {
            bool bStatus = true;

            try
            {
                string xmlpath = path + "/designer.xml";
                // A missing designer.xml is not an error: bStatus stays true and ResetModify still
                // runs.
                if (System.IO.File.Exists(xmlpath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlpath);

                    XmlElement root = doc.GetElementsByTagName("GlobalDatabase").Item(0) as XmlElement;
                    // Only the presence of a GlobalDatabase element is checked and no content is
                    // read. A file without it returns false, yet ResetModify below still runs.
                    if (root == null)
                    {
                        bStatus = false;
                    }
                }

                this.ResetModify();
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// 変更されたか
        /// </summary>
        /// <returns>結果</returns>
        public override bool GetModify()
        {
            // Defers entirely to the base Info implementation.
            return base.GetModify();
        }

        /// <summary>
        /// ファイルを削除する
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>結果</returns>
        public bool ClearFile(string path)
        {
            bool bStatus = true;

            try
            {
                // designer.xmlを削除する
                string sDesignerDBPath = path + "/designer.xml";
                // Only designer.xml is deleted; the settings and style files in the same folder
                // stay. A missing file counts as success.
                if (File.Exists(sDesignerDBPath) == true)
                {
                    File.Delete(sDesignerDBPath);
                }
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }
    }
}
