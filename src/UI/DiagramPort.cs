/*
 * Shows one channel as a selectable, fixed port on a diagram node, built on the GoDiagram
 * general-node port. The constructor clones the channel it is given and takes the port's colours,
 * enabled state and part ID from it. Linking rules, the tooltip, a two-item context menu that
 * starts a sound-flow simulation, and a timer-driven flashing outline all work on that port
 * instance. Renaming the label is passed on through an external notification. Label placement,
 * port-plus-label size and the staggering of link end segments all follow the parent node's
 * orientation and its per-side settings.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;
using Designer.Core;
using Designer.Memory;
using Designer.Widget.PropertyGrid;
using Designer.Widget;

namespace Designer.UI
{
	[Serializable]
	public class DiagramPort : GoGeneralNodePort, ICloneable, IDisposable
	{
		/// <summary>
		/// The flashing outline's alpha swings between 100 and 255 in steps of 30, once per 100 ms
		/// tick; going up from 100 it runs 130, 160, 190, 220, 250, then clamps at 255 and turns
		/// back down.
		/// </summary>
		private const byte FLASHING_TIMER_ALPHA_MIN = 100;
		private const byte FLASHING_TIMER_ALPHA_MAX = 255;
		private const int FLASHING_TIMER_INTERVAL = 100;
		private const int FLASHING_TIMER_INC_DEC_VAL = 30;

		/// <summary>
		/// Built on the first request for a context menu and reused after that; Dispose releases it
		/// and CopyObject clears it on copies.
		/// </summary>
		private DesignerContextMenu m_menu;
		private Timer m_flashingTimer;
		private bool m_alphaValueUp;
		/// <summary>
		/// Current alpha of the flashing outline, set by the timer and read by Paint.
		/// </summary>
		private byte m_alphaValue;
		/// <summary>
		/// Paint draws the outline only while this is true; Start and StopFlashingTimer switch it.
		/// </summary>
		private bool m_flashing;
		/// <summary>
		/// The port's own clone of the channel given at construction, so changes made through the
		/// port do not reach the caller's object.
		/// </summary>
		private Channel m_channel;

		#region [Properties]
		
		public int No
		{
			get
			{
				// A port without a channel reports number 0.
				if(m_channel != null) { return m_channel.No; }
				return 0;
			}
		}

		public Color BackColor
		{
			get { return m_backColor; }
			// The chosen colour is always stored, but it is shown only while the port is valid; a
			// disabled port keeps drawing INVALID_BACK_COLOR until SetEnable(true) paints the
			// stored colour.
			set
			{
				m_backColor = value;
				if(m_valid)
				{
					BrushColor = m_backColor;
					PenColor = m_backColor;
				}
				else
				{
					BrushColor = INVALID_BACK_COLOR;
					PenColor = INVALID_BACK_COLOR;
				}
			}
		}
		private Color m_backColor = VALID_BACK_COLOR;

		public bool Valid
		{
			get { return m_valid; }
		}
		/// <summary>
		/// Changed only by SetEnable.
		/// </summary>
		private bool m_valid = true;

		public DiagramPortInfo Info
		{
			// Yields null when UserObject holds some other type; StartFlashingTimer returns early
			// in that case.
			get { return UserObject as DiagramPortInfo; }
			set { UserObject = value; }
		}

		public Channel Channel
		{
			get{ return m_channel; }
			set
			{
				// Raised before the assignment so it carries both old and new channel; subhint
				// 10103 is not handled by the Changed override here and goes straight to the base.
				Changed( 10103, m_channel, value );
				m_channel = value;
			}
		}

		#endregion

		#region Constructor
		
		public DiagramPort ( Channel ch )
		{
			// InitializeWidget runs first, so the port already has its label and colours when the
			// info object wrapping it is created.
			InitializeWidget(ch);
			UserObject = new DiagramPortInfo( this );
		}

		#endregion
		
		#region [Methods]
		
		/// <summary>
		/// Always returns true. With a null channel the port keeps its default part ID and stays
		/// valid.
		/// </summary>
		public bool InitializeWidget( Channel ch )
		{
			bool bResult = true;
			
			Selectable = true;
			Deletable = false;

			GlobalDatabase global = GlobalDatabaseInstance.instance();

			//set port's default back color
			BackColor = global.Terminal.BackColor;
			
			DiagramPortLabel label = new DiagramPortLabel();
			label.Text = "";
			label.TextColor = global.Terminal.LabelColor;
			label.FontSize = 7;
			// Keeps the 7-point font in PointFont before Font may be swapped for the pixel-unit
			// version below; if the conversion fails, the point font stays in use.
			label.PointFont = label.Font;
			
			Font pixFont;
			if(Utility.ConvertFontUnitPt2Pix( label.Font, out pixFont ))
			{
				label.Font = pixFont;
			}
			label.Editable = false;
			label.Selectable = false;
			this.Label = label;
		
			this.Copyable = false;
			this.Movable = false;
			
			if(ch != null)
			{
				this.m_channel = ch.Clone<Channel>();
				// The part ID mirrors the channel number, the same value the No property reports.
				this.PartID = this.m_channel.No;
				
				//set port's enable or disable
				this.SetEnable( m_channel.Enable );
			}
			
			return bResult;
		}
		
		/// <summary>
		/// Releases only the cached context menu; the flashing timer is released by
		/// StopFlashingTimer.
		/// </summary>
		public void Dispose()
		{
			if(m_menu != null && !m_menu.IsDisposed)
			{
				m_menu.Dispose();
				m_menu = null;
			}
		}

		//
		// check whether or not can be linked
		//
		public override bool IsValidLink( IGoPort toPort )
		{
			// Rejects a link whose two nodes have different parents, so links stay within one
			// group; in every other case the base class decides.
			if(toPort != null && toPort.Node as GoNode != null && Node as GoNode != null)
			{
				GoNode toNode = toPort.Node as GoNode;
				GoNode thisNode = Node as GoNode;
				if(toNode.Parent != thisNode.Parent)
				{
					return false;
				}
			}
			
			return base.IsValidLink( toPort );
		}
		
		//
		// check whether or not can be link from
		//
		public override bool CanLinkFrom()
		{
			return base.CanLinkFrom();
		}

		//
		// check whether or not can be link to
		//
		public override bool CanLinkTo()
		{
			// Any existing link, in either direction, stops this port from taking a new incoming
			// link, so it accepts at most one.
			if(LinksCount > 0) { return false; }
			return base.CanLinkTo();
		}
		
		public override bool OnEnterLeave( GoObject from, GoObject to, GoView view )
		{
			return base.OnEnterLeave( from, to, view );;
		}

		/// <summary>
		/// Shows the channel name, or an empty tip when there is no channel.
		/// </summary>
		public override string GetToolTip(GoView view)
		{
			string tip = string.Empty;
			
			if(m_channel != null)
			{
				tip = m_channel.Name;
			}
			
			return tip;
		}

		/// <summary>
		/// Gives the copy its own cloned info object pointing back at the copy, rebuilds the colour
		/// property wrappers on that new info, and drops the cached menu so the copy builds its
		/// own. If the base copy is not a DiagramPort, null is returned.
		/// </summary>
		public override GoObject CopyObject(GoCopyDictionary env)
		{
			DiagramPort portNew = null;
			
			portNew = base.CopyObject(env) as DiagramPort;
			
			DiagramPortInfo info = this.UserObject as DiagramPortInfo;
			
			if(portNew != null && info != null)
			{
				portNew.m_menu = null;
				
				DiagramPortInfo newinfo = info.Clone() as DiagramPortInfo;
				newinfo.Port = portNew;
				newinfo.DisplayTextColor = new PropertyColor(newinfo, Utility.GetPropName( () => newinfo.TextColor) );
				newinfo.DisplayBackColor = new PropertyColor(newinfo, Utility.GetPropName( () => newinfo.BackColor) );
				
				portNew.UserObject = newinfo;
			}
			
			return portNew;
		}
		
		/// <summary>
		/// Always returns true. Colours are applied before m_valid is recorded; later BackColor
		/// assignments then follow the new state.
		/// </summary>
		public bool SetEnable( bool enable )
		{
			bool bResult = true;
			
			Color newColor = (enable) ? m_backColor : INVALID_BACK_COLOR;
			BrushColor = newColor;
			PenColor = newColor;

			m_valid = enable;
			
			return bResult;
		}
		
		/// <summary>
		/// Builds the menu once and, on later calls, only refreshes the Enabled state of both items
		/// through the DiagramView judgement methods.
		/// </summary>
		public override ContextMenuStrip GetContextMenuStrip( GoView view )
		{
			DiagramView diagView = view as DiagramView;
			
			if(m_menu == null || m_menu.IsDisposed)
			{
				m_menu = new DesignerContextMenu( view );
				m_menu.Tag = this;
				
				ToolStripMenuItem LabelDownPortsCtrl = new ToolStripMenuItem("Duplicate Port Label - to the right", null, LabelDownPorts);
				LabelDownPortsCtrl.Enabled = diagView.JudgementEnableLabelDownPorts(this);
				m_menu.Items.Add( LabelDownPortsCtrl );
				
				ToolStripMenuItem LabelUpPortsCtrl = new ToolStripMenuItem("Duplicate Port Label - to the left", null, LabelUpPorts);
				LabelUpPortsCtrl.Enabled = diagView.JudgementEnableLabelUpPorts(this);
				m_menu.Items.Add( LabelUpPortsCtrl );
			}
			else
			{
				// Items are matched by caption, so these strings must stay identical to the ones
				// used when the menu is built.
				foreach(object item in m_menu.Items)
				{
					if(item is ToolStripMenuItem)
					{
						ToolStripMenuItem ctrl = item as ToolStripMenuItem;
						switch(ctrl.Text)
						{
							case "Duplicate Port Label - to the right":
								ctrl.Enabled = diagView.JudgementEnableLabelDownPorts(this);
								break;
							case "Duplicate Port Label - to the left":
								ctrl.Enabled = diagView.JudgementEnableLabelUpPorts(this);
								break;
						}
					}
				}
			}
			
			return m_menu;
		}
		
		//------------
		//- Flashing Timer
		//------------
		public void StartFlashingTimer()
		{
			if(Info == null) { return; }
			
			// Stopping first ensures that only one timer drives this port.
			StopFlashingTimer();
			
			m_flashing = true;
			
			// The start alpha comes from the info's back colour; a value outside the range is
			// clamped and sets the direction, while a value already inside it keeps the direction
			// from the last run, e.g. 255 starts downward.
			m_alphaValue = Info.BackColor.A;
			if( m_alphaValue <= FLASHING_TIMER_ALPHA_MIN ) { m_alphaValue = FLASHING_TIMER_ALPHA_MIN; m_alphaValueUp = true; }
			else if( m_alphaValue >= FLASHING_TIMER_ALPHA_MAX ) { m_alphaValue = FLASHING_TIMER_ALPHA_MAX; m_alphaValueUp = false; }

			m_flashingTimer = new Timer();
			m_flashingTimer.Interval = FLASHING_TIMER_INTERVAL;
			m_flashingTimer.Tick += new EventHandler(FlashingTimer_Tick);
			m_flashingTimer.Start();
		}

		private void FlashingTimer_Tick( object sender, EventArgs e )
		{
			// Steps the alpha, clamps it and reverses at either bound; for example, 240 going up
			// gives 270, which clamps to 255 and turns downward.
			int nextAlpha = (m_alphaValueUp) ? (m_alphaValue + FLASHING_TIMER_INC_DEC_VAL) : (m_alphaValue - FLASHING_TIMER_INC_DEC_VAL);
			if( nextAlpha <= FLASHING_TIMER_ALPHA_MIN ) { nextAlpha = FLASHING_TIMER_ALPHA_MIN; m_alphaValueUp = true; }
			else if( nextAlpha >= FLASHING_TIMER_ALPHA_MAX ) { nextAlpha = FLASHING_TIMER_ALPHA_MAX; m_alphaValueUp = false; }
			m_alphaValue = (byte)nextAlpha;
			
			// Repaints by refreshing the controller's diagram view, found through the document's
			// device and that device's parent local database; when any link in that chain is
			// missing, the alpha still changes but nothing is redrawn.
			DiagramDoc doc = base.Document as DiagramDoc;
			if(doc != null && doc.Device != null)
			{
				LocalDatabase localDB = doc.Device.Parent as LocalDatabase;
				if(localDB != null && localDB.Controllers != null)
				{
					DiagramView view = localDB.GetControllerDiagramView(doc.Device.ID);
					if(view != null)
					{
						view.Refresh();
					}
				}
			}
		}
		
		/// <summary>
		/// Clears the flag but triggers no repaint, so the last outline stays visible until the
		/// view next redraws.
		/// </summary>
		public void StopFlashingTimer()
		{
			m_flashing = false;

			if(m_flashingTimer != null)
			{
				m_flashingTimer.Stop();
				m_flashingTimer.Tick -= new EventHandler(FlashingTimer_Tick);
				m_flashingTimer.Dispose();
				m_flashingTimer = null;
			}
		}
		
		public override void Paint( Graphics g, GoView view )
		{
			base.Paint(g, view);
			
			if(m_flashing)
			{
				// The outline sits one pixel outside the truncated port bounds, drawn with a
				// 2-pixel white pen at the current alpha.
				Rectangle rect = Rectangle.Truncate(this.Bounds);
				rect.Inflate(1, 1);
				using(SolidBrush brush = new SolidBrush(Color.FromArgb(m_alphaValue, Color.White)))
				using(Pen pen = new Pen(brush, 2))
				{
					g.DrawRectangle(pen, rect);
				}
			}
		}

		/// <summary>
		/// Saves the sound-flow file, sets sound-flow command 2 and simulates with only this port;
		/// LabelUpPorts does the same with flag 0x0402 in place of 0x0401.
		/// </summary>
		private void LabelDownPorts(object sender, EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView( sender as ToolStripMenuItem );
			
			if( view == null ) { return; }
			
			DiagramView diagView = view as DiagramView;
			if( diagView == null ) { return; }
			
			diagView.DiagramDoc.SaveSoundFlowFile( true );
			diagView.DiagramDoc.SetSoundFlowCommand( 2 );
			
			ushort flag = 0x0401;
			
			diagView.StartSoundFlowSimulate(new List<GoObject>(){ this }, flag);
		}
		
		private void LabelUpPorts(object sender, EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView( sender as ToolStripMenuItem );
			
			if( view == null ) { return; }
			
			DiagramView diagView = view as DiagramView;
			if( diagView == null ) { return; }
			
			diagView.DiagramDoc.SaveSoundFlowFile( true );
			diagView.DiagramDoc.SetSoundFlowCommand( 2 );
			
			ushort flag = 0x0402;
			
			diagView.StartSoundFlowSimulate(new List<GoObject>(){ this }, flag);
		}

		public object Clone()
		{
			// A shallow copy, so the clone shares this port's channel, menu and timer references.
			return (DiagramPort)this.MemberwiseClone();
		}

		public void Changed( int subhint, object oldval, object newval )
		{
			// Shorthand for changes that carry only old and new objects, with zero indexes and
			// empty rectangles.
			Changed( subhint, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty );
		}

		public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
		{
			// Subhint 2430 carries label text changes; these are passed on through changedText
			// before the base records the change.
			if(subhint == 2430)
			{
				changedText( oldVal as string, newVal as string );
			}
			
			base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
		}
		
		/// <summary>
		/// Always returns true. Sends only when both texts are present and the change is not
		/// bypassing the undo manager. The payload carries the device ID, the parent node number,
		/// the channel number, a direction of 0 for left-side ports and 1 otherwise, and the new
		/// name.
		/// </summary>
		private bool changedText(string oldLabel, string newLabel)
		{
			bool bResult = true;
			
			//changed in diagram, also change it inside device object.
			if(newLabel != null && oldLabel != null && !this.SkipsUndoManager)
			{
				DiagramNode node = this.ParentNode as DiagramNode;
				if(node != null)
				{
					DiagramDoc diagDoc = node.Document as DiagramDoc;
					if(diagDoc != null)
					{
						Dictionary<string, object> properties = new Dictionary<string, object>();
						properties.Add("devUID", diagDoc.Device.ID.ToString("B"));
						properties.Add("cptUID", node.No);
						properties.Add("chNo", this.No);
						properties.Add("chDirection", (this.LeftSide) ? 0 : 1 );
						properties.Add("name", newLabel);
						
						ConnecterInterface.ntf( "ntf_SetCptPort", properties );
					}
				}
			}
			
			return bResult;
		}

		/// <summary>
		/// In vertical layout, left-side ports sit on top and right-side ports at the bottom;
		/// inside labels point into the node and outside labels away from it. In horizontal layout,
		/// for example, an inside left-side label starts LabelSpacing to the right of the port,
		/// left-aligned, while an outside one ends LabelSpacing to its left, right-aligned.
		/// </summary>
		public override void LayoutLabel()
		{
			GoText label = this.Label;
			if (label == null) return;
			
			bool inside = this.LabelInside;
			PointF labelSpot;
			
			IDiagramNode node = this.Parent as IDiagramNode;
			if (node != null && node.Orientation == Orientation.Vertical)
			{
				if (this.LeftSide)
				{ // on top
					label.Alignment = GoObject.Middle;
					labelSpot = this.GetSpotLocation(inside ? GoObject.BottomCenter : GoObject.TopCenter);
					labelSpot.Y -= inside ? -this.LabelSpacing : this.LabelSpacing;
					label.SetSpotLocation(inside ? GoObject.TopCenter : GoObject.BottomCenter, labelSpot);
				}
				else
				{ // on bottom
					label.Alignment = GoObject.Middle;
					labelSpot = this.GetSpotLocation(inside ? GoObject.TopCenter : GoObject.BottomCenter);
					labelSpot.Y += inside ? -this.LabelSpacing : this.LabelSpacing;
					label.SetSpotLocation(inside ? GoObject.BottomCenter : GoObject.TopCenter, labelSpot);
				}
			}
			else
			{
				if (this.LeftSide)
				{
					label.Alignment = inside ? (GoObject.MiddleLeft) : (GoObject.MiddleRight);
					labelSpot = this.GetSpotLocation(inside ? GoObject.MiddleRight : GoObject.MiddleLeft);
					labelSpot.X -= inside ? -this.LabelSpacing : this.LabelSpacing;
					label.SetSpotLocation(inside ? GoObject.MiddleLeft : GoObject.MiddleRight, labelSpot);
				}
				else
				{
					label.Alignment = inside ? (GoObject.MiddleRight) : (GoObject.MiddleLeft);
					labelSpot = this.GetSpotLocation(inside ? GoObject.MiddleLeft : GoObject.MiddleRight);
					labelSpot.X += inside ? -this.LabelSpacing : this.LabelSpacing;
					label.SetSpotLocation(inside ? GoObject.MiddleRight : GoObject.MiddleLeft, labelSpot);
				}
				
			}
		}

		/// <summary>
		/// Read from the parent node for this port's side; without an IDiagramNode parent, labels
		/// go outside.
		/// </summary>
		public override bool LabelInside
		{
			get
			{
				IDiagramNode node = this.Parent as IDiagramNode;
				if (node != null)
				{
					if (this.LeftSide)
					{
						return node.LeftPortLabelsInside;
					}
					else
					{
						return node.RightPortLabelsInside;
					}
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Per-side spacing from the parent node, falling back to 2 without one.
		/// </summary>
		public override float LabelSpacing
		{
			get
			{
				IDiagramNode node = this.Parent as IDiagramNode;
				if (node != null)
				{
					if (this.LeftSide)
					{
						return node.LeftPortsLabelSpacing;
					}
					else
					{
						return node.RightPortsLabelSpacing;
					}
				}
				else
				{
					return 2; // when all else fails...
				}
			}
		}

		/// <summary>
		/// Vertical layout stacks the label, so width is the larger of the two; horizontal layout
		/// places them side by side. For example, port 8, spacing 2 and label 30 give 40
		/// horizontally and 30 vertically.
		/// </summary>
		public override float PortAndLabelWidth
		{
			get
			{
				if (!this.Visible) return 0;

				GoGeneralNodePortLabel label = Label;
				IDiagramNode node = this.Parent as IDiagramNode;
				if (node != null && node.Orientation == Orientation.Vertical)
				{
					if (label != null && label.Visible)
					{
						return Math.Max(Width, label.Width);
					}
					else
					{
						return Width;
					}
				}
				else
				{
					if (label != null && label.Visible)
					{
						return Width + LabelSpacing + label.Width;
					}
					else
					{
						return Width;
					}
				}
			}
		}

		/// <summary>
		/// Mirrors PortAndLabelWidth with the axes swapped: summed when vertical, the larger of the
		/// two when horizontal.
		/// </summary>
		public override float PortAndLabelHeight
		{
			get
			{
				if (!this.Visible) return 0;

				GoGeneralNodePortLabel label = Label;
				IDiagramNode node = this.Parent as IDiagramNode;
				if (node != null && node.Orientation == Orientation.Vertical)
				{
					if (label != null && label.Visible)
					{
						return Height + LabelSpacing + label.Height;
					}
					else
					{
						return Height;
					}
				}
				else
				{
					if (label != null && label.Visible)
					{
						return Math.Max(Height, label.Height);
					}
					else
					{
						return Height;
					}
				}
			}
		}

		public override float GetToEndSegmentLength(IGoLink link)
		{
			return GetEndSegmentLength(link, true);
		}

		public override float GetFromEndSegmentLength(IGoLink link)
		{
			return GetEndSegmentLength(link, false);
		}

		/// <summary>
		/// Staggers end segments of orthogonal links so that several linked ports on one side do
		/// not overlap their paths. Any early exit returns the plain EndSegmentLength.
		/// </summary>
		private float GetEndSegmentLength(IGoLink link, bool atEnd)
		{
			float len = this.EndSegmentLength;
			if (link == null)
			{
				return len;
			}
			if (!this.Visible)
			{
				return len;
			}
			// if links connecting with this port aren't orthogonal, paths shouldn't overlap
			bool orthogonal = true;
			if (link is GoLabeledLink)
			{
				orthogonal = (link as GoLabeledLink).Orthogonal;
			}
			else if (link is DiagramRealLink)
			{
				DiagramRealLink rlink = link as DiagramRealLink;
				if (rlink != null && rlink.Parent is GoLabeledLink)
				{
					orthogonal = (rlink.Parent as GoLabeledLink).Orthogonal;
				}
			}
			if (!orthogonal)
			{
				return len;
			}
			IGoPort other = link.GetOtherPort(this);
			if (other == null)
			{
				return len;
			}
			GoObject to = other.GoObject;
			if (to == null)
			{
				return len;
			}

			PointF otherPt = to.Center;
			GoObject portNode = this.ParentNode;
			GoGeneralNode gennode = portNode as GoGeneralNode;
			GoMultiTextNode mtnode = portNode as GoMultiTextNode;
			DiagramUserBlockNode ubNode = portNode as DiagramUserBlockNode;

			if (gennode == null && mtnode == null && ubNode == null)
			{
				return len;
			}
			// opposite of code used for ports on this edge
			float stepsize = atEnd ? 4 : 8;
			if (gennode != null)
			{
				stepsize = atEnd ? gennode.ToEndSegmentLengthStep : gennode.FromEndSegmentLengthStep;
			}
			else if (mtnode != null)
			{
				stepsize = atEnd ? mtnode.ToEndSegmentLengthStep : mtnode.FromEndSegmentLengthStep;
			}
			else if (ubNode != null)
			{
				stepsize = atEnd ? ubNode.ToEndSegmentLengthStep : ubNode.FromEndSegmentLengthStep;
			}

			if (stepsize == 0)
			{
				return len;
			}
			
			bool leftside = false;
			int count = 0;
			int i = 0;
			if (gennode != null)
			{
				// A port left of the node centre in horizontal layout, or above it in vertical
				// layout, counts as left side; otherwise the LeftSide property decides.
				if (gennode.Orientation == Orientation.Horizontal && base.Center.X < gennode.Center.X)
				{
					leftside = true;
				}
				else if (gennode.Orientation == Orientation.Vertical && base.Center.Y < gennode.Center.Y)
				{
					leftside = true;
				}
				else
				{
					leftside = this.LeftSide;
				}
				if (leftside)
				{
					for (int n = gennode.LeftPortsCount, j = 0; j < n; j++)
					{
						GoGeneralNodePort port = gennode.GetLeftPort(j);
						if (port != null)
						{
							// i is taken before this port is counted, so it is the number of
							// linked ports that come before this one on the same side.
							if (port == this) i = count;
							if (port.LinksCount > 0) count++;
						}
					}
				}
				else
				{
					for (int n = gennode.RightPortsCount, j = 0; j < n; j++)
					{
						GoGeneralNodePort port = gennode.GetRightPort(j);
						if (port != null)
						{
							if (port == this) i = count;
							if (port.LinksCount > 0) count++;
						}
					}
				}
			}
			else if (ubNode != null)
			{
				if (ubNode.Orientation == Orientation.Horizontal && base.Center.X < ubNode.Center.X)
				{
					leftside = true;
				}
				else if (ubNode.Orientation == Orientation.Vertical && base.Center.Y < ubNode.Center.Y)
				{
					leftside = true;
				}
				else
				{
					leftside = this.LeftSide;
				}
				if (leftside)
				{
					for (int n = ubNode.LeftPortsCount, j = 0; j < n; j++)
					{
						GoGeneralNodePort port = ubNode.GetLeftPort(j);
						if (port != null)
						{
							if (port == this) i = count;
							if (port.LinksCount > 0) count++;
						}
					}
				}
				else
				{
					for (int n = ubNode.RightPortsCount, j = 0; j < n; j++)
					{
						GoGeneralNodePort port = ubNode.GetRightPort(j);
						if (port != null)
						{
							if (port == this) i = count;
							if (port.LinksCount > 0) count++;
						}
					}
				}
			}
			else if (mtnode != null)
			{
				// Multi-text nodes decide the side by X only and scan from the list's top index,
				// clamped to 0; only visible linked ports are counted.
				leftside = base.Center.X < mtnode.Center.X;
				int top = mtnode.ListGroup.TopIndex;
				if (top < 0) { top = 0; }
				if (leftside)
				{
					for (int n = mtnode.ItemCount, j = top; j < n; j++)
					{
						GoObject gobj = mtnode.GetLeftPort(j);
						if (gobj != null)
						{
							if (gobj == this) i = count;
							if (gobj.Visible)
							{
								GoPort port = gobj as GoPort;
								if (port != null && port.LinksCount > 0) count++;
							}
						}
					}
				}
				else
				{
					for (int n = mtnode.ItemCount, j = top; j < n; j++)
					{
						GoObject gobj = mtnode.GetRightPort(j);
						if (gobj != null)
						{
							if (gobj == this) i = count;
							if (gobj.Visible)
							{
								GoPort port = gobj as GoPort;
								if (port != null && port.LinksCount > 0) count++;
							}
						}
					}
				}
			}

			// With at most one linked port on the side, there is nothing to stagger.
			if (count <= 1)
			{
				return len;
			}

			// now keep the link path from crossing a node
			RectangleF bounds = to.ParentNode.Bounds;
			InflateRect(ref bounds, len, len);

			PointF ourPt = this.Center;

			bool ishorzGap = true;
			if (gennode != null)
			{
				ishorzGap = (gennode.Orientation == Orientation.Horizontal);
			}
			else if (ubNode != null)
			{
				ishorzGap = (ubNode.Orientation == Orientation.Horizontal);
			}
			float dim = len; // also used for shift amount
			// The port's height (or width) is the band within which the other port counts as level
			// with this one; inside it, neither branch runs and dim stays len.
			float hvdim = ishorzGap ? this.Height : this.Width;
			if ((ishorzGap && otherPt.Y < ourPt.Y - hvdim) || (!ishorzGap && otherPt.X < ourPt.X - hvdim))
			{
				// With the other port above, earlier ports get shorter segments; for example, len
				// 10, step 8, i 0 gives 10 + 0 + 4 = 14.
				dim = len + (i * stepsize) + stepsize / 2;
				if (ishorzGap)
				{
					if (IntersectsLineSegment(bounds, ourPt, new PointF(ourPt.X + (leftside ? -dim : dim), ourPt.Y)))
					{
						return len;
					}
				}
				if (!ishorzGap)
				{
					if (IntersectsLineSegment(bounds, ourPt, new PointF(ourPt.X, ourPt.Y + (leftside ? -dim : dim))))
					{
						return len;
					}
				}
			}
			else if ((ishorzGap && otherPt.Y > ourPt.Y + hvdim) || (!ishorzGap && otherPt.X > ourPt.X + hvdim))
			{
				// With the other port below, the order reverses; for example, len 10, step 8,
				// count 3, i 0 gives 10 + 2 × 8 = 26. A segment that would cross the grown node
				// falls back to len.
				dim = len + (count - 1 - i) * stepsize;
				if (ishorzGap)
				{
					if (IntersectsLineSegment(bounds, ourPt, new PointF(ourPt.X + (leftside ? -dim : dim), ourPt.Y)))
					{
						return len;
					}
				}
				if (!ishorzGap)
				{
					if (IntersectsLineSegment(bounds, ourPt, new PointF(ourPt.X, ourPt.Y + (leftside ? -dim : dim))))
					{
						return len;
					}
				}
			}

			return dim;
		}

		/// <summary>
		/// Grows the rectangle by w on both left and right and by h on both top and bottom; for
		/// example, x 0 and width 10 inflated by 5 become x −5 and width 20.
		/// </summary>
		private static void InflateRect(ref RectangleF a, float w, float h)
		{
			a.X = a.X - w;
			a.Width = a.Width + w * 2;
			a.Y = a.Y - h;
			a.Height = a.Height + h * 2;
		}

		//
		// whether or not the line segment intersects the given rectangle
		//
		private static bool IntersectsLineSegment(RectangleF rect, PointF p1, PointF p2)
		{
			if (p1.X == p2.X)
			{ // vertical
				return (rect.Left <= p1.X && p1.X <= rect.Right && Math.Min(p1.Y, p2.Y) <= rect.Bottom && Math.Max(p1.Y, p2.Y) >= rect.Top);
			}
			if (p1.Y == p2.Y)
			{ // horizontal
				return (rect.Top <= p1.Y && p1.Y <= rect.Bottom && Math.Min(p1.X, p2.X) <= rect.Right && Math.Max(p1.X, p2.X) >= rect.Left);
			}
			if (ContainsRect(rect, p1))
			{
				return true;
			}
			if (ContainsRect(rect, p2))
			{
				return true;
			}
			if (IntersectingLines(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), p1, p2))
			{
				return true; // top edge
			}
			if (IntersectingLines(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), p1, p2))
			{
				return true; // right edge
			}
			if (IntersectingLines(new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom), p1, p2))
			{
				return true; // bottom edge
			}
			if (IntersectingLines(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Top), p1, p2))
			{
				return true; // left edge
			}
			return false;
		}

		//
		// whether or not the given Point is inside the given rectangle
		//
		private static bool ContainsRect(RectangleF a, PointF b)
		{
			// Edges count as inside.
			return (a.X <= b.X && b.X <= a.X + a.Width && a.Y <= b.Y && b.Y <= a.Y + a.Height);
		}

		//
		// whether or not these Lines intersect
		//
		private static bool IntersectingLines(PointF a1, PointF a2, PointF b1, PointF b2)
		{
			// Each segment's endpoints must not lie strictly on the same side of the other
			// segment; a product of 0 means touching, which counts as intersecting.
			return ComparePointWithLine(a1, a2, b1) * ComparePointWithLine(a1, a2, b2) <= 0 && ComparePointWithLine(b1, b2, a1) * ComparePointWithLine(b1, b2, a2) <= 0;
		}

		//
		// which side of the given Line the given Point lies on
		// left: -1
		// on the Line: 0
		// right: 1
		//
		private static int ComparePointWithLine(PointF a1, PointF a2, PointF p)
		{
			float vix = a2.X - a1.X, viy = a2.Y - a1.Y;
			float vpx = p.X - a1.X, vpy = p.Y - a1.Y;
			float cp = vpx * viy - vpy * vix;
			if (cp == 0)
			{
				cp = vpx * vix + vpy * viy; // decide order
				if (cp > 0)
				{
					vpx -= vix;
					vpy -= viy;
					cp = vpx * vix + vpy * viy; // decide ends
					if (cp < 0) cp = 0;
				}
			}

			if (cp < 0) 
			{ 
				return -1;
			}
			else
			{ 
				return cp > 0 ? 1 : 0;
			}
		}

		#endregion
		
		/// <summary>
		/// Public mutable statics: the valid colour is the starting m_backColor, and the invalid
		/// colour is drawn whenever the port is disabled.
		/// </summary>
		public static Color VALID_BACK_COLOR = Color.FromArgb(204,204,204);
		public static Color INVALID_BACK_COLOR = Color.FromArgb(51,51,51);
		//====================================================
		//	private class
		//====================================================
		private class DiagramPortLabel : GoGeneralNodePortLabel
		{
			/// <summary>
			/// Holds the point-unit font that InitializeWidget stores before Font may be replaced
			/// by the pixel-unit version.
			/// </summary>
			private Font m_pointFont;
			public Font PointFont
			{
				get { return m_pointFont; }
				set { m_pointFont = value; }
			}
			
			private readonly int MAX_WIDTH;
			
			public DiagramPortLabel() : base()
			{
				this.StringTrimming = StringTrimming.EllipsisWord;
				MAX_WIDTH = 495;
			}

			/// <summary>
			/// Caps only the width at MAX_WIDTH, so a requested 600 × 12 becomes 495 × 12; a long
			/// label is then trimmed at a word with an ellipsis.
			/// </summary>
			public override void SetSizeKeepingLocation(SizeF s)
			{
				if(s.Width > MAX_WIDTH)
				{
					s.Width = MAX_WIDTH;
				}
				
				base.SetSizeKeepingLocation(s);
			}
		}
	}
}
