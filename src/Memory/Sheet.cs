/*
 * Keeps a drawing sheet's grid and background style and its paper and printer settings, and writes
 * each group as a Sheet XML element in a separate file. Grid size, background color and the snap
 * flag go through StyleSave and StyleLoad; the paper, margin and printer fields go through
 * PreferenceSave and PreferenceLoad. Every property setter stores its value, then calls
 * CallSetNotify with the property's own name. The constructor runs Default to pick paper from the
 * current printer and StyleDefault for the grid. GetPrintPageSetting turns the stored paper fields
 * into a PageSettings for printing.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;


namespace Designer.Memory
{
    /// <summary>
    /// 図面
    /// </summary>
    [Serializable]
    public class Sheet : Core.Info
    {
        /// <summary>
        /// スタイルの外部変更を監視
        /// </summary>
        private XmlElement m_styleElm = null;

        /// <summary>
        /// グリッド
        /// </summary>
        public SizeF Grid
        {
            get { return m_grid_size; }
            set
            {
                m_grid_size = value;
                // The notification fires after the field is written, so a callback reading Grid
                // already sees the new size. Assigning the field directly, as StyleLoad does,
                // sends no notification.
                this.CallSetNotify(Utility.GetPropName(() => this.Grid), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackgroundColor
        {
            get { return m_bg_color; }
            set
            {
                m_bg_color = value;
                this.CallSetNotify(Utility.GetPropName(() => this.BackgroundColor), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// スナップする
        /// </summary>
        public bool SnapToGrid
        {
            get { return m_snap_to_grid; }
            set
            {
                m_snap_to_grid = value;
                this.CallSetNotify(Utility.GetPropName(() => this.SnapToGrid), null, true);    // 設定変更によるコールバック関数の実行
            }
        }




        /// <summary>
        /// 用紙を表示する
        /// </summary>
        public bool PaperEnable
        {
            get { return m_paper_enable; }
            set
            {
                m_paper_enable = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperEnable), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 用紙名
        /// </summary>
        public string PaperName
        {
            get { return m_paper_name; }
            set
            {
                m_paper_name = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperName), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 幅(1/100inch)
        /// </summary>
        public Int32 PaperWidth
        {
            get { return m_paper_width; }
            set
            {
                m_paper_width = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperWidth), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 高さ(1/100inch)
        /// </summary>
        public Int32 PaperHeight
        {
            get { return m_paper_height; }
            set
            {
                m_paper_height = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperHeight), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 用紙タイプのRawValue
        /// </summary>
        public int PaperKind
        {
            // Holds the raw integer of a PaperKind value, which GetPrintPageSetting copies into
            // PaperSize.RawKind.
            get { return m_paper_kind; }
            set
            {
                m_paper_kind = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperKind), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 横レイアウト
        /// </summary>
        public bool PaperLandscape
        {
            get { return m_paper_landscape; }
            set
            {
                m_paper_landscape = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperLandscape), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// マージン
        /// </summary>
        public Margins PaperMargins
        {
            get { return m_paper_margins; }
            set
            {
                m_paper_margins = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperMargins), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// カラー印刷
        /// </summary>
        public bool PaperColor
        {
            get { return m_paper_color; }
            set
            {
                m_paper_color = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperColor), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 単位kind
        /// </summary>
        public enum PAPER_UNIT
        {
            /// <summary>
            /// Nothing in this class converts margins by this unit; it is saved by name, e.g.
            /// Millimeter, and read back with Enum.TryParse.
            /// </summary>
            Millimeter,
            Inch
        }

        /// <summary>
        /// マージン単位
        /// </summary>
        public PAPER_UNIT PaperMarginUnit
        {
            get { return m_paper_marginunit; }
            set
            {
                m_paper_marginunit = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperMarginUnit), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 用紙に合わせる
        /// </summary>
        public bool PaperFit
        {
            get { return m_paper_fit; }
            set
            {
                m_paper_fit = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperFit), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// 用紙更新
        /// </summary>
        public bool PaperUpdate
        {
            get { return m_paper_update; }
            set
            {
                // The flag is true only while the notification runs and is cleared right after, so
                // reading PaperUpdate afterwards gives false. It is neither saved nor loaded.
                m_paper_update = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PaperUpdate), null, true);    // 設定変更によるコールバック関数の実行
                m_paper_update = false;
            }
        }

        /// <summary>
        /// プリンター名
        /// </summary>
        public string PrinterName
        {
            get { return m_printer_name; }
            set
            {
                m_printer_name = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PrinterName), null, true);    // 設定変更によるコールバック関数の実行
            }
        }

        /// <summary>
        /// These initial values hold only until the constructor runs Default and StyleDefault.
        /// m_paper_margins stays null until Default sets it, and PreferenceSave reads its sides
        /// directly.
        /// </summary>
        private SizeF m_grid_size = Size.Empty;
        private Color m_bg_color = Color.Empty;
        private bool m_snap_to_grid = true;
        private bool m_paper_enable = true;
        private string m_paper_name = String.Empty;
        private int m_paper_width = 0;
        private int m_paper_height = 0;
        private int m_paper_kind = 0;
        private bool m_paper_landscape = true;
        private Margins m_paper_margins = null;
        private bool m_paper_color = true;
        private PAPER_UNIT m_paper_marginunit = PAPER_UNIT.Millimeter;
        private bool m_paper_fit = true;
        private bool m_paper_update = false;
        private string m_printer_name = String.Empty;




        /// <summary>
        /// 規定値設定
        /// </summary>
        /// <param name="parent">親インスタンス</param>
        public Sheet(Core.Info parent) : base(parent)
        {
            // Default runs first and picks paper from the printer system, then StyleDefault sets
            // grid size and background color; the snap flag keeps its initial true.
            this.Default();
            this.StyleDefault();
        }

        /// <summary>
        /// スタイルを保存する
        /// </summary>
        /// <param name="parentElm">親Element</param>
        /// <returns>結果</returns>
        public bool StyleSave(System.Xml.XmlElement parentElm)
        {
            bool bStatus = true;

            XmlElement elm = (XmlElement)parentElm.OwnerDocument.CreateElement("Sheet");

            // スタイルの外部変更を監視
            if (m_styleElm != null) {
                // Attributes of the last element passed to StyleLoad are copied first, so
                // attributes this class does not know survive a load followed by a save. The four
                // known attributes set next overwrite any copies with the same name.
                foreach (XmlAttribute attr in m_styleElm.Attributes) {
                    elm.SetAttribute(attr.Name, attr.Value);
                }
            }

            elm.SetAttribute("height", this.m_grid_size.Height.ToString());
            elm.SetAttribute("width", this.m_grid_size.Width.ToString());
            // ToArgb includes alpha, so the default opaque gray FromArgb(0x66, 0x66, 0x66) is
            // written as FF666666; X2 only sets a minimum of two digits.
            elm.SetAttribute("bg_color", this.m_bg_color.ToArgb().ToString("X2"));
            // In the style file enable means snap to grid, while the preference file's Sheet
            // element uses enable for PaperEnable.
            elm.SetAttribute("enable", this.m_snap_to_grid.ToString());

            parentElm.AppendChild(elm);
            return bStatus;
        }

        /// <summary>
        /// スタイルを読み込む
        /// </summary>
        /// <param name="elm">Xmlエレメント</param>
        /// <returns>結果</returns>
        public bool StyleLoad(System.Xml.XmlElement elm)
        {
            bool bStatus = true;

            // スタイルの外部変更を監視
            m_styleElm = elm;

            if (elm.HasAttribute("height")) {
                // Only the height changes here and the current width is kept, so a file with only
                // "height" or only "width" updates just that axis. Single.Parse means a fractional
                // value such as "10.5" loads as written.
                SizeF size = new SizeF(m_grid_size.Width, Single.Parse(elm.Attributes["height"].Value));
                m_grid_size = size;
            }
            if (elm.HasAttribute("width")) {
                SizeF size = new SizeF(Single.Parse(elm.Attributes["width"].Value), m_grid_size.Height);
                m_grid_size = size;
            }
            if (elm.HasAttribute("bg_color")) {
                // Convert.ToInt32 with base 16 reads FF666666 back as the negative int -10066330,
                // and FromArgb(int) restores the same color with its alpha, matching what
                // StyleSave wrote.
                this.m_bg_color = Color.FromArgb(System.Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));
            }
            if (elm.HasAttribute("enable")) {
                // Boolean.Parse throws on a value other than true or false (case ignored). There
                // is no catch here, so the exception reaches GlobalDatabase.StyleLoad. All style
                // fields are assigned directly, so no notification is sent.
                this.m_snap_to_grid = Boolean.Parse(elm.Attributes["enable"].Value);
            }

            return bStatus;
        }

        /// <summary>
        /// スタイルを規定値に戻す
        /// </summary>
        /// <returns>結果</returns>
        public bool StyleDefault()
        {
            bool bStatus = true;

            // Sets a 10 by 10 grid and an opaque gray. m_styleElm and the snap flag are left as
            // they are, so a later StyleSave still copies attributes from the last loaded element.
            this.m_grid_size = new SizeF(10.0f, 10.0f);
            this.m_bg_color = Color.FromArgb(0x66, 0x66, 0x66);

            return bStatus;
        }

        /// <summary>
        /// 図面内容を規定値に戻す
        /// </summary>
        /// <returns>結果</returns>
        public bool Default()
        {
            bool bStatus = true;

            bool bFindA3Paper = false;

            // プリンターが接続されていなくてもPageSettingsインスタンスは作成される
            //（但し、プリンター名はnullになるので、プリンターが接続されている環境で実施する必要がある）
            PageSettings pageSettings = new PageSettings();

            // 用紙サイズを検索
            foreach (PaperSize s in PrinterPaperSizes(pageSettings))
            {
                // There is no break, so if the printer lists several A3 entries, the last one's
                // size and name win.
                if (s.Kind == System.Drawing.Printing.PaperKind.A3)
                {
                    this.m_paper_width = s.Width;
                    this.m_paper_height = s.Height;
                    this.m_paper_name = s.PaperName;

                    this.m_paper_kind = (int)s.Kind;

                    bFindA3Paper = true;
                }
            }

            // A3でない場合はプリンターの規定値を設定する
            if (bFindA3Paper == false)
            {
                // Reached only when no A3 entry exists; the printer's default page paper size is
                // taken instead.
                this.m_paper_width = pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                this.m_paper_height = pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                this.m_paper_name = pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.PaperName;

                this.m_paper_kind = (int)pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.Kind;
            }

            this.m_paper_enable = true;
            this.m_paper_landscape = true;
            // Each side is 50 hundredths of an inch, that is half an inch.
            this.m_paper_margins = new Margins((int)(50), (int)(50), (int)(50), (int)(50)); // １／１００インチ表記
            this.m_paper_color = true;
            this.m_paper_marginunit = PAPER_UNIT.Millimeter;
            this.m_paper_fit = true;
            this.m_paper_update = false;

            // The printer name comes from the same PageSettings. Every value in this method is
            // assigned to fields directly, so no setter notification is sent.
            this.m_printer_name = pageSettings.PrinterSettings.PrinterName;

            return bStatus;
        }

        /// <summary>
        /// The printer's paper sizes. Without an installed printer there is no paper list (asking
        /// for it throws), so only the A3 paper that the sheet and the default page settings look
        /// for is offered.
        /// </summary>
        internal static System.Collections.IEnumerable PrinterPaperSizes(PageSettings pageSettings)
        {
            // Returns the non-generic collection, so callers' foreach casts each element to
            // PaperSize.
            if (pageSettings.PrinterSettings.IsValid)
            {
                return pageSettings.PrinterSettings.PaperSizes;
            }
            PaperSize a3 = new PaperSize("A3", 1169, 1654); // 297 x 420 mm in 1/100 inch
            // PaperSize.Kind is derived from RawKind, so setting it makes this entry report A3 and
            // pass the callers' Kind check; a size built from a name alone reports Custom.
            a3.RawKind = (int)System.Drawing.Printing.PaperKind.A3;
            return new PaperSize[] { a3 };
        }

        /// <summary>
        /// プリンタのページ設定を取得する
        /// </summary>
        /// <returns>ページ設定</returns>
        public System.Drawing.Printing.PageSettings GetPrintPageSetting()
        {
            PageSettings pageSettings = new PageSettings();

            // 用紙情報　
            PaperSize paperSize = new PaperSize(this.PaperName, this.PaperWidth, this.PaperHeight);
            // RawKind is set after construction because the name, width and height constructor
            // leaves the size as Custom. Width and height stay in hundredths of an inch.
            paperSize.RawKind = this.PaperKind;

            pageSettings.PaperSize = paperSize;

            
            
            
            // 用紙方向 
            pageSettings.Landscape = this.PaperLandscape;

            // マージン
            pageSettings.Margins = this.PaperMargins;

            // 印刷にカラーを使用するかどうかを示す値
            pageSettings.Color = this.PaperColor;

            // プリンター名
            pageSettings.PrinterSettings.PrinterName = this.PrinterName;

            // A new PageSettings is built on each call and no reference is kept, so changes to the
            // returned object do not flow back into this Sheet.
            return pageSettings;
        }

        /// <summary>
        /// 設定を保存する
        /// </summary>
        /// <param name="parentElm">親Element</param>
        /// <returns>結果</returns>
        public bool PreferenceSave(System.Xml.XmlElement parentElm)
        {
            bool bStatus = true;

            XmlElement elm = (XmlElement)parentElm.OwnerDocument.CreateElement("Sheet");
            // Margins are written as the Margins sides in hundredths of an inch and the unit as
            // its enum name; PaperUpdate is not written.
            elm.SetAttribute("enable", this.m_paper_enable.ToString());
            elm.SetAttribute("name", this.m_paper_name.ToString());
            elm.SetAttribute("width", this.m_paper_width.ToString());
            elm.SetAttribute("height", this.m_paper_height.ToString());
            elm.SetAttribute("type", this.m_paper_kind.ToString());
            // angle stores PaperLandscape as True or False.
            elm.SetAttribute("angle", this.m_paper_landscape.ToString());
            elm.SetAttribute("margins_top", this.m_paper_margins.Top.ToString());
            elm.SetAttribute("margins_bottom", this.m_paper_margins.Bottom.ToString());
            elm.SetAttribute("margins_left", this.m_paper_margins.Left.ToString());
            elm.SetAttribute("margins_right", this.m_paper_margins.Right.ToString());
            elm.SetAttribute("color", this.m_paper_color.ToString());
            elm.SetAttribute("unit", this.m_paper_marginunit.ToString());
            elm.SetAttribute("fit", this.m_paper_fit.ToString());
            elm.SetAttribute("printer_name", this.m_printer_name);

            parentElm.AppendChild(elm);
            return bStatus;
        }

        /// <summary>
        /// 設定を読み込む
        /// </summary>
        /// <param name="elm">Xmlエレメント</param>
        /// <returns>結果</returns>
        public bool PreferenceLoad(System.Xml.XmlElement elm)
        {
            bool bStatus = true;

            // A fresh Margins starts at 100 on every side, so a missing margins_ attribute loads
            // as 100 (one inch), not the previous value. For example, only margins_top=20 gives
            // top 20 and 100 for the rest.
            Margins margins = new Margins();

            if (elm.HasAttribute("enable"))
            {
                // These values go through the public setters, each sending its own notification;
                // fit and printer_name below are assigned to fields and send none.
                this.PaperEnable = Boolean.Parse(elm.Attributes["enable"].Value);
            }

            if (elm.HasAttribute("name")) {
                this.PaperName = elm.Attributes["name"].Value;
            }
            if (elm.HasAttribute("width")) {
                // Int32.Parse and Boolean.Parse throw on malformed values and nothing here catches
                // them. Color, unit and fit use TryParse and keep the current value when parsing
                // fails.
                this.PaperWidth = Int32.Parse(elm.Attributes["width"].Value);
            }
            if (elm.HasAttribute("height")) {
                this.PaperHeight = Int32.Parse(elm.Attributes["height"].Value);
            }
            if (elm.HasAttribute("type")) {
                this.PaperKind = Int32.Parse(elm.Attributes["type"].Value);
            }
            if(elm.HasAttribute("angle")) {
                this.PaperLandscape = Boolean.Parse(elm.Attributes["angle"].Value);
            }
            if (elm.HasAttribute("margins_top")) {
                margins.Top = Int32.Parse(elm.Attributes["margins_top"].Value);
            }
            if (elm.HasAttribute("margins_bottom")) {
                margins.Bottom = Int32.Parse(elm.Attributes["margins_bottom"].Value);
            }
            if (elm.HasAttribute("margins_left")) {
                margins.Left = Int32.Parse(elm.Attributes["margins_left"].Value);
            }
            if (elm.HasAttribute("margins_right")) {
                margins.Right = Int32.Parse(elm.Attributes["margins_right"].Value);
            }
            if (elm.HasAttribute("color")) {
                bool bValue = true;
                if (Boolean.TryParse(elm.Attributes["color"].Value, out bValue) == true) {
                    this.PaperColor = bValue;
                }
            }
            if (elm.HasAttribute("unit")) {
                PAPER_UNIT unit = PAPER_UNIT.Millimeter;
                // Enum.TryParse also accepts numeric strings, so unit=1 loads as Inch.
                if (System.Enum.TryParse<PAPER_UNIT>(elm.Attributes["unit"].Value, out unit) == true) {
                    this.PaperMarginUnit = unit;
                }
            }
            if (elm.HasAttribute("fit")) {
                bool bValue = true;
                if (Boolean.TryParse(elm.Attributes["fit"].Value, out bValue) == true) {
                    this.m_paper_fit = bValue;
                }
            }
            if (elm.HasAttribute("printer_name")) {
                this.m_printer_name = elm.Attributes["printer_name"].Value;
            }

            // Margins are applied once, after all four sides are read, so only one notification is
            // sent for them.
            this.PaperMargins = margins;

            //--- プリンター名の確認
            bool bFindPrinter = false;
            // The stored name must match an installed printer exactly; string equality here is
            // case-sensitive.
            string[] printers = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().ToArray();
            foreach (string name in printers)
            {
                if (name == this.m_printer_name)
                {
                    bFindPrinter = true;
                    break;
                }
            }

            // プリンター名が正しくない場合はプリンターの規定値を設定する
            if (bFindPrinter == false)
            {
                // プリンターが接続されていなくてもPageSettingsインスタンスは作成される
                //（但し、プリンター名はnullになるので、プリンターが接続されている環境で実施する必要がある）
                PageSettings pageSettings = new PageSettings();

                // When the stored printer is absent, paper size, name and kind are replaced by A3
                // or the default printer's paper, using the same search as Default. The printer
                // name becomes the default printer's. Margins, orientation, color, unit, fit and
                // enable from the file are kept.
                bool bFindA3Paper = false;

                // 用紙サイズを検索
                foreach (PaperSize s in PrinterPaperSizes(pageSettings))
                {
                    if (s.Kind == System.Drawing.Printing.PaperKind.A3)
                    {
                        this.m_paper_width = s.Width;
                        this.m_paper_height = s.Height;
                        this.m_paper_name = s.PaperName;

                        this.m_paper_kind = (int)s.Kind;

                        bFindA3Paper = true;
                    }
                }

                // A3でない場合はプリンターの規定値を設定する
                if (bFindA3Paper == false)
                {
                    this.m_paper_width = pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                    this.m_paper_height = pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                    this.m_paper_name = pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.PaperName;

                    this.m_paper_kind = (int)pageSettings.PrinterSettings.DefaultPageSettings.PaperSize.Kind;
                }

                // These replacements write fields directly, so no notification reports the changed
                // paper or printer; the setters above already notified the file's values.
                this.m_printer_name = pageSettings.PrinterSettings.PrinterName;
            }

            // Always returns true; failures surface only as exceptions.
            return bStatus;
        }
    }
}
