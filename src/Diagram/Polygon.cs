/*
 * Wraps a GoDiagram polygon as a designer object. Its colors, brush style and polygon style start
 * from a shared database record, and dictionary-based setters can change them. Each setter reads
 * only the first dictionary in its list and applies the value. It records the old and new values
 * through Changed under a private SubHint, so the undo system can replay them via ChangeValue.
 * When asked, it also sends a notification whose key comes from GetNotifyKey. ChangeValue sends
 * the same notifications on undo and redo, the Changed override reports location and size changes
 * while this polygon is the primary selection, DoMove and SetLocation keep the polygon inside the
 * view's document area, and SetPoint keeps vertices inside a parent DesignerGroup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Database;
using Designer.UI;
using Designer.Common;
using Designer.Connector;
using Designer.Properties;

namespace Designer.Diagram
{
    /// <summary>
    /// Serializable polygon shape. GoPolygon supplies drawing and editing, and the IDesignerObject
    /// members supply the designer's identity, property list and notification hooks.
    /// </summary>
    [Serializable]
    class Polygon : GoPolygon, IDesignerObject
    {
        /// <summary>
        /// Key used to look up this shape's defaults in the designer database. It is also the name
        /// GetObjectName returns and the object_type value sent in every notification key.
        /// </summary>
        public static readonly string DatabaseKey = "Polygon";

        /// <summary>
        /// Set only by Initialize; the constructor fills it with a fresh GUID string.
        /// </summary>
        private string m_uniqueID; // object unique id.
        public virtual string UniqueID { get { return this.m_uniqueID; } }
        public virtual bool IsSelfContained { get { return true; } }
        public virtual bool IsTopObject { get { return true; } }
        public virtual string ObjectDispMode { get { return ""; } }
        /// <summary>
        /// Resolved on every access rather than cached, so Initialize and SetStyleForDatabase both
        /// work on whatever record the database instance returns for DatabaseKey at that moment.
        /// </summary>
        public virtual DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); } }

        /// <summary>
        /// These four properties map the designer's color and style names onto GoShape's brush and
        /// pen properties; the setters, ChangeValue and GetProperties all go through them.
        /// </summary>
        public virtual System.Drawing.Color BackgroundColor { get { return this.BrushColor; } set { this.BrushColor = value; } }
        public virtual System.Drawing.Color ForegroundColor { get { return this.BrushForeColor; } set { this.BrushForeColor = value; } }
        public virtual System.Drawing.Color BorderColor { get { return this.PenColor; } set { this.PenColor = value; } }
        public virtual GoPolygonStyle PolygonStyle { get { return this.Style; } set { this.Style = value; } }

        /// <summary>
        /// Fixed upper bounds that GetProperties reports as max_width and max_height, next to the
        /// minimum size taken from DNVAL.
        /// </summary>
        public virtual int MaxWidth { get { return 1000; } }
        public virtual int MaxHeight { get { return 1000; } }
        public virtual string DirectoryPath { get { return ObjectDirectoryPathCreater.GetObjectDirectoryPath(this); } }

        /// <summary>
        /// Change hints that the setters pass to Changed and that ChangeValue reads back to know
        /// which property to restore. SubHintStart only marks the start of the range; no setter
        /// records it.
        /// </summary>
        private enum SubHint
        {
            SubHintStart = 10000,
            BACKGROUND_COLOR = 10001,
            FOREGROUND_COLOR = 10002,
            BORDER_COLOR = 10003,
            BRUSH_STYLE = 10004,
            POLYGON_STYLE = 10005,
        }

        /// <summary>
        /// Each new polygon gets its own GUID as UniqueID before its style is loaded from the
        /// database.
        /// </summary>
        public Polygon()
        {
            Initialize(GuidCreator.NewGuid());
        }

        /// <summary>
        /// Assigns the id and copies the database defaults into brush, pen and style. When
        /// DatabaseInfo is not a DBPolygon, only the id changes and the GoPolygon defaults stay.
        /// </summary>
        public virtual void Initialize(string uid)
        {
            Initializing = true;
            this.m_uniqueID = uid;

            DBPolygon dbInfo = DatabaseInfo as DBPolygon;
            if (dbInfo != null)
            {
                this.BrushColor = dbInfo.BackColor;
                this.ForegroundColor = dbInfo.ForeColor;
                this.BorderColor = dbInfo.BorderColor;
                // Enum.Parse throws for a null string or a name that is not a member, so the
                // stored BrushStyle and PolygonStyle texts must be valid enum names, such as the
                // ToString output that SetStyleForDatabase writes.
                this.BrushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), dbInfo.BrushStyle);
                this.PolygonStyle = (GoPolygonStyle)Enum.Parse(typeof(GoPolygonStyle), dbInfo.PolygonStyle);
            }

            Initializing = false;
        }

        public virtual string GetObjectName()
        {
            return DatabaseKey;
        }

        /// <summary>
        /// The same cursor name is returned for every view and every state of the polygon.
        /// </summary>
        public override string GetCursorName(GoView view)
        {
            return "SizeAll";
        }

        /// <summary>
        /// Builds the routing key shared by every notification this class sends. Outside a
        /// DesignerDocument it returns false and leaves the caller's dictionary as it was, and
        /// every caller then skips sending.
        /// </summary>
        public virtual bool GetNotifyKey(ref Dictionary<string, Object> key)
        {
            DesignerDocument document = Document as DesignerDocument;
            if (document == null)
            {
                return false;
            }

            // The reference is replaced with a new dictionary rather than filled in, so any
            // entries the caller put in it are dropped.
            key = new Dictionary<string, Object> {
                { "sheet_uniq_id", document.SheetUniqueID },
                { "sheet_type", document.SheetType },
                { "object_uniq_id", this.UniqueID },
                { "object_type", GetObjectName() },
            };
            return true;
        }

        /// <summary>
        /// Reports current style, bounds and size limits as a single dictionary. Its style and
        /// geometry keys are the same names that SetLocation, SetSize and the style setters read.
        /// </summary>
        public virtual bool GetProperties(ref List<Dictionary<string, Object>> vals)
        {
            Dictionary<string, Object> val = new Dictionary<string, Object>
            {
                { "background_color", DesignerColor.SimpleString(this.BackgroundColor) },
                { "object_foreground_color", DesignerColor.SimpleString(this.ForegroundColor) },
                { "object_border_color", DesignerColor.SimpleString(this.BorderColor) },
                { "object_brush_style", this.BrushStyle.ToString() },
                { "polygon_style", this.PolygonStyle.ToString() },
                { "x", this.Location.X },
                { "y", this.Location.Y },
                { "width", this.Size.Width },
                { "height", this.Size.Height },
                { "max_width", MaxWidth },
                { "max_height", MaxHeight },
                { "min_width", DNVAL.OBJECT_MIN_SIZE.Width },
                { "min_height", DNVAL.OBJECT_MIN_SIZE.Height },
            };

            // Any list passed in is replaced, not appended to, and the method has no path that
            // returns false.
            vals = new List<Dictionary<string, Object>>();
            vals.Add(val);

            return true;
        }

        /// <summary>
        /// Copies the polygon's current colors and styles into the record that DatabaseInfo
        /// returns, the same record Initialize reads its defaults from. Returns false only when
        /// that record is not a DBPolygon.
        /// </summary>
        public virtual bool SetStyleForDatabase()
        {
            DBPolygon dbInfo = DatabaseInfo as DBPolygon;
            if (dbInfo == null)
            {
                return false;
            }

            dbInfo.BackColor = this.BrushColor;
            dbInfo.ForeColor = this.BrushForeColor;
            dbInfo.BorderColor = this.PenColor;
            dbInfo.BrushStyle = this.BrushStyle.ToString();
            dbInfo.PolygonStyle = this.PolygonStyle.ToString();

            return true;
        }

        /// <summary>
        /// Collects every object under node whose type equals the requested type, derives from it
        /// or implements it. It descends into nested DesignerGroup objects, and a group that
        /// matches is added before its own matching children.
        /// </summary>
        public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type)
        {
            GoCollection coll = new GoCollection();
            // The lambda is declared as null first so that its body can refer to itself when
            // recursing on the base type.
            Func<Type, Type, bool> matchType = null;
            matchType = (target, want) =>
            {
                if (target == null) { return false; }
                if (want == null) { return false; }

                // Example: for target Polygon and want GoPolygon, the types differ and no
                // interface matches, so the lambda recurses to base type GoPolygon and returns
                // true. With want IDesignerObject, the interface loop returns true at once.
                if (target != want) {
                    // Target Cond1: type is implementing interface or not.
                    Type[] infs = target.GetInterfaces();
                    if (infs != null) {
                        foreach (Type inf in infs) {
                            if (inf == want) {
                                return true;
                            }
                        }
                    }

                    // Walks up the inheritance chain. Past the root the base type is null and the
                    // first check returns false, which ends the recursion.
                    return matchType(target.BaseType, want);
                }
                return true;
            };

            // Enumerating the node visits its direct children; deeper levels are reached only
            // through the DesignerGroup recursion below.
            foreach (GoObject obj in node)
            {
                if (matchType(obj.GetType(), type))
                {
                    coll.Add(obj);
                }

                // A group is tested itself first, then searched recursively, so the result holds
                // matches from every nesting depth in that order.
                if (obj is DesignerGroup)
                {
                    DesignerGroup group = obj as DesignerGroup;
                    GoCollection collRec = this.GetTypeMatchObjects(group, type);
                    coll.AddRange(collRec);
                }
            }
            return coll;
        }

        /// <summary>
        /// Polygons can be duplicated, but CanPasteParameters reports that they do not take pasted
        /// parameters.
        /// </summary>
        public virtual bool CanDuplicate()
        {
            return true;
        }

        public virtual bool CanPasteParameters()
        {
            return false;
        }

        /// <summary>
        /// Clamps a drag target so the polygon stays inside the document rectangle, which runs from
        /// DocumentTopLeft to DocumentTopLeft plus DocumentSize. Example: top-left (0,0), size 800
        /// by 600, polygon width 100 and requested X 750; 750 plus 100 exceeds 800, so X becomes
        /// 700.
        /// </summary>
        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            if (newLoc.X < view.DocumentTopLeft.X)
            {
                newLoc.X = view.DocumentTopLeft.X;
            }
            if (newLoc.Y < view.DocumentTopLeft.Y)
            {
                newLoc.Y = view.DocumentTopLeft.Y;
            }

            // The far-edge checks run after the near-edge ones, so when the polygon is larger than
            // the document they decide the final position.
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + this.Size.Width)
            {
                newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - this.Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + this.Size.Height)
            {
                newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;
            }

            base.DoMove(view, origLoc, newLoc);
        }

        /// <summary>
        /// When the polygon sits inside a DesignerGroup, a moved vertex is pulled back inside the
        /// group's bounds shrunk by OBJECT_MARGIN on every side. Outside a group, points pass
        /// through unchanged.
        /// </summary>
        public override void SetPoint(int i, PointF p)
        {
            if (this.Parent is DesignerGroup)
            {
                DesignerGroup parent = this.Parent as DesignerGroup;
                RectangleF parent_rect = new RectangleF(parent.Bounds.Location, parent.Bounds.Size);
                // Inflate with a negative amount shrinks the rectangle on all four sides. With
                // margin m, bounds (100,100,200,150) become (100+m, 100+m, 200-2m, 150-2m).
                parent_rect.Inflate(-DNVAL.OBJECT_MARGIN, -DNVAL.OBJECT_MARGIN);
                if (!parent_rect.Contains(p))
                {
                    // Each axis is clamped separately, so a point beyond a corner lands on that
                    // corner. Example: with inner left 105 and right 295, a point at X 300 becomes
                    // 295 while Y is checked on its own.
                    if (parent_rect.Left > p.X)
                        p.X = parent_rect.Left;
                    else if (parent_rect.Right < p.X)
                        p.X = parent_rect.Right;

                    if (parent_rect.Top > p.Y)
                        p.Y = parent_rect.Top;
                    else if (parent_rect.Bottom < p.Y)
                        p.Y = parent_rect.Bottom;
                }
            }

            base.SetPoint(i, p);
        }

        /// <summary>
        /// Reads width and height from the first dictionary and keeps the current value for any
        /// missing key. float.Parse throws on text that is not a number in the current culture.
        /// Returns true whenever the list has an entry, changed or not.
        /// </summary>
        public virtual bool SetSize(List<Dictionary<string, Object>> vals, bool notify, GoView view)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            SizeF origsz = this.Size;
            SizeF newsz = this.Size;

            if (val.ContainsKey("height"))
            {
                newsz.Height = float.Parse(val["height"].ToString());
            }

            if (val.ContainsKey("width"))
            {
                newsz.Width = float.Parse(val["width"].ToString());
            }

            // Size is assigned only when it differs, so an identical request leaves the bounds
            // untouched.
            if (newsz.Equals(origsz) == false)
            {
                this.Size = newsz;
            }

            return true;
        }

        /// <summary>
        /// Takes x and y from the first dictionary, keeping the current value for a missing key,
        /// and clamps them to the document area the same way DoMove does. view must not be null,
        /// since its document bounds are read. Returns false when the clamped location equals the
        /// current one, including a request that clamping brings back to where the polygon already
        /// is.
        /// </summary>
        public virtual bool SetLocation(List<Dictionary<string, Object>> vals, bool notify, GoView view)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            PointF origloc = this.Location;
            PointF newloc = this.Location;

            if (val.ContainsKey("x"))
            {
                newloc.X = float.Parse(val["x"].ToString());
            }

            if (val.ContainsKey("y"))
            {
                newloc.Y = float.Parse(val["y"].ToString());
            }

            if (newloc.X < view.DocumentTopLeft.X)
            {
                newloc.X = view.DocumentTopLeft.X;
            }
            if (newloc.Y < view.DocumentTopLeft.Y)
            {
                newloc.Y = view.DocumentTopLeft.Y;
            }

            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newloc.X + this.Size.Width)
            {
                newloc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - this.Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newloc.Y + this.Size.Height)
            {
                newloc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;
            }

            if (newloc.Equals(origloc) == false)
            {
                // Moving through DoMove follows the same path as a dragged move; the second clamp
                // inside DoMove leaves an already clamped point unchanged.
                DoMove(view, this.Location, newloc);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Font and font color are not handled by this shape; both setters return false without
        /// looking at their arguments.
        /// </summary>
        public virtual bool SetFont(List<Dictionary<string, Object>> vals, bool notify)
        {
            return false;
        }

        public virtual bool SetFontColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            return false;
        }

        /// <summary>
        /// Returns false for a null or empty list or a missing key, and true otherwise, even when
        /// the color is unchanged. Only a real change records an undo entry and, with notify set,
        /// sends the notification.
        /// </summary>
        public virtual bool SetBackgroundColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            if (val.ContainsKey("background_color") == false) { return false; } // maybe ,no parameter.

            Color oldvalue = this.BackgroundColor;
            // SimpleStringParse receives the current color together with the text; its result is
            // compared with the old color to decide whether anything changed.
            Color newvalue = DesignerColor.SimpleStringParse(this.BackgroundColor, val["background_color"].ToString());
            if (oldvalue != newvalue)
            {
                this.BackgroundColor = newvalue;
                // Passes old and new colors with the BACKGROUND_COLOR hint so that ChangeValue can
                // restore either one on undo or redo.
                this.Changed((int)SubHint.BACKGROUND_COLOR, 0, (object)oldvalue, RectangleF.Empty, 0, (object)newvalue, RectangleF.Empty);

                // notify
                List<Dictionary<string, Object>> notify_val = new List<Dictionary<string, Object>>();
                Dictionary<string, Object> data = new Dictionary<string, Object>();
                data.Add("background_color", DesignerColor.SimpleString(newvalue));

                // With notify false, the change is still applied and recorded and only the message
                // is skipped. Sending also requires GetNotifyKey to succeed.
                if (notify)
                {
                    notify_val.Add(data);
                    var key = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_background_color", key, notify_val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same flow as SetBackgroundColor, using the object_foreground_color key and the
        /// FOREGROUND_COLOR hint.
        /// </summary>
        public virtual bool SetForegroundColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            if (val.ContainsKey("object_foreground_color") == false) { return false; } // maybe ,no parameter.

            Color oldvalue = this.ForegroundColor;
            Color newvalue = DesignerColor.SimpleStringParse(this.ForegroundColor, val["object_foreground_color"].ToString());
            if (oldvalue != newvalue)
            {
                this.ForegroundColor = newvalue;
                this.Changed((int)SubHint.FOREGROUND_COLOR, 0, (object)oldvalue, RectangleF.Empty, 0, (object)newvalue, RectangleF.Empty);

                // notify
                List<Dictionary<string, Object>> notify_val = new List<Dictionary<string, Object>>();
                Dictionary<string, Object> data = new Dictionary<string, Object>();
                data.Add("object_foreground_color", DesignerColor.SimpleString(newvalue));

                if (notify)
                {
                    notify_val.Add(data);
                    var key = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_foreground_color", key, notify_val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same flow as SetBackgroundColor, applied to the pen color with the object_border_color
        /// key and the BORDER_COLOR hint.
        /// </summary>
        public virtual bool SetBorderColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            if (val.ContainsKey("object_border_color") == false) { return false; } // maybe ,no parameter.

            Color oldvalue = this.BorderColor;
            Color newvalue = DesignerColor.SimpleStringParse(this.BorderColor, val["object_border_color"].ToString());
            if (oldvalue != newvalue)
            {
                this.BorderColor = newvalue;
                this.Changed((int)SubHint.BORDER_COLOR, 0, (object)oldvalue, RectangleF.Empty, 0, (object)newvalue, RectangleF.Empty);

                // notify
                List<Dictionary<string, Object>> notify_val = new List<Dictionary<string, Object>>();
                Dictionary<string, Object> data = new Dictionary<string, Object>();
                data.Add("object_border_color", DesignerColor.SimpleString(newvalue));

                if (notify)
                {
                    notify_val.Add(data);
                    var key = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_border_color", key, notify_val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Works like the color setters, but the text must name a GoBrushStyle member. Text that
        /// does not parse returns false before anything is changed.
        /// </summary>
        public virtual bool SetBrushStyle(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            if (val.ContainsKey("object_brush_style") == false) { return false; }

            GoBrushStyle oldvalue = this.BrushStyle;
            GoBrushStyle newvalue = GoBrushStyle.None;
            // Enum.TryParse in this overload is case-sensitive, and it also accepts a numeric
            // string, converting it to that underlying value.
            if (Enum.TryParse(val["object_brush_style"].ToString(), out newvalue) == false)
            {
                return false;
            }

            if (newvalue.Equals(oldvalue) == false)
            {
                this.BrushStyle = newvalue;
                this.Changed((int)SubHint.BRUSH_STYLE, 0, (object)oldvalue, RectangleF.Empty, 0, (object)newvalue, RectangleF.Empty);

                // notify
                List<Dictionary<string, Object>> notify_val = new List<Dictionary<string, Object>>();
                Dictionary<string, Object> data = new Dictionary<string, Object>();
                data.Add("object_brush_style", newvalue.ToString());

                if (notify)
                {
                    notify_val.Add(data);
                    var key = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_brush_style", key, notify_val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same flow as SetBrushStyle, for GoPolygonStyle under the polygon_style key. Its
        /// notification command is designer_notify_set_polygon_style, without the object segment
        /// the other setters use.
        /// </summary>
        public virtual bool SetPolygonStyle(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null) { return false; }
            if (0 >= vals.Count) { return false; }

            Dictionary<string, Object> val = vals[0];
            if (val.ContainsKey("polygon_style") == false) { return false; }

            GoPolygonStyle oldvalue = this.PolygonStyle;
            GoPolygonStyle newvalue = GoPolygonStyle.Line;
            if (Enum.TryParse(val["polygon_style"].ToString(), out newvalue) == false)
            {
                return false;
            }

            if (newvalue.Equals(oldvalue) == false)
            {
                this.PolygonStyle = newvalue;
                this.Changed((int)SubHint.POLYGON_STYLE, 0, (object)oldvalue, RectangleF.Empty, 0, (object)newvalue, RectangleF.Empty);

                // notify
                List<Dictionary<string, Object>> notify_val = new List<Dictionary<string, Object>>();
                Dictionary<string, Object> data = new Dictionary<string, Object>();
                data.Add("polygon_style", newvalue.ToString());

                if (notify)
                {
                    notify_val.Add(data);
                    var key = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_polygon_style", key, notify_val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Called by the undo system with an event recorded through Changed. For the five private
        /// hints, it writes back the old value on undo or the new value on redo, then lets a helper
        /// decide whether a notification is needed. Every other hint goes to the base class, leaves
        /// cmd empty and sends nothing from here.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string cmd = string.Empty;
            Dictionary<string, Object> val = new Dictionary<string, object>();

            // default cells
            if (e.SubHint == (int)SubHint.BACKGROUND_COLOR)
            {
                // Example: if SetBackgroundColor recorded old Red and new Blue, undo sets Red and
                // redo sets Blue again.
                this.BackgroundColor = (System.Drawing.Color)(undo ? e.OldValue : e.NewValue);
                ChangedValueForBackGroundColor(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)SubHint.FOREGROUND_COLOR)
            {
                this.ForegroundColor = (System.Drawing.Color)(undo ? e.OldValue : e.NewValue);
                ChangedValueForForeGroundColor(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)SubHint.BORDER_COLOR)
            {
                this.BorderColor = (System.Drawing.Color)(undo ? e.OldValue : e.NewValue);
                ChangedValueForBorderColor(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)SubHint.BRUSH_STYLE)
            {
                this.BrushStyle = (GoBrushStyle)(undo ? e.OldValue : e.NewValue);
                ChangedValueForBrushStyle(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)SubHint.POLYGON_STYLE)
            {
                this.PolygonStyle = (GoPolygonStyle)(undo ? e.OldValue : e.NewValue);
                ChangedValueForPolygonStyle(ref cmd, ref val, e, undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            // transform.
            if (cmd != string.Empty && 0 < val.Count)
            {
                // The message is sent only when a helper set a command and added a value, and only
                // inside a DesignerDocument. There is no notify flag here, so undo and redo always
                // report.
                Dictionary<string, Object> key = new Dictionary<string, Object>();
                if (GetNotifyKey(ref key)) {
                    ConnectorInterface.notify(cmd, key, new List<Dictionary<string, Object>> { val });
                }
            }
        }

        /// <summary>
        /// Fills cmd and val for ChangeValue. cell1 is the color now being applied (old on undo,
        /// new on redo), and cell2 is the one being left. Colors are compared by their SimpleString
        /// text, so two colors with identical text add nothing. It returns true on every path, and
        /// ChangeValue ignores the result.
        /// </summary>
        private bool ChangedValueForBackGroundColor(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            // undo operation makes reverse-level.
            System.Drawing.Color cell1;
            System.Drawing.Color cell2;
            if (undo)
            {
                cell1 = (System.Drawing.Color)e.OldValue;
                cell2 = (System.Drawing.Color)e.NewValue;
            }
            else
            {
                cell1 = (System.Drawing.Color)e.NewValue;
                cell2 = (System.Drawing.Color)e.OldValue;
            }

            // check
            if (DesignerColor.SimpleString(cell1) != DesignerColor.SimpleString(cell2))
            {
                // The command and key match those sent by SetBackgroundColor, so a listener
                // receives undo and redo as ordinary color changes.
                cmd = "designer_notify_set_object_background_color";
                val.Add("background_color", DesignerColor.SimpleString(cell1));
            }

            return true;
        }

        /// <summary>
        /// Same as the background helper, for the foreground color with the object_foreground_color
        /// key and command.
        /// </summary>
        private bool ChangedValueForForeGroundColor(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            // undo operation makes reverse-level.
            System.Drawing.Color cell1;
            System.Drawing.Color cell2;
            if (undo)
            {
                cell1 = (System.Drawing.Color)e.OldValue;
                cell2 = (System.Drawing.Color)e.NewValue;
            }
            else
            {
                cell1 = (System.Drawing.Color)e.NewValue;
                cell2 = (System.Drawing.Color)e.OldValue;
            }

            // check
            if (DesignerColor.SimpleString(cell1) != DesignerColor.SimpleString(cell2))
            {
                cmd = "designer_notify_set_object_foreground_color";
                val.Add("object_foreground_color", DesignerColor.SimpleString(cell1));
            }

            return true;
        }

        /// <summary>
        /// Same as the background helper, for the border color with the object_border_color key and
        /// command.
        /// </summary>
        private bool ChangedValueForBorderColor(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            // undo operation makes reverse-level.
            System.Drawing.Color cell1;
            System.Drawing.Color cell2;
            if (undo)
            {
                cell1 = (System.Drawing.Color)e.OldValue;
                cell2 = (System.Drawing.Color)e.NewValue;
            }
            else
            {
                cell1 = (System.Drawing.Color)e.NewValue;
                cell2 = (System.Drawing.Color)e.OldValue;
            }

            // check
            if (DesignerColor.SimpleString(cell1) != DesignerColor.SimpleString(cell2))
            {
                cmd = "designer_notify_set_object_border_color";
                val.Add("object_border_color", DesignerColor.SimpleString(cell1));
            }

            return true;
        }

        /// <summary>
        /// Brush styles are compared directly as enum values rather than as text; one of the two
        /// branches always overwrites the Solid initial values.
        /// </summary>
        private bool ChangedValueForBrushStyle(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            // undo operation makes reverse-level.
            GoBrushStyle cell1 = GoBrushStyle.Solid;
            GoBrushStyle cell2 = GoBrushStyle.Solid;
            if (undo)
            {
                cell1 = (GoBrushStyle)e.OldValue;
                cell2 = (GoBrushStyle)e.NewValue;
            }
            else
            {
                cell1 = (GoBrushStyle)e.NewValue;
                cell2 = (GoBrushStyle)e.OldValue;
            }

            // check
            if (cell1 != cell2)
            {
                cmd = "designer_notify_set_object_brush_style";
                val.Add("object_brush_style", cell1.ToString());
            }

            return true;
        }

        /// <summary>
        /// Same as the brush style helper, for GoPolygonStyle under the polygon_style key; one of
        /// the two branches always overwrites the Line initial values.
        /// </summary>
        private bool ChangedValueForPolygonStyle(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            // undo operation makes reverse-level.
            GoPolygonStyle cell1 = GoPolygonStyle.Line;
            GoPolygonStyle cell2 = GoPolygonStyle.Line;
            if (undo)
            {
                cell1 = (GoPolygonStyle)e.OldValue;
                cell2 = (GoPolygonStyle)e.NewValue;
            }
            else
            {
                cell1 = (GoPolygonStyle)e.NewValue;
                cell2 = (GoPolygonStyle)e.OldValue;
            }

            // check
            if (cell1 != cell2)
            {
                cmd = "designer_notify_set_polygon_style";
                val.Add("polygon_style", cell1.ToString());
            }

            return true;
        }

        /// <summary>Sends location and size notifications when the primary selected object's bounds change, then calls <code>GoObject.Changed</code>.</summary>
        /// <param name="subhint">a selector of the kind of this change, defined by each object class</param>
        /// <param name="oldI">the old value of an integer representing a primitive type, e.g. boolean</param>
        /// <param name="oldVal">the old value</param>
        /// <param name="oldRect">the old rectangle value</param>
        /// <param name="newI">the new value of an integer representing a primitive type, e.g. boolean</param>
        /// <param name="newVal">the new value</param>
        /// <param name="newRect">the new rectangle value</param>
        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            // Only ChangedBounds is inspected here; every hint, including the private SubHint
            // values, still reaches the base class at the end.
            switch (subhint)
            {
                case GoObject.ChangedBounds:
                    // if this object is moved by drag and drop then send notify message.
                    DesignerDocument doc = this.Document as DesignerDocument;
                    if (doc != null)
                    {
                        DesignerDrawView view = doc.ViewManager.GetSheetObjectForViewMananger(doc.SheetUniqueID) as DesignerDrawView;
                        // Notifications go out only while this polygon is the primary selection of
                        // the DesignerDrawView that the view manager returns for this sheet.
                        // Bounds changes of unselected or secondary selected polygons send nothing
                        // from here.
                        if (view != null && view.Selection.Primary == this)
                        {
                            // check changed for location and size.
                            if (oldRect.Location.Equals(newRect.Location) == false)
                            {
                                // location changed.
                                Dictionary<string, Object> cell1 = new Dictionary<string, Object>();
                                cell1.Add("x", newRect.Location.X);
                                cell1.Add("y", newRect.Location.Y);

                                List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
                                vals.Add(cell1);

                                Dictionary<string, Object> key = new Dictionary<string, Object>();
                                if (GetNotifyKey(ref key)) {
                                    ConnectorInterface.notify("designer_notify_set_object_location", key, vals);
                                }
                            }

                            // Location and size are checked separately, so one bounds change can
                            // send both. Example: old (10,10,50,40) to new (30,10,60,40) sends
                            // location (30,10) and then size (60,40).
                            if (oldRect.Size.Equals(newRect.Size) == false)
                            {
                                // size changed.
                                Dictionary<string, Object> cell1 = new Dictionary<string, Object>();
                                cell1.Add("width", newRect.Size.Width);
                                cell1.Add("height", newRect.Size.Height);

                                List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
                                vals.Add(cell1);

                                Dictionary<string, Object> key = new Dictionary<string, Object>();
                                if (GetNotifyKey(ref key)) {
                                    ConnectorInterface.notify("designer_notify_set_object_size", key, vals);
                                }
                            }
                        }
                    }
                    break;
            }

            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }

        /// <summary>
        /// Builds the right-click menu only for a DesignerDrawView and returns null for any other
        /// view. Every item calls a handler on that view. Paste and Create Device Group follow the
        /// view's CanPaste and CanCreateGroup; the other items are always enabled.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // support for another view.
            DesignerDrawView dview = view as DesignerDrawView;
            if (dview == null) { return null; }

            // constructs popup menu.
            var menu = new DesignerContextMenu(view);
            menu.Tag = this;                            // pass the tag.
            menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            // [add1]: cut
            {
                // Only the three clipboard items get icons, each built by FromSVGIcon from a name
                // and a resource; Duplicate, Delete, group and ordering items have none.
                var icon = SvgReaderInstance.instance().FromSVGIcon("cut", Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1);
                var cell = new ToolStripMenuItem("Cut", icon, dview.OnClickCut);
                cell.Enabled = true;
                cell.ShortcutKeyDisplayString = "Ctrl+X";
                menu.Items.Add(cell);
            }

            // [add2]: copy
            {
                var icon = SvgReaderInstance.instance().FromSVGIcon("copy", Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1);
                var cell = new ToolStripMenuItem("Copy", icon, dview.OnClickCopy);
                cell.Enabled = true;
                cell.ShortcutKeyDisplayString = "Ctrl+C";
                menu.Items.Add(cell);
            }

            // [add3]: paste
            {
                var icon = SvgReaderInstance.instance().FromSVGIcon("paste", Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1);
                var cell = new ToolStripMenuItem("Paste", icon, dview.OnClickPaste);
                cell.Enabled = dview.CanPaste();
                cell.ShortcutKeyDisplayString = "Ctrl+V";
                menu.Items.Add(cell);
            }

            menu.Items.Add(new ToolStripSeparator());

            // [add4]: duplicate
            {
                var cell = new ToolStripMenuItem("Duplicate", null, dview.OnClickDuplicate);
                cell.Enabled = true;
                cell.ShortcutKeyDisplayString = "Ctrl+D";
                menu.Items.Add(cell);
            }

            // [add5]: delete
            {
                var cell = new ToolStripMenuItem("Delete", null, dview.OnClickDelete);
                cell.Enabled = true;
                menu.Items.Add(cell);
            }

            menu.Items.Add(new ToolStripSeparator());

            // [add6]: crearte group
            {
                var cell = new ToolStripMenuItem("Create Device Group", null, dview.OnClickCreateGroup);
                cell.Enabled = dview.CanCreateGroup();
                menu.Items.Add(cell);
            }

            menu.Items.Add(new ToolStripSeparator());

            // [add7]: bringtofront
            {
                var cell = new ToolStripMenuItem("Bring to Front", null, dview.OnClickBringToFront);
                cell.Enabled = true;
                menu.Items.Add(cell);
            }

            // [add8]: sendtoback
            {
                var cell = new ToolStripMenuItem("Send to Back", null, dview.OnClickSendToBack);
                cell.Enabled = true;
                menu.Items.Add(cell);
            }

            return menu;
        }
    }
}
