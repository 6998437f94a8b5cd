/*
 * Represents a styled line on a designer sheet as a GoDiagram stroke, keeping its pen color, width
 * and dash style in step with a database entry and with the connector. Initialize seeds the pen
 * from the database entry. The Set methods take the new values from the first dictionary of a
 * list, apply them and record a change through Changed. When asked, they also send a notification
 * keyed by GetNotifyKey. ChangeValue replays those recorded changes on undo and redo and notifies
 * again, and Changed reports moves and resizes of the primary selection. Moves and point edits are
 * clamped to the document area or to the enclosing group.
 */
using System;

using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Database;
using Designer.Connector;
using Designer.UI;

namespace Designer.Diagram
{
    /// <summary>
    /// The Set methods that apply a value read only the first dictionary of the list they get, and
    /// return false when the list is null or empty.
    /// </summary>
    [Serializable]
    class Line : GoStroke, IDesignerObject
    {
        /// <summary>
        /// Sent as object_uniq_id in notifications; written only by Initialize, which the
        /// constructor and LineTransformar.ConsumeAttributes call.
        /// </summary>
        private string m_uniqueID;

        #region Constructor

        /// <summary>
        /// A new line gets a fresh GUID and the database style; when read from XML, Initialize runs
        /// again with the stored or replacement identifier.
        /// </summary>
        public Line()
        {
            Initialize(GuidCreator.NewGuid());
        }

        #endregion

        #region Properties And Methods

        public virtual string UniqueID { get { return this.m_uniqueID; } }

        /// <summary>
        /// A line always reports itself as self-contained and top-level, with an empty display
        /// mode.
        /// </summary>
        public virtual bool IsSelfContained { get { return true; } }
        public virtual bool IsTopObject { get { return true; } }
        public virtual string ObjectDispMode { get { return ""; } }

        /// <summary>
        /// Looked up through the database singleton on every access with DatabaseKey; callers cast
        /// it with as and skip styling when it is not a DBLine.
        /// </summary>
        public virtual DBObject DatabaseInfo
        { 
            get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); } 
        }
        /// <summary>
        /// Without a pen, the getter falls back to GoStroke's PenColor and the setter does nothing;
        /// Initialize creates a pen before it sets any style.
        /// </summary>
        public virtual Color LineColor
        {
            get { return Pen == null ? PenColor : Pen.Color; }
            set { if (Pen != null)  Pen.Color = value; }
        }
        /// <summary>
        /// Same fallback as LineColor: PenWidth without a pen, and writes are dropped.
        /// </summary>
        public virtual float LineWidth
        {
            get { return Pen == null ? PenWidth : Pen.Width; }
            set { if (Pen != null)  Pen.Width = value; }
        }
        /// <summary>
        /// Without a pen this reports Solid and ignores writes.
        /// </summary>
        public virtual DashStyle LineDashes
        {
            get { return Pen == null ? DashStyle.Solid : Pen.DashStyle; }
            set { if (Pen != null) Pen.DashStyle = value; }
        }
        /// <summary>
        /// Reported to the connector as max_width and max_height in GetProperties; nothing in this
        /// class enforces them.
        /// </summary>
        public virtual int MaxWidth { get { return 1000; } }
        public virtual int MaxHeight { get { return 1000; } }

        public virtual String DirectoryPath
        {
            get { return ObjectDirectoryPathCreater.GetObjectDirectoryPath(this); }
        }

        /// <summary>
        /// Rebuilds the pen as white, then overwrites color, width and dash style with the database
        /// entry's values when a DBLine is found, so calling it on an existing line resets its
        /// style. The dash style is stored as text, for example "Dash"; Enum.Parse throws
        /// ArgumentException if that text is not a DashStyle name or number.
        /// </summary>
        public virtual void Initialize(string uid)
        {
            this.Initializing = true;

            this.m_uniqueID = uid;
            this.Pen = new Pen(Color.White);

            DBLine bc = this.DatabaseInfo as DBLine;
            if (bc != null)
            {
                // 線色を設定（既定値）
                this.LineColor = bc.BorderColor;
                // 線の太さを設定（既定値）
                this.LineWidth = bc.BorderWidth;
                // 線種を設定（既定値）
                this.LineDashes = (DashStyle)Enum.Parse(typeof(DashStyle), bc.Dashes);
            }

            this.Initializing = false;
        }

        /// <summary>
        /// Returns DatabaseKey, which becomes object_type in notification keys.
        /// </summary>
        public virtual string GetObjectName()
        {
            return DatabaseKey;
        }
        public override string GetCursorName(GoView view)
        {
            return "SizeAll";
        }

        /// <summary>
        /// Returns false and leaves key untouched when the line is not in a DesignerDocument; every
        /// caller in this class then skips its notification.
        /// </summary>
        public virtual bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            DesignerDocument doc = this.Document as DesignerDocument;
            if (doc == null)
                return false;

            key = new Dictionary<string, object> 
            { 
                { "sheet_uniq_id", doc.SheetUniqueID },
                { "sheet_type", doc.SheetType },
                { "object_uniq_id", this.UniqueID }, 
                { "object_type", this.GetObjectName() } 
            };

            return true;
        }
        /// <summary>
        /// Returns a one-element list: color as DesignerColor text, width and dash style as
        /// strings, position and size as floats, plus the size limits. It always returns true and
        /// replaces whatever vals held.
        /// </summary>
        public virtual bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            Dictionary<string, object> val = new Dictionary<string, object>
            { 
                { "object_border_color", DesignerColor.SimpleString(this.LineColor)},
                { "object_border_width", this.LineWidth.ToString()},
                { "line_dashes", this.LineDashes.ToString()},
                { "x", this.Location.X},
                { "y", this.Location.Y},
                { "width", this.Size.Width},
                { "height", this.Size.Height},
                { "max_width", this.MaxWidth },
                { "max_height", this.MaxHeight },
                { "min_width", DNVAL.OBJECT_MIN_SIZE.Width },
                { "min_height", DNVAL.OBJECT_MIN_SIZE.Height }
            };

            vals = new List<Dictionary<string, object>>
            {
                val
            };

            return true;
        }

        /// <summary>
        /// Writes the current pen style into the same database entry that Initialize reads, with
        /// the dash style stored by name, for example "DashDot". Returns false when no DBLine entry
        /// is found.
        /// </summary>
        public virtual bool SetStyleForDatabase()
        {
            DBLine bc = this.DatabaseInfo as DBLine;
            if (bc == null)
                return false;

            // 線色
            bc.BorderColor = this.LineColor;
            // 線の太さ
            bc.BorderWidth = this.LineWidth;
            // 線種
            bc.Dashes = this.LineDashes.ToString();

            return true;
        }

        /// <summary>
        /// Collects children of node whose runtime type is type, derives from it or implements it,
        /// and recurses into each DesignerGroup child. node is cast to GoGroup, so a node that is
        /// not one throws InvalidCastException. A matching nested group is added ahead of its own
        /// matching children.
        /// </summary>
        public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type)
        {
            GoCollection a = new GoCollection();

            // Declared before it is assigned so the lambda can call itself for the base-type step.
            Func<Type, Type, bool> matchType = null;
            // Tests the exact type, then every interface of target, then recurses on the base
            // type; object's null base type ends the walk with false. Example: target Line and
            // want GoStroke fail the first test and match no interface, and the recursion on
            // GoStroke returns true.
            matchType = (target, want) =>
            {
                if (target == null) { return false; }
                if (want == null) { return false; }
                if (target != want)
                {
                    Type[] types = target.GetInterfaces();
                    if (types != null)
                    {
                        foreach (Type Interface in types)
                        {
                            if (Interface == want) { return true; }
                        }
                    }
                    return matchType(target.BaseType as Type, want);
                }
                return true;
            };

            foreach (GoObject obj in (GoGroup)node)
            {
                if (matchType(obj.GetType(), type))
                {
                    a.Add(obj);
                }

                DesignerGroup gr = obj as DesignerGroup;
                if (gr != null)
                {
                    GoCollection b = GetTypeMatchObjects(gr, type);
                    a.AddRange(b);
                }
            }
            return a;
        }

        #endregion

        #region Create, Edit

        /// <summary>
        /// Duplicating is allowed; pasting parameters onto a line is not.
        /// </summary>
        public virtual bool CanDuplicate()             { return true; }
        public virtual bool CanPasteParameters()       { return false; }

        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            if (newLoc.X < view.DocumentTopLeft.X) newLoc.X = view.DocumentTopLeft.X;
            if (newLoc.Y < view.DocumentTopLeft.Y) newLoc.Y = view.DocumentTopLeft.Y;
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + this.Size.Width)   newLoc.X = view.DocumentSize.Width  + view.DocumentTopLeft.X - this.Size.Width;
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + this.Size.Height) newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;

            base.DoMove(view, origLoc, newLoc);
        }

        /// <summary>
        /// Inside a DesignerGroup, each point is clamped into the group bounds shrunk by
        /// OBJECT_MARGIN on every side. Example: bounds at (100,100) of size 200x100 and margin 5
        /// give 105..295 by 105..195, so point (400,50) becomes (295,105).
        /// </summary>
        public override void SetPoint(int i, PointF p)
        {
            if (this.Parent is DesignerGroup)
            {
                DesignerGroup gr = this.Parent as DesignerGroup;

                RectangleF innerRectangle = new RectangleF(gr.Bounds.Location, gr.Bounds.Size);
                innerRectangle.Inflate(-DNVAL.OBJECT_MARGIN, -DNVAL.OBJECT_MARGIN);

                // RectangleF.Contains counts the right and bottom edges as outside, so a point
                // exactly on them gets here, but neither branch changes it.
                if (innerRectangle.Contains(p) == false)
                {
                    if (innerRectangle.Left > p.X)
                        p.X = innerRectangle.Left;

                    else if (innerRectangle.Right < p.X)
                        p.X = innerRectangle.Right;

                    if (innerRectangle.Top > p.Y)
                        p.Y = innerRectangle.Top;

                    else if (innerRectangle.Bottom < p.Y)
                        p.Y = innerRectangle.Bottom;
                }
            }

            base.SetPoint(i, p);
        }
        #endregion

        #region Notify Property

        /// <summary>
        /// Height and width are each optional, and Size is assigned only when the result differs.
        /// notify and view are not used, and unlike SetLocation the method returns true even when
        /// nothing changed.
        /// </summary>
        public virtual bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view)
        {
            if (vals == null)
                return false;
            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> val = vals[0];

            SizeF prevSize = this.Size;
            SizeF newSize = this.Size;

            if (val.ContainsKey("height"))
            {
                // Fractional text like "12.5" is accepted, since size is a float. A
                // value of 0 or a negative value is not rejected.
                float h = float.Parse(val["height"].ToString());
                newSize.Height = h;
            }

            if (val.ContainsKey("width"))
            {
                // float.Parse follows the current culture's decimal separator and throws
                // FormatException on text it cannot parse.
                float w = float.Parse(val["width"].ToString());

                newSize.Width = w;
            }

            if (!newSize.Equals(prevSize))
            {
                this.Size = newSize;
            }

            return true;
        }

        /// <summary>
        /// Applies the optional x and y, clamps them with the same rules as DoMove, and moves only
        /// on a real change. view must not be null because its document bounds are read.
        /// </summary>
        public virtual bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view)
        {
            if (vals == null)
                return false;
            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> val = vals[0];

            PointF prevLoc = this.Location;
            PointF newLoc = this.Location;

            if (val.ContainsKey("x"))
            {
                // Fractional values are accepted. A missing key keeps the current coordinate.
                float x = float.Parse(val["x"].ToString());
                newLoc.X = x;
            }

            if (val.ContainsKey("y"))
            {
                float y = float.Parse(val["y"].ToString());

                newLoc.Y = y;
            }

            // Clamping before the comparison means a request past the edge, for a line already at
            // that edge, compares equal and returns false.
            if (newLoc.X < view.DocumentTopLeft.X) newLoc.X = view.DocumentTopLeft.X;
            if (newLoc.Y < view.DocumentTopLeft.Y) newLoc.Y = view.DocumentTopLeft.Y;
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + this.Size.Width) newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - this.Size.Width;
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + this.Size.Height) newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;

            if (!newLoc.Equals(prevLoc))
            {
                this.DoMove(view, this.Location, newLoc);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lines have no font, text color, background, foreground or brush style, so these setters
        /// always return false.
        /// </summary>
        public virtual bool SetFont(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
        /// <summary>
        /// Only when the parsed color differs does this update the pen and record a LINE_COLOR
        /// change for ChangeValue to replay. With notify set, it also sends the new color text to
        /// the connector. It returns true whenever the key is present, changed or not.
        /// </summary>
        public virtual bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null)
                return false;
            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> val = vals[0];
            if (!val.ContainsKey("object_border_color"))
                return false;

            // 線の色を設定
            Color prevValue = this.LineColor;
            Color newValue = DesignerColor.SimpleStringParse(this.LineColor, val["object_border_color"].ToString());
            if (prevValue != newValue)
            {
                this.LineColor = newValue;
                // Old and new colors go into the change record as objects; ChangeValue casts them
                // back to Color.
                this.Changed((int)SubHint.LINE_COLOR, 0, prevValue, RectangleF.Empty, 0, newValue, RectangleF.Empty);

                if (notify)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        { "object_border_color", DesignerColor.SimpleString(newValue) }
                    };
                    List<Dictionary<string, object>> vals2 = new List<Dictionary<string, object>>();
                    vals2.Add(data);

                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_border_color", key, vals2);
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Same flow as SetBorderColor for the width, with an exact float comparison. Example:
        /// current width 1 and text "2" change the pen and send "2"; text "1" returns true with no
        /// change and no notification.
        /// </summary>
        public virtual bool SetBorderWidth(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null)
                return false;
            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> val = vals[0];
            if (!val.ContainsKey("object_border_width"))
                return false;

            // 線の幅を設定
            float prevValue = this.LineWidth;
            float newValue = float.Parse(val["object_border_width"].ToString());
            if (prevValue != newValue)
            {
                this.LineWidth = newValue;
                this.Changed((int)SubHint.LINE_WIDTH, 0, prevValue, RectangleF.Empty, 0, this.LineWidth, RectangleF.Empty);

                if (notify)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        { "object_border_width", newValue.ToString() }
                    };
                    List<Dictionary<string, object>> vals2 = new List<Dictionary<string, object>>();
                    vals2.Add(data);

                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_border_width", key, vals2);
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Same flow for the dash style: the text is a DashStyle name such as "Dot", and Enum.Parse
        /// throws ArgumentException for an unknown one.
        /// </summary>
        public virtual bool SetLineDashe(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null)
                return false;
            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> val = vals[0];
            if (!val.ContainsKey("line_dashes"))
                return false;

            // 線種を設定
            DashStyle prevValue = this.LineDashes;
            DashStyle newValue = (DashStyle)Enum.Parse(typeof(DashStyle), val["line_dashes"].ToString());
            if (prevValue != newValue)
            {
                this.LineDashes = newValue;

                this.Changed((int)SubHint.LINE_DASHES, 0, prevValue, RectangleF.Empty, 0, this.LineDashes, RectangleF.Empty);

                if (notify)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        { "line_dashes", newValue.ToString() }
                    };
                    List<Dictionary<string, object>> vals2 = new List<Dictionary<string, object>>();
                    vals2.Add(data);

                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_line_dashes", key, vals2);
                    }
                }
            }

            return true;
        }
        
        public virtual bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify)
        {
            return false;
        }
        #endregion

        #region Undo Or Redo

        /// <summary>
        /// Undo applies OldValue and redo applies NewValue to the pen, and a notification goes out
        /// only when the helper set a command. Hints other than the three line hints go to GoStroke
        /// and send nothing, since cmd stays empty.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string cmd = string.Empty;
            Dictionary<string, object> val = new Dictionary<string, object>();

            // These handlers only build cmd and val. The value is written back to the pen here.
            // Each handler adds at most one entry, so val cannot get a duplicate key.
            if (e.SubHint == (int)SubHint.LINE_COLOR)
            {
                this.ChangedValueForLineColor(ref cmd, ref val, e, undo);
                this.LineColor = (Color)(undo ? e.OldValue : e.NewValue);
            }
            else if (e.SubHint == (int)SubHint.LINE_WIDTH)
            {
                this.ChangedValueForLineWidth(ref cmd, ref val, e, undo);
                this.LineWidth = (float)(undo ? e.OldValue : e.NewValue);
            }
            else if (e.SubHint == (int)SubHint.LINE_DASHES)
            {
                this.ChangedValueForLineDashes(ref cmd, ref val, e, undo);
                this.LineDashes = (DashStyle)(undo ? e.OldValue : e.NewValue);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            // 通知関数を実行
            if (cmd != string.Empty && 0 < val.Count)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (this.GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify(cmd, key, new List<Dictionary<string, object>> { val });
                }
            }
        }

        /// <summary>
        /// Takes the applied value (OldValue on undo, NewValue on redo) and the replaced one. It
        /// sets the command only when their DesignerColor text forms differ, so two colors with the
        /// same text send nothing. The return value is always true, and ChangeValue ignores it.
        /// </summary>
        private bool ChangedValueForLineColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            Color colValue  = Color.Empty;
            Color colValue2 = Color.Empty;

            if (undo)
            {
                colValue = (Color)e.OldValue;
                colValue2 = (Color)e.NewValue;
            }
            else
            {
                colValue = (Color)e.NewValue;
                colValue2 = (Color)e.OldValue;
            }

            if (DesignerColor.SimpleString(colValue) != DesignerColor.SimpleString(colValue2))
            {
                cmd = "designer_notify_set_object_border_color";
                val.Add("object_border_color", DesignerColor.SimpleString(colValue));
            }

            return true;
        }
        /// <summary>
        /// Same selection for the width; an exact float comparison decides whether the width text
        /// is sent.
        /// </summary>
        private bool ChangedValueForLineWidth(ref string cmd, ref Dictionary<string, object>val, GoChangedEventArgs e, bool undo)
        {
            float fValue = 0;
            float fValue2 = 0;

            if (undo)
            {
                fValue = (float)e.OldValue;
                fValue2 = (float)e.NewValue;
            }
            else
            {
                fValue = (float)e.NewValue;
                fValue2 = (float)e.OldValue;
            }

            if (fValue != fValue2)
            {
                cmd = "designer_notify_set_object_border_width";
                val.Add("object_border_width", fValue.ToString());
            }

            return true;
        }

        /// <summary>
        /// Same for the dash style, sent by enum name; the Solid starting values are always
        /// overwritten.
        /// </summary>
        private bool ChangedValueForLineDashes(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            DashStyle dsValue = DashStyle.Solid;
            DashStyle dsValue2 = DashStyle.Solid;

            if (undo)
            {
                dsValue = (DashStyle)e.OldValue;
                dsValue2 = (DashStyle)e.NewValue;
            }
            else
            {
                dsValue = (DashStyle)e.NewValue;
                dsValue2 = (DashStyle)e.OldValue;
            }

            if (dsValue != dsValue2)
            {
                cmd = "designer_notify_set_line_dashes";
                val.Add("line_dashes", dsValue.ToString());
            }

            return true;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// On a bounds change, if this line is the primary selection of its sheet's view, sends
        /// location and size separately before passing the change to GoStroke. A line that moves as
        /// a non-primary part of a selection sends nothing.
        /// </summary>
        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            if (subhint == GoObject.ChangedBounds)
            {
                DesignerDocument doc = this.Document as DesignerDocument;
                if (doc != null)
                {
                    // The view is found by the sheet identifier through the document's view
                    // manager; if it is not a DesignerDrawView, nothing is sent.
                    DesignerDrawView view = doc.ViewManager.GetSheetObjectForViewMananger(doc.SheetUniqueID) as DesignerDrawView;
                    if (view != null)
                    {
                        if (view.Selection.Primary == this)
                        {
                            if (!oldRect.Location.Equals(newRect.Location))
                            {
                                Dictionary<string, object> data = new Dictionary<string, object>();
                                // These x and y values are floats, and SetLocation parses
                                // incoming values as floats.
                                data.Add("x", newRect.Location.X);
                                data.Add("y", newRect.Location.Y);

                                List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                                vals.Add(data);

                                Dictionary<string, object> key = new Dictionary<string, object>();
                                if (this.GetNotifyKey(ref key))
                                {
                                    ConnectorInterface.notify("designer_notify_set_object_location", key, vals);
                                }
                            }

                            // A plain move keeps the size, so only the location is sent; a change
                            // that also resizes sends both notifications.
                            if (!oldRect.Size.Equals(newRect.Size))
                            {
                                Dictionary<string, object> data = new Dictionary<string, object>();
                                data.Add("width", newRect.Size.Width);
                                data.Add("height", newRect.Size.Height);

                                List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                                vals.Add(data);

                                Dictionary<string, object> key = new Dictionary<string, object>();
                                if (this.GetNotifyKey(ref key))
                                {
                                    ConnectorInterface.notify("designer_notify_set_object_size", key, vals);
                                }
                            }
                        }
                    }
                }
            }

            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }

        /// <summary>
        /// Builds a new menu on each call and returns null outside a DesignerDrawView; each item
        /// calls a handler on that view, and Tag holds this line. Paste and Create Device Group
        /// follow the view's CanPaste and CanCreateGroup, and the other items are always enabled.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerDrawView designerView = view as DesignerDrawView;
            if (designerView == null)
                return null;

            DesignerContextMenu menu = new DesignerContextMenu(view);

            menu.Tag = this;
            menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            Image cut = SvgReaderInstance.instance().FromSVGIcon("cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            ToolStripMenuItem cutItem = new ToolStripMenuItem("Cut", cut, new EventHandler(designerView.OnClickCut));
            cutItem.Enabled = true;
            cutItem.ShortcutKeyDisplayString = "Ctrl+X";
            menu.Items.Add(cutItem);

            Image copy = SvgReaderInstance.instance().FromSVGIcon("copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            ToolStripMenuItem copyItem = new ToolStripMenuItem("Copy", copy, new EventHandler(designerView.OnClickCopy));
            copyItem.Enabled = true;
            copyItem.ShortcutKeyDisplayString = "Ctrl+C";
            menu.Items.Add(copyItem);

            Image paste = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            ToolStripMenuItem pasteItem = new ToolStripMenuItem("Paste", paste, new EventHandler(designerView.OnClickPaste));
            pasteItem.Enabled = designerView.CanPaste();
            pasteItem.ShortcutKeyDisplayString = "Ctrl+V";
            menu.Items.Add(pasteItem);

            menu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem duplicateItem = new ToolStripMenuItem("Duplicate", null, new EventHandler(designerView.OnClickDuplicate));
            duplicateItem.Enabled = true;
            duplicateItem.ShortcutKeyDisplayString = "Ctrl+D";
            menu.Items.Add(duplicateItem);

            ToolStripMenuItem deleteItem = new ToolStripMenuItem("Delete", null, new EventHandler(designerView.OnClickDelete));
            deleteItem.Enabled = true;
            menu.Items.Add(deleteItem);

            menu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem createGroupItem = new ToolStripMenuItem("Create Device Group", null, new EventHandler(designerView.OnClickCreateGroup));
            createGroupItem.Enabled = designerView.CanCreateGroup();
            menu.Items.Add(createGroupItem);

            menu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem bringToFrontItem = new ToolStripMenuItem("Bring to Front", null, new EventHandler(designerView.OnClickBringToFront));
            bringToFrontItem.Enabled = true;
            menu.Items.Add(bringToFrontItem);

            ToolStripMenuItem sendToBackItem = new ToolStripMenuItem("Send to Back", null, new EventHandler(designerView.OnClickSendToBack));
            sendToBackItem.Enabled = true;
            menu.Items.Add(sendToBackItem);

            return menu;
        }

        #endregion

        #region Constant Variable

        /// <summary>
        /// Used as both the database lookup key and the object_type sent in notifications.
        /// </summary>
        public static readonly string DatabaseKey = "Line";

        /// <summary>
        /// Counted on from SubHintStart: LINE_COLOR is 10001, LINE_WIDTH 10002 and LINE_DASHES
        /// 10003. The Set methods record them and ChangeValue dispatches on them.
        /// </summary>
        enum SubHint
        {
            SubHintStart = 10000,
            LINE_COLOR,
            LINE_WIDTH,
            LINE_DASHES
        }

        #endregion
    }
}
