/*
 * Provides editable text labels for diagram objects, with a custom in-place editor and logic that
 * carries edited text back to the owning node. DiagramTextBase starts an edit only in a
 * DiagramView: it opens a transaction, builds a sized GoControl through CreateEditor, and shows a
 * private text box. The text box commits on single-line Enter or on losing focus, and ends the
 * edit without applying the text on Escape. DoEndEdit then finishes the "Text Edit" transaction.
 * Text changes are copied into the parent node's info and reported to the document. DiagramText
 * also sends a notification with device and component ids, and DiagramDoubleCheckText cleans and
 * validates names before running sound-flow updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;
using Northwoods.Go.Draw;
using Designer.Widget;

namespace Designer.UI
{
	[Serializable]
	public class DiagramTextBase : GoText
	{
		private Font m_pointFont;
		/// <summary>
		/// While this is non-null an edit is in progress: DoBeginEdit returns early, and DoEndEdit
		/// clears it.
		/// </summary>
		private GoControl m_editor;

		public Font PointFont
		{
			get { return m_pointFont; }
			set { m_pointFont = value; }
		}

		public override GoControl Editor
		{
			get
			{
				return m_editor;
			}
		}

		public override void DoBeginEdit(GoView v)
		{
			// Views other than DiagramView never start an edit.
			if (!(v is DiagramView))
				return;
			DiagramView view = v as DiagramView;

			if (Editor != null)
				return;
			try
			{
				// The transaction opened here is closed by FinishTransaction in DoEndEdit, or by
				// AbortTransaction in the catch blocks.
				view.StartTransaction();
				RemoveSelectionHandles(view.Selection);
				m_editor = CreateEditor(view);
				Editor.EditedObject = this;

				view.EditControl = Editor;

				Control control = Editor.GetControl(view);
				if (control != null)
					control.Focus();
			}
			catch (System.Security.VerificationException)
			{
				// On a verification or security failure, the editor state is reset and the
				// transaction aborted, so no half-open edit is left on the view.
				view.EditControl = null;
				m_editor = null;
				view.AbortTransaction();
			}
			catch (System.Security.SecurityException)
			{
				view.EditControl = null;
				m_editor = null;
				view.AbortTransaction();
			}
		}

		public override void DoEndEdit(GoView view)
		{
			// A repeated call is a no-op because m_editor is already null. With a null view the
			// editor is still cleared, but no event is raised and the transaction is not finished.
			if (Editor != null)
			{
				Editor.EditedObject = null;
				if (view != null)
				{
					view.EditControl = null;
				}
				m_editor = null;
				if (view != null)
				{
					view.RaiseObjectEdited(this);
					view.FinishTransaction("Text Edit");
				}
			}
		}

		public override GoControl CreateEditor(GoView view)
		{
			GoControl ctrl = new GoControl();
			float hscale = 1f;
			float vscale = 1f;
			if (view != null)
			{
				// Padding is given in screen pixels and divided by the world scale to get document
				// units; at scale 2, the 2-pixel margin is 1 unit per side.
				SizeF scale = Utility.GetViewWorldScale(view);
				hscale = scale.Width;
				vscale = scale.Height;
			}
			ctrl.ControlType = typeof(DiagramControlTextBox);
			// because the text may have been centered, we need to temporarily
			// expand the given Bounds to show the whole text
			RectangleF r = this.Bounds;
			r.X -= 2 / hscale;
			r.Y -= 2 / vscale;
			r.Width += 4 / hscale;
			r.Height += 4 / vscale;

			// Multi-line or wrapping text gets room for two extra lines below the text.
			if (Multiline || Wrapping)
				r.Height += getLineHeight(Font) * 2;

			// With wrapping, the box is at least WrappingWidth plus 4 pixels wide and is placed by
			// alignment. Example: r.X=98, r.Width=64, WrappingWidth=200, scale 1, centered gives X
			// = 98+32-100-2 = 28. Right-to-left layout swaps the left and right cases.
			if (Wrapping)
			{
				switch (Alignment)
				{
					case TopCenter:
					case MiddleCenter:
					case BottomCenter:
						r.X = r.X + r.Width / 2 - WrappingWidth / 2 - 2 / hscale;
						break;
					case TopRight:
					case MiddleRight:
					case BottomRight:
						if (!isRightToLeft(view))
							r.X = r.X + r.Width - WrappingWidth - 2 / hscale;
						break;
					default:
						if (isRightToLeft(view))
							r.X = r.X + r.Width - WrappingWidth - 2 / hscale;
						break;
				}
				r.Width = Math.Max(WrappingWidth + 4 / hscale, r.Width);
			}
			else
			{
				switch (Alignment)
				{
					case TopCenter:
					case MiddleCenter:
					case BottomCenter:
						// Without wrapping, the box is widened by 30 pixels: centered text shifts
						// left by 15 so it grows evenly, and right-aligned text shifts by 30 so it
						// grows leftward.
						r.X -= 15 / hscale;
						break;
					case TopRight:
					case MiddleRight:
					case BottomRight:
						if (!isRightToLeft(view))
							r.X -= 30 / hscale;
						break;
					default:
						if (isRightToLeft(view))
							r.X -= 30 / hscale;
						break;
				}
				r.Width += 30 / hscale;
			}
			ctrl.Bounds = r;
			return ctrl;
		}

		public override GoObject CopyObject(GoCopyDictionary env)
		{
			DiagramTextBase obj = base.CopyObject(env) as DiagramTextBase;
			if (obj != null)
			{
				// A copy must not share the original's active editor.
				obj.m_editor = null;
			}
			return obj;
		}

		public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
		{
			if (subhint == 1501)
			{
				// Text-change handling runs before the base class processes the change.
				changedText(oldVal as string, newVal as string);
			}
			base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
		}

		protected virtual bool changedText(string oldLabel, string newLabel)
		{
			bool rslt = true;
			// Nothing is done for null values, for identical text, or when the undo manager is
			// skipped.
			if (newLabel != null && oldLabel != null && !SkipsUndoManager)
			{
				if (newLabel == oldLabel)
					return rslt;

				IDiagramNode node = Parent as IDiagramNode;
				// Comparing with the info's Label avoids reporting a change the node already
				// holds. The hint passed to node.Changed comes from the Label property name.
				if (node != null && node.IDiagramNodeInfo != null && node.IDiagramNodeInfo.Label != newLabel)
				{
					int hint = node.IDiagramNodeInfo.GetSubHint(Utility.GetPropName<string>(() => node.IDiagramNodeInfo.Label));
					node.Changed(hint, oldLabel, newLabel);
					node.IDiagramNodeInfo.Label = newLabel;
					DiagramDoc doc = node.Document as DiagramDoc;
					if (doc != null)
					{
						doc.InfoValueChanged(node as GoObject);
					}
				}
			}
			return rslt;
		}

		private float getLineHeight(Font font)
		{
			return font.GetHeight();
		}

		private bool isRightToLeft(GoView view)
		{
			// When RightToLeftFromView is set and a view exists, the view's setting wins;
			// otherwise the text's own RightToLeft is used.
			if (RightToLeftFromView && view != null)
				return view.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
			return RightToLeft;
		}

		/// <summary>
		/// The text box created for the GoControl (via ControlType). Assigning GoControl copies the
		/// edited text's content and layout settings into the box.
		/// </summary>
		private class DiagramControlTextBox : ContextMenuFilteredTextBox, IGoControlObject
		{
			private GoView m_view;
			private GoControl m_control;
			public GoView GoView
			{
				get { return m_view; }
				set { m_view = value; }
			}
			public GoControl GoControl
			{
				get
				{
					return m_control;
				}
				set
				{
					if (m_control == value)
						return;
					m_control = value;

					DiagramTextBase text = m_control.EditedObject as DiagramTextBase;
					// If the edited object isn't a DiagramTextBase, only the control reference is
					// stored.
					if (text == null)
						return;

					Text = text.Text;
					switch (text.Alignment)
					{
						case GoText.MiddleLeft:
						case GoText.TopLeft:
						case GoText.BottomLeft:
						default:
							TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
							break;
						case GoText.MiddleCenter:
						case GoText.TopCenter:
						case GoText.BottomCenter:
							TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
							break;
						case GoText.MiddleRight:
						case GoText.TopRight:
						case GoText.BottomRight:
							TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
							break;
					}
					// Wrapping-only text gets a multi-line box, but Enter inserts a newline only
					// for Multiline text. OnKeyDown commits on Enter only when the box is
					// single-line.
					Multiline = text.Multiline || text.Wrapping;
					AcceptsReturn = text.Multiline;
					WordWrap = text.Wrapping;
					RightToLeft = text.isRightToLeft(GoView) ? RightToLeft.Yes : RightToLeft.No;
					Font parent_pfont = null;
					// The font is taken from the info of whichever of the three parent kinds holds
					// this text.
					if (text.Parent is IDiagramNode)
					{
						IDiagramNode node = text.Parent as IDiagramNode;
						if (node.IDiagramNodeInfo != null)
							parent_pfont = node.IDiagramNodeInfo.Font;
					}
					else if (text.Parent is DiagramLink)
					{
						DiagramLink link = text.Parent as DiagramLink;
						if (link.Info != null)
							parent_pfont  = link.Info.Font;
					}
					else if (text.Parent is DiagramTextNode)
					{
						DiagramTextNode node = text.Parent as DiagramTextNode;
						if (node.Info != null)
							parent_pfont = node.Info.Font;
					}
					if (parent_pfont != null)
					{
						float fsz = parent_pfont.Size;
						
						if (GoView != null)
						{
							SizeF docScale = Utility.GetViewWorldScale(this.GoView);
							float vscale = (docScale != SizeF.Empty) ? docScale.Height : 1.0f;
							// Font size scales by DocScale over the vertical world scale, e.g. 10
							// pt with DocScale 1.5 and scale 1 gives 15 pt. An empty world scale
							// counts as 1.
							fsz = (float)((double)fsz * (GoView.DocScale / vscale));
						}
						Font neo_pfont = new Font(
												parent_pfont.Name,
												fsz,
												parent_pfont.Style,
												GraphicsUnit.Point,
												(byte)text.GdiCharSet);
						Font neo_font = parent_pfont;
						// The point-sized font is converted to pixel units; if conversion fails,
						// the box keeps its current font.
						if (Utility.ConvertFontUnitPt2Pix(neo_pfont, out neo_font) == true)
							this.Font = neo_font;
					}
				}
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				// Enter commits a single-line box. Escape ends the edit without calling DoEdit, so
				// typed text is dropped. Ctrl+A selects all. The base handler still receives every
				// key.
				if (e.KeyCode == Keys.Return && !Multiline)
				{
					AcceptText(true);
				}
				else if (e.KeyCode == Keys.Escape)
				{
					GoControl c = GoControl;
					if (c != null)
					{
						c.DoEndEdit(GoView);
					}
				}
				else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
				{
					SelectAll();
				}
				base.OnKeyDown(e);
			}

			protected override void OnLeave(EventArgs e)
			{
				// Moving focus away always commits the edit.
				AcceptText(true);
				base.OnLeave(e);
			}

			private bool AcceptText(bool force)
			{
				GoControl c = GoControl;
				if (c != null)
				{
					GoText obj = c.EditedObject as GoText;
					// DoEdit is called first whenever an edited GoText exists, but with force set
					// the edit ends even if DoEdit rejects the text.
					if (obj == null || obj.DoEdit(GoView, obj.Text, Text) || force)
					{
						c.DoEndEdit(GoView);
						return true;
					}
				}
				return false;
			}
		}
	}

	[Serializable]
	public class DiagramText : DiagramTextBase
	{
		/// <summary>
		/// The notification below is sent on every call, even when the base skipped the change for
		/// null or equal text.
		/// </summary>
		protected override bool changedText(string oldLabel, string newLabel)
		{
			bool rslt = true;
			base.changedText(oldLabel, newLabel);
			if (this.Parent is DiagramNode)
			{
				DiagramNode node = this.Parent as DiagramNode;
				DiagramDoc doc = node.Document as DiagramDoc;
				if (doc != null)
				{
					Dictionary<string, object> param = new Dictionary<string, object>();
					param.Add("devUID", doc.Device.ID.ToString("B"));
					param.Add("cptUID", node.UID.ToString("B"));
					param.Add("prmAddr", "512/" + node.No);
					param.Add("cptLabel", node.Label.Text);
					Designer.Core.ConnecterInterface.ntf("", param);
				}
			}
			return rslt;
		}
	}

	[Serializable]
	public class DiagramDoubleCheckText : DiagramTextBase
	{	
		public override bool DoEdit(GoView view, string oldtext, string newtext)
		{
			// Whitespace is trimmed and control characters are stripped before comparing. Text
			// that cleans to the old value is accepted without changing anything.
			string del = newtext.Trim();
			del = Utility.GetStringStroppedCtrlChar(del);
			if (del == oldtext)
			{ 
				return true;
			}

			// A rejected name returns false; a forced AcceptText still ends the edit.
			if (DoubleCheck(del) == false)
			{
				return false;
			}
			
			// The cleaned text, not the raw input, is passed to the base edit.
			bool b = base.DoEdit(view,oldtext,del);
			if ((b == true)
			&& (view is DiagramView))
			{
				// 音響流処理
				DiagramView DView = view as DiagramView;

				// Sound-flow follow-up runs only after a successful edit in a DiagramView, in
				// order: save the file, set the command, restart the simulation.
				DView.DiagramDoc.SaveSoundFlowFile(false);
				DView.DiagramDoc.SetSoundFlowCommand(2);
				DView.StartSoundFlowSimulate();
			}
			return b;
		}

		private bool DoubleCheck(string newName)
		{
			// Only a snake-node parent checks names; any other parent accepts every name.
			if (this.Parent is DiagramSnakeNode == false)
				return true;
			DiagramSnakeNode snode = this.Parent as DiagramSnakeNode;

			return snode.DoubleCheck(newName);
		}
	}
}
