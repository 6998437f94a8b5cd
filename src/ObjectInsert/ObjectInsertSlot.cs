/*
 * Shows a list of "None" followed by every card in the global database and maps the chosen row
 * back to a Card. m_cards is filled in the same loop as the list, so row r holds m_cards[r - 1]
 * and row 0 stands for no card. Double-clicking a selected row closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;
using Designer.UI;

namespace Designer.ObjectInsert
{
    /// <summary>
    /// Slot card choice for the slot in/out components: "None" or one of the cards of
    /// GlobalDatabase.Cards (descriptor/Cards.dev). GetCard gives the chosen card, null for None.
    /// </summary>
    public class ObjectInsertSlot : Form
    {
        private const string NONE = "None";

        private readonly List<Card> m_cards = new List<Card>();

        internal System.Windows.Forms.ListBox listBox_card;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;

        /// <param name="currentCard">今のカード名 (空: なし)</param>
        public ObjectInsertSlot(string currentCard)
        {
            InitializeComponent();

            listBox_card.Items.Add(NONE);
            // None stays selected when currentCard is null or matches no card name; a later card
            // with the same name overrides an earlier match.
            listBox_card.SelectedIndex = 0;
            foreach (Card card in GlobalDatabaseInstance.instance().Cards)
            {
                m_cards.Add(card);
                listBox_card.Items.Add(card.Name);
                if (currentCard != null && card.Name == currentCard.Trim())
                {
                    listBox_card.SelectedIndex = listBox_card.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// 選択したカード (None: null)
        /// </summary>
        public Card GetCard()
        {
            // Row 0 becomes -1 and returns null; e.g. row 3 gives m_cards[2].
            int i = listBox_card.SelectedIndex - 1;
            return (i >= 0 && i < m_cards.Count) ? m_cards[i] : null;
        }

        private void listBox_card_DoubleClick(object sender, EventArgs e)
        {
            if (listBox_card.SelectedIndex >= 0)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listBox_card = new System.Windows.Forms.ListBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Card";
            // 
            // listBox_card
            // 
            this.listBox_card.IntegralHeight = false;
            this.listBox_card.Location = new System.Drawing.Point(10, 28);
            this.listBox_card.Name = "listBox_card";
            this.listBox_card.Size = new System.Drawing.Size(230, 140);
            this.listBox_card.TabIndex = 0;
            this.listBox_card.DoubleClick += new System.EventHandler(this.listBox_card_DoubleClick);
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(86, 178), new System.Drawing.Point(165, 178), 1, System.Windows.Forms.DialogResult.OK);
            // 
            // ObjectInsertSlot
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(252, 212);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox_card);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "ObjectInsertSlot";
            this.Text = "Slot";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
