/*
 * Extends DesignerToolBar with a drop-down for MCP1 devices. SetMCP1DropDownItems asks the
 * DeviceDrawView for arranged MCP1 entries keyed by number. It sorts them into submenus, one per
 * block of ten numbers, and tags each entry with the device GUID. Clicking an entry sends that
 * GUID to the view's OpenMCP1Dialog. Both methods do nothing when View is not a DeviceDrawView.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// DiagramのツールバークラスをOverrideしてデバイスDiagram用に独自ツールバークラスを実装
    /// </summary>
    internal class DeviceToolBar : DesignerToolBar
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceToolBar(DesignerDrawView view)
            : base(view)
        {
        }

        /// <summary>
        /// ＭＣＰ１ボタンのドロップダウン項目リスト設定
        /// </summary>
        protected bool SetMCP1DropDownItems(ToolStripMenuItem itemMCP1)
        {
            bool ret = false;
            DeviceDrawView view = View as DeviceDrawView;
            if (null == view)
            {
                // Returns false when the view is not a DeviceDrawView or GetArrangedMCP1 fails,
                // leaving the menu unchanged.
                return ret;
            }

            Dictionary<int, Dictionary<string, string>> mcpInfoList = new Dictionary<int, Dictionary<string, string>>();
            if (!view.GetArrangedMCP1(mcpInfoList))
            {
                return ret;
            }

            foreach (var info in mcpInfoList)
            {
                int mcp_no = info.Key;
                // Numbers outside 0 to 254 are skipped before the block lookup.
                if ((0 > mcp_no) || (254 < mcp_no))
                {
                    continue;
                }
                // Selects a block by dividing by ten and rounding up; e.g. 15 gives ceil(1.5) = 2
                // and the label "0B - 14", 10 gives 1 and "01 - 0A", and 254 gives 26 and "FB -
                // FE".
                int mcpTake  = (int)Math.Ceiling((double)mcp_no / 10);
                string printTake = "";
                switch (mcpTake)
                {
                case  1: printTake = "01 - 0A"; break;
                case  2: printTake = "0B - 14"; break;
                case  3: printTake = "15 - 1E"; break;
                case  4: printTake = "1F - 28"; break;
                case  5: printTake = "29 - 32"; break;
                case  6: printTake = "33 - 3C"; break;
                case  7: printTake = "3D - 46"; break;
                case  8: printTake = "47 - 50"; break;
                case  9: printTake = "51 - 5A"; break;
                case 10: printTake = "5B - 64"; break;
                case 11: printTake = "65 - 6E"; break;
                case 12: printTake = "6F - 78"; break;
                case 13: printTake = "79 - 82"; break;
                case 14: printTake = "83 - 8C"; break;
                case 15: printTake = "8D - 96"; break;
                case 16: printTake = "97 - A0"; break;
                case 17: printTake = "A1 - AA"; break;
                case 18: printTake = "AB - B4"; break;
                case 19: printTake = "B5 - BE"; break;
                case 20: printTake = "BF - C8"; break;
                case 21: printTake = "C9 - D2"; break;
                case 22: printTake = "D3 - DC"; break;
                case 23: printTake = "DD - E6"; break;
                case 24: printTake = "E7 - F0"; break;
                case 25: printTake = "F1 - FA"; break;
                case 26: printTake = "FB - FE"; break;
                // mcp_no 0 gives block 0 and falls here, so printTake stays empty and the entry
                // gets no menu item.
                default: break;
                }

                // ToolStripMenuItemのグループを作成
                if (0 < printTake.Length)
                {
                    ToolStripMenuItem item = null;
                    // Reuses a submenu whose text matches the block label, so entries from the
                    // same block collect under one submenu.
                    foreach (ToolStripMenuItem existItem in itemMCP1.DropDownItems)
                    {
                        if (existItem.Text == printTake)
                        {
                            item = existItem;
                        }
                    }
                    if (null == item)
                    {
                        item = new ToolStripMenuItem(printTake);
                    }
                    item.Enabled = true;
                    itemMCP1.DropDownItems.Add(item);
                    Dictionary<string, string> prop = info.Value;
                    // ToolStripMenuItemのグループ内のアイテムを作成
                    ToolStripMenuItem itemMenu = new ToolStripMenuItem(mcp_no.ToString("X2") + " " + prop["label"], null, OnClickMCP1Device);
                    itemMenu.Tag = prop["deviceGUID"];
                    item.DropDownItems.Add(itemMenu);
                }
            }
            // The result is the MCP1 item's HasDropDown state after the entries are added.
            ret = itemMCP1.HasDropDown;
            return ret;
        }

        /// <summary>
        /// ＭＣＰ１ボタンクリック
        /// </summary>
        protected void OnClickMCP1Device(object sender, EventArgs e)
        {
            DeviceDrawView view = View as DeviceDrawView;
            if (null == view)
            {
                return;
            }
            // The Tag holds the deviceGUID set when the menu entry was built, and an empty GUID
            // opens no dialog.
            string guid = (sender as ToolStripMenuItem).Tag.ToString();
            if(guid == String.Empty)
            {
                return;
            }
            view.OpenMCP1Dialog(guid);
        }
    }
}
