/*
 * Hosts one of several category-specific views inside a fixed dialog and exposes that view's
 * selection to the caller. A constructor picks the view by scanning the category list for the
 * first known category ID. It embeds that view in panel1, then sizes the form around the panel
 * with DPI-scaled margins. After the dialog closes, GetComponentName, GetComponent and GetCategory
 * forward to whichever child of panel1 implements ObjectInsertMultiInterface. The two constructors
 * differ only in whether an existing Component is handed to the view, and CALL_TYPE is passed
 * through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Memory;


namespace Designer.ObjectInsert
{
    /// <summary>
    /// コンポーネントの配置ダイアログ
    /// </summary>
    public class ObjectInsertMultiDialog : Form
    {
        /// <summary>
        /// 呼び出し種類
        /// </summary>
        public enum CALL_TYPE
        {
            /// <summary>
            /// Passed through to the embedded view as given; this dialog itself never branches on
            /// it.
            /// </summary>
            NORMAL,
            CHANGE_TYPE
        }


        /// <summary>
        /// Extra width and height, in 96-DPI units, added to the panel size to get the whole window
        /// size; both are scaled by the current DPI in InitializeDialog.
        /// </summary>
        private const int DLG_WIDTH_MARGIN = 30;
        private const int DLG_HEIGHT_MARGIN = 80;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Panel panel1;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="categories">カテゴリデータリスト</param>
        public ObjectInsertMultiDialog(List<Category> categories, CALL_TYPE type)
        {
            // Controls are created before any early return, so a null or empty list still yields a
            // dialog with the designer layout and an empty panel, and the getters then return an
            // empty string or null.
            InitializeComponent();

            if (categories == null)
            {
                return;
            }

            if (categories.Count <= 0)
            {
                return;
            }


            // タイトル設定
            this.Text = categories[0].DispName;


            // Only the first category supplies the title, but the whole list goes to the factory;
            // null here means no category had a recognised ID, and the dialog keeps its designer
            // size.
            UserControl uc = createUserControl(categories, type);
            if (uc == null)
            {
                return;
            }

            // 子供の表示部品を初期化
            InitializeDialog(uc);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="categories">カテゴリデータリスト</param>
        /// <param name="component">コンポーネントデータ</param>
        public ObjectInsertMultiDialog(List<Category> categories, Component component, CALL_TYPE type)
        {
            // Same flow as the new-component constructor, except that a null component also
            // returns early, before the title is set.
            InitializeComponent();

            if (categories == null)
            {
                return;
            }

            if (categories.Count <= 0)
            {
                return;
            }

            if (component == null)
            {
                return;
            }


            // タイトル設定
            this.Text = categories[0].DispName;


            // The existing component is forwarded to the chosen view's constructor together with
            // the full list.
            UserControl uc = createUserControl(categories, component, type);
            if (uc == null)
            {
                return;
            }

            // 子供の表示部品を初期化
            InitializeDialog(uc);
        }

        
        /// <summary>
        /// 子供の表示部品を初期化
        /// </summary>
        private bool InitializeDialog(UserControl uc)
        {
            // コントロールをパネルにはめ込む
            panel1.Size = uc.Size;
            // panel1 has just taken the view's size, so the form size computed below follows the
            // view rather than the designer layout.
            panel1.Controls.Add(uc);

            //DPIの設定により、フォームが小さく表示される問題を修正
            float scaleX = this.CurrentAutoScaleDimensions.Width / 96;
            // With AutoScaleMode set to Dpi, CurrentAutoScaleDimensions reports the current DPI,
            // so dividing by 96 gives the scale factor, e.g. 1.5 at 144 DPI.
            float scaleY = this.CurrentAutoScaleDimensions.Height / 96;

            // パネルにあわせてダイアログのサイズを決定
            Size size = this.panel1.Size;
            // Adding 0.5 before the int cast rounds to the nearest pixel: at scale 1.5, 30*1.5+0.5
            // = 45.5 gives 45 and 80*1.5+0.5 = 120.5 gives 120.
            size.Width += (int)(DLG_WIDTH_MARGIN * scaleX + 0.5);
            size.Height += (int)(DLG_HEIGHT_MARGIN * scaleY + 0.5);
            // Size is the outer window size; the OK and Cancel buttons are anchored bottom-right,
            // so they move with the new edge.
            this.Size = size;
            // Making the minimum equal to the computed size keeps the user from shrinking the
            // dialog below the embedded view.
            this.MinimumSize = size;
            // Pressing Enter in the view then clicks OK, which closes a modal dialog with
            // DialogResult.OK.
            this.AcceptButton = this.button_ok;

            return true;
        }


        /// <summary>
        /// カテゴリIDからビューを生成する(新規登録時）
        /// </summary>
        /// <param name="categories">カテゴリデータリスト</param>
        /// <returns>生成したビューのインスタンス</returns>
        private UserControl createUserControl(List<Category> categories, CALL_TYPE type)
        {
            // Scans in list order and stops at the first category whose ID matches a case; later
            // categories are not examined, and the view still receives the whole list.
            UserControl uc = null;

            if (categories == null)
            {
                return uc;
            }

            foreach (Category category in categories)
            {
                // Upper-casing makes the match case-insensitive against the upper-case literals
                // below.
                switch (Utility.ToString(category.ID).ToUpper())
                {
                    case "{4034D447-ED7B-4D1D-8BF8-99239F5F24CE}": //Constant Delay
                    case "{03B819DB-94E2-455B-AB95-B8D653985D23}": //TC MxSoundDelay
                    case "{14D7ACCB-E3E5-4009-B913-B9B57668505D}": //SpeechDelay
                    case "{DD313444-3FB7-4BCE-B398-8EF09D3B92A4}": //Excess Delay
                        uc =
                            new ObjectInsertDelay(
                                categories,
                                type);
                        break;
                    case "{08320455-715F-4B75-B379-DFF663B35952}": //DM-1B Matrix Delay
                    case "{4C762065-D39A-49B9-BE6F-BDC4395501DF}": //MxSoundDelay
                        uc =
                            new ObjectInsertDelayMatrix(
                                categories,
                                type);
                        break;

                    default:
                        break;
                }

                if (uc != null)
                {
                    break;
                }
            }

            return uc;
        }

        /// <summary>
        /// カテゴリIDからビューを生成する(コンポーネント変更）
        /// </summary>
        /// <param name="categories">カテゴリデータリスト</param>
        /// <param name="component">コンポーネントデータ</param>
        /// <returns>生成したビューのインスタンス</returns>
        private UserControl createUserControl(List<Category> categories, Component component, CALL_TYPE type)
        {
            // Mirrors the new-component factory, passing component through to the selected view's
            // constructor.
            UserControl uc = null;

            if (categories == null || component == null)
            {
                return uc;
            }

            foreach (Category category in categories)
            {
                switch (Utility.ToString(category.ID).ToUpper())
                {
                    case "{4034D447-ED7B-4D1D-8BF8-99239F5F24CE}": //Constant Delay
                    case "{03B819DB-94E2-455B-AB95-B8D653985D23}": //TC MxSoundDelay
                    case "{14D7ACCB-E3E5-4009-B913-B9B57668505D}": //SpeechDelay
                    case "{DD313444-3FB7-4BCE-B398-8EF09D3B92A4}": //Excess Delay
                        uc =
                            new ObjectInsertDelay(
                                categories,
                                component,
                                type);
                        break;
                    case "{08320455-715F-4B75-B379-DFF663B35952}": //DM-1B Matrix Delay
                    case "{4C762065-D39A-49B9-BE6F-BDC4395501DF}": //MxSoundDelay
                        uc =
                            new ObjectInsertDelayMatrix(
                                categories,
                                component,
                                type);
                        break;
                    default:
                        break;
                }

                if (uc != null)
                {
                    break;
                }
            }

            return uc;
        }


        /// <summary>
        /// コンポーネント名を取得
        /// </summary>
        public string GetComponentName()
        {
            // Stays empty when no child implements the interface, e.g. when no view was created.
            string componentName = "";

            foreach (Control c in this.panel1.Controls)
            {
                if (c is ObjectInsertMultiInterface)
                {
                    //選択状態からコンポーネント名を取得
                    ObjectInsertMultiInterface uc = c as ObjectInsertMultiInterface;
                    componentName = uc.GetComponentName();

                    break;
                }
            }

            return componentName;
        }

        /// <summary>
        /// 選択したコンポーネントを取得
        /// </summary>
        public Component GetComponent()
        {
            // Stays null when panel1 holds no child implementing the interface.
            Component component = null;

            foreach (Control c in this.panel1.Controls)
            {
                if (c is ObjectInsertMultiInterface)
                {
                    //選択状態からコンポーネント取得
                    ObjectInsertMultiInterface uc = c as ObjectInsertMultiInterface;
                    component = uc.GetComponent();

                    break;
                }
            }

            return component;
        }

        /// <summary>
        /// 選択したカテゴリを取得
        /// </summary>
        public Category GetCategory()
        {
            // Like the other two getters, this reads the first implementing child of panel1, so
            // the result is only meaningful once a view was embedded.
            Category category = null;

            foreach (Control c in this.panel1.Controls)
            {
                if (c is ObjectInsertMultiInterface)
                {
                    //選択状態からカテゴリを取得
                    ObjectInsertMultiInterface uc = c as ObjectInsertMultiInterface;
                    category = uc.GetCategory();

                    break;
                }
            }

            return category;
        }


        /// <summary>
        /// Disposes only the designer container here; the embedded view is a child control and is
        /// disposed by the base Dispose along with the form's other controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The buttons carry DialogResult values, so either click ends ShowDialog with OK or Cancel
        /// without extra handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectInsertMultiDialog));
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(213, 232);
            this.button_cancel.Margin = new System.Windows.Forms.Padding(2);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 9;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Location = new System.Drawing.Point(134, 232);
            this.button_ok.Margin = new System.Windows.Forms.Padding(2);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 8;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(10, 11);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(278, 209);
            this.panel1.TabIndex = 7;
            // 
            // ObjectInsertMultiDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(303, 266);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ObjectInsertMultiDialog";
            this.Text = "ObjectInsertMultiDialog";
            this.ResumeLayout(false);

        }
    }
}
