using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Threading;
using System.Linq;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Draw;
using Designer.Connector;
using Designer.Common;
using Designer.Sequence;
using Designer.UI;
using Designer.Database;
using Designer.Dialog.Print;

namespace Designer.Diagram
{
	/// <summary>
	/// Abstract base for a sheet view. Many members are virtual defaults that return true, false or
	/// null or do nothing, such as the paste, duplicate, group, save and load operations and
	/// CreateToolBar, and PrintKey returns an empty string; a concrete sheet view overrides the
	/// ones it supports. Sequence callbacks arrive through ISequenceObserver.
	/// </summary>
	abstract class DesignerDrawView : GoDrawView, ISequenceObserver
	{
		#region Const frag

		/// <summary>
		/// Tags stored in PostRequestInfo.Tag. OnTimedEvent compares them as strings to choose the
		/// deferred action, so each tag must differ from the others.
		/// </summary>
		private const string						POST_REQ_TAG_DROP_EVENT						= "drop_event";
		private const string						POST_REQ_TAG_FOCUS							= "focus";
		
		/// <summary>
		/// OnTimedEvent expects a MessageInfo in PostRequestInfo.Info for this tag and shows it
		/// through OpenMessage.
		/// </summary>
		public const string							POST_REQ_TAG_OPEN_MESSAGE					= "open_message";

		/// <summary>
		/// Keys of the print-settings dictionary. ConvertPrintInfoToDictionary writes these keys,
		/// ConvertDictionaryToPrintInfo reads them, and Print serializes the dictionary into the
		/// preference stored under PrintKey. Renaming a key stops earlier saved settings from
		/// loading, because the reader requires every key to be present.
		/// </summary>
		public const string							PRINT_PAPER_NAME							= "paper_name";
		public const string							PRINT_WIDTH									= "width";
		public const string							PRINT_HEIGHT								= "height";
		public const string							PRINT_PAPER_RAW_KIND						= "raw_kind";
		public const string							PRINT_LANDSCAPE								= "landscape";
		public const string							PRINT_MARGIN_TOP							= "margin_top";
		public const string							PRINT_MARGIN_LEFT							= "margin_left";
		public const string							PRINT_MARGIN_BOTTOM							= "margin_bottom";
		public const string							PRINT_MARGIN_RIGHT							= "margin_right";
		public const string							PRINT_COLOR_PRINT							= "color_print";
		public const string							PRINT_FIT									= "fit";
		public const string							PRINT_MILLIMETER							= "millimeter";
		public const string							PRINT_PRINTER_NAME							= "printer_name";

		/// <summary>
		/// Hints passed to Document.RaiseChanged by SetSheetColor, SetSheetLabel, SetSheetImage and
		/// SetSheetLayer. UndoRedoChangeValue matches e.Hint against them to choose the helper that
		/// restores the value, so the four values must stay distinct.
		/// </summary>
		private const int							CHANGED_HINT_SCENE_CHANGED_BACKGROUND_COLOR	= 10500;
		private const int							CHANGED_HINT_SHEET_LABEL_CHANGED			= 10501;
		private const int							CHANGED_HINT_SCENE_CHANGED_IMAGE			= 10502;
		private const int							CHANGED_HINT_SHEET_LAYER_CHANGED			= 10503;

		#endregion
		#region Member variable

		/// <summary>
		/// The database key given to the constructor. DatabaseInfo uses it on every read to look up
		/// this sheet's DBSheet record.
		/// </summary>
		private string								m_dbKey										= string.Empty;
		private DesignerViewManager					m_viewManager								= null;
		private DesignerOverview					m_overview									= null;
        private DesignerToolBar                     m_toolBar                                   = null;
		/// <summary>
		/// Stays true until the first OnPaint, which uses it to scroll the view to the sheet's
		/// location once.
		/// </summary>
		private bool								m_firstPaint								= true;
		/// <summary>
		/// True only while base.PrintDocumentPage runs. It makes IsPrinting report false during
		/// that call.
		/// </summary>
		private bool								m_printing									= false;
		/// <summary>
		/// Non-null and undisposed only inside Print's using block. PrintDocumentSize and
		/// PrintDocumentTopLeft test IsDisposed, so after the dialog closes they fall back to the
		/// base geometry even though the field still holds the disposed dialog.
		/// </summary>
		private PrintSetupDialog					m_printSetupDialog							= null;
		/// <summary>
		/// Set by SetSheetMode for "editing_sheet_image". It is cleared by Escape in OnKeyDown, or
		/// by NotifySelectObject once the image node leaves the selection.
		/// </summary>
		private bool								m_imageEditing								= false;
        private bool                                m_isEditStatus                              = true;
        private List<string>                        m_waitRequestIDList                         = new List<string>();
        /// <summary>
        /// Loaded from the Designer:Sheet:SnapToGrid preference in Initialize and
        /// NotifySetPreference. UpdateSheet, FindPoint and the arrow-key step size all read it.
        /// </summary>
        private bool                                m_sheetSnapToGrid                           = true;
        /// <summary>
        /// A WinForms timer, so its Tick runs on the UI thread. It is used as a one-shot:
        /// PostRequest starts it and OnTimedEvent stops it first.
        /// </summary>
        private System.Windows.Forms.Timer			m_timer										= null;
        private AudioFlowViewController             m_audioFlowViewController                   = null;
        private CurtainViewController               m_curtainViewController                     = null;
        /// <summary>
        /// A single pending request, not a queue. A second PostRequest before the tick replaces the
        /// first, and OnTimedEvent sets the slot back to null after handling it.
        /// </summary>
        private PostRequestInfo						m_postRequestInfo							= null;
        /// <summary>
        /// Reentrancy guard for OnPaint, reset in its finally block.
        /// </summary>
        private bool								m_Painting									= false;

		#endregion
		#region Properties

		public virtual string DatabaseKey
		{
			get
			{
				return m_dbKey;
			}
		}

		public virtual DBSheet DatabaseInfo
		{
			get
			{
				// Looked up on every access rather than cached. Callers in this class test the
				// result for null before using it.
				return DesignerDatabaseInstance.instance().GetSupportedSheet( DatabaseKey );
			}
		}

		public string UniqueID
		{
			get
			{
				// Returns an empty string when the document is not a DesignerDocument. Every
				// notification key "sheet_uniq_id" in this class takes its value from here.
				DesignerDocument sheetDoc = Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return string.Empty;
				}

				return sheetDoc.SheetUniqueID;
			}
		}

		public string Label
		{
			get
			{
				DesignerDocument sheetDoc = Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return "";
				}

				return sheetDoc.SheetLabel;
			}
			set
			{
				// Does nothing without a DesignerDocument or when the label is unchanged. Unlike
				// SetSheetLabel, it raises no document change, so this assignment is not recorded
				// for undo.
				DesignerDocument sheetDoc = Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return;
				}

				if( sheetDoc.SheetLabel == value )
				{
					return;
				}

				sheetDoc.SheetLabel = value;

				//--------------------------------
				// notify
				//--------------------------------
				Dictionary<string, object> key = new Dictionary<string, object>();
				// GetNotifyInfo runs after the label has been stored, so the payload already
				// carries the new label.
				key.Add( "sheet_uniq_id", UniqueID );
				ConnectorInterface.notify(
					"designer_notify_set_sheet_label",
					key,
					new List<Dictionary<string, object>>() {
						GetNotifyInfo(),
					}
				);
			}
		}

		public ImageNode ImageNode
		{
			get
			{
				// The sheet's background image node held by the DesignerDocument. Image and
				// ImageName below return null or an empty string when it is absent.
				DesignerDocument sheetDoc = Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return null;
				}

				return sheetDoc.SheetImage;
			}
		}

		public Image Image
		{
			get
			{
				if( ImageNode == null )
				{
					return null;
				}

				return ImageNode.Image;
			}
		}

		public string ImageName
		{
			get
			{
				if( ImageNode == null )
				{
					return "";
				}

				return ImageNode.ImagePath;
			}
		}

		public bool ImageEditable
		{
			get
			{
				return m_imageEditing;
			}
		}

		public string Layer
		{
			get
			{
				DesignerDocument sheetDoc = Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return "";
				}

				return sheetDoc.SheetLayer;
			}
		}

		public IntPtr OverViewHandle
		{
			get
			{
				// Returns IntPtr.Zero once Dispose has released the overview. Reading Handle on a
				// live overview creates its window handle if it does not exist yet.
				IntPtr val = IntPtr.Zero;
				if( m_overview != null )
				{
					val = m_overview.Handle;
				}

				return val;
			}
		}

        public DesignerToolBar ToolBar
        {
            get
            {
                return m_toolBar;
            }
        }

        public AudioFlowViewController AudioFlowViewController
        {
            get
            {
                return m_audioFlowViewController;
            }
        }

        public CurtainViewController CurtainViewController
        {
            get
            {
                return m_curtainViewController;
            }
        }

		public DesignerViewManager ViewManager
		{
			get
			{
				return m_viewManager;
			}
		}

        public override SizeF DocumentSize
        {
            get
            {
                // A fixed extent taken from constants, whatever the content. DocumentTopLeft and
                // DocumentBottomRight are derived from the same constants.
                return DNVAL.SHEET_SIZE;
            }
        }

        public override PointF DocumentTopLeft
        {
            get
            {
                return DNVAL.SHEET_TOPLEFT_LOCATION;
            }
        }

        public virtual PointF DocumentBottomRight
        {
            get
            {
                // With a non-negative top-left, the corner is size minus offset; for example, a
                // width of 1000 and X 100 give 900. With a negative top-left, the offset is added:
                // a width of 1000 and X -200 give 800.
                if( 0 <= DocumentTopLeft.X && 0 <= DocumentTopLeft.Y )
                {
                    return new PointF( DocumentSize.Width - DocumentTopLeft.X, DocumentSize.Height - DocumentTopLeft.Y );
                }
                else
                {
                    return new PointF( DocumentSize.Width + DocumentTopLeft.X, DocumentSize.Height + DocumentTopLeft.Y );
                }
            }
        }

        public override SizeF GridCellSize
        {
            get
            {
                return DNVAL.SHEET_GRID_SIZE;
            }
        }

		public override float DocScale
		{
			get
			{
				// The public scale is the base scale divided by an adjustment constant, so
				// callers, the zoom notification and GetZoom all see 1.0 at normal size while
				// GoDiagram renders at the adjusted scale.
				return base.DocScale / DNVAL.SHEET_SCALE_ADJUSTED_VALUE;
			}
			set
			{
				// Read before clamping, so the comparison below is between user-facing values.
				float lastValue = DocScale;

				// Clamps to the range 0.25 to 3.0; for example, 5 becomes 3.0 and 0.1 becomes
				// 0.25.
				value = Math.Min( 3.0f, value );	// Max 300%
				value = Math.Max( 0.25f, value );	// Min 025%

				base.DocScale = value * DNVAL.SHEET_SCALE_ADJUSTED_VALUE;

				// The rulers receive the adjusted base scale, so their ticks match what is drawn.
				VerticalRuler.DocScale = base.DocScale;
				HorizontalRuler.DocScale = base.DocScale;

				//--------------------------------
				// notify
				//--------------------------------
				if( lastValue != value )
				{
					// Sent only when the clamped value differs. ZoomIn at 300% clamps back to 3.0
					// and sends nothing.
					Dictionary<string, object> info = new Dictionary<string, object>() {
						{ "sheet_uniq_id", UniqueID },
						{ "sheet_type", GetSheetType() },
						{ "sheet_zoom", value },
					};
					ConnectorInterface.notify(
						"designer_notify_set_sheet_zoom",
						new Dictionary<string, object>(),
						new List<Dictionary<string, object>> {
							info,
						}
					);
				}
			}
		}

		public virtual string Mode
		{
			get
			{
				// Image editing takes priority over the tool type. The Tool setter and
				// SetSheetMode compare this string before and after a change to decide whether to
				// notify.
				if( m_imageEditing )
				{
					return "editing_sheet_image";
				}
				else if( Tool is LineDrawingTool )
				{
					return "drawing_line";
				}
				else if( Tool is PolygonDrawingTool )
				{
					return "drawing_polygon";
				}

				return "selecting";
			}
		}

		public override IGoTool Tool
		{
			get
			{
				return base.Tool;
			}
			set
			{
				// Mode depends on the tool type, so it is sampled before and after the assignment.
				// Only a real mode change sends designer_notify_set_sheet_mode.
				string lastMode = Mode;
				base.Tool = value;

				//--------------------------------
				// notify
				//--------------------------------
				if( Mode != lastMode )
				{
					Dictionary<string, object> key = new Dictionary<string, object>();
					key.Add( "sheet_uniq_id", UniqueID );
					ConnectorInterface.notify(
						"designer_notify_set_sheet_mode",
						key,
						new List<Dictionary<string, object>>() {
							GetNotifyInfo(),
						}
					);
				}
			}
		}

		protected virtual string PrintKey
		{
			get
			{
				return string.Empty;
			}
		}

		public override SizeF PrintDocumentSize
		{
			get
			{
				// While the print setup dialog is open, the printable area follows the dialog's
				// fit choice instead of the base view's.
				if( m_printSetupDialog != null &&
					m_printSetupDialog.IsDisposed == false )
				{
					if( m_printSetupDialog.AutoFit == true )
					{
						// With auto-fit, the area runs from PrintDocumentTopLeft to the
						// bottom-right of the content bounds; for example, bounds at (0,0) with
						// size 300x200 and top-left (0,0) give 300x200.
						RectangleF bounds  = ComputeDocumentBounds();
						PointF bottomRight = new PointF( bounds.X + bounds.Width, bounds.Y + bounds.Height );
						PointF topLeft     = PrintDocumentTopLeft;
						SizeF  size		   = GoTool.SubtractPoints( bottomRight, topLeft );
						// A 0 by 0 size becomes 1 by 1, which keeps the paper-to-area ratios in
						// PrintDocumentPage finite.
						if( size == SizeF.Empty )
						{
							size.Width  = 1;
							size.Height = 1;
						}
						return size;
					}
					else
					{
						// Without fit, a temporary GoSheet is laid out from the dialog's page
						// settings at PrintScale, and its margin rectangle becomes the printed
						// area, so exactly one page's margins are printed.
						GoSheet sheet = new GoSheet();
						sheet.UpdateBounds( m_printSetupDialog.Document.DefaultPageSettings, PrintScale );
						RectangleF rect = sheet.MarginBounds;
						return new SizeF( rect.Width, rect.Height );
					}
				}

				return base.PrintDocumentSize;
			}
		}

		public override PointF PrintDocumentTopLeft
		{
			get
			{
				if( m_printSetupDialog != null &&
					m_printSetupDialog.IsDisposed == false )
				{
					if( m_printSetupDialog.AutoFit == true )
					{
						// With auto-fit, content at negative coordinates is included only when the
						// view shows negative coordinates; otherwise the area starts at the
						// origin.
						if( ShowsNegativeCoordinates )
						{
							return ComputeDocumentBounds().Location;
						}

						return new PointF();
					}
					else
					{
						GoSheet sheet = new GoSheet();
						sheet.UpdateBounds( m_printSetupDialog.Document.DefaultPageSettings, PrintScale );
						RectangleF rect = sheet.MarginBounds;
						return new PointF( rect.X, rect.Y );
					}
				}

				return base.PrintDocumentTopLeft;
			}
		}

		public override bool IsPrinting
		{
			get
			{
				// Reports false while this view is printing a page itself, so code that consults
				// IsPrinting during that call sees screen behaviour; at other times it defers to
				// the base.
				return m_printing ? false : base.IsPrinting;
			}
		}

		public List<string> WaitRequestIDList
		{
			get
			{
				return m_waitRequestIDList;
			}
		}

        /// <summary>
        /// Setting a different value sends designer_notify_set_sheet_edit_status carrying the new
        /// state. CanEditSheet reads the same field.
        /// </summary>
        protected virtual bool EditStatus
        {
            set
            {
                if( m_isEditStatus != value )
                {
                    m_isEditStatus = value;

                    //--------------------------------
                    // notify
                    //--------------------------------
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add( "sheet_uniq_id", UniqueID );
                    ConnectorInterface.notify(
                        "designer_notify_set_sheet_edit_status",
                        key,
                        new List<Dictionary<string, object>>() {
						    GetNotifyInfo(),
					    }
                    );
                }
            }
            get
            {
                return m_isEditStatus;
            }
        }

        public bool SheetSnapToGrid
        {
            get
            {
                return m_sheetSnapToGrid;
            }
        }
		
		//--------
		// Thread unsafety data

		protected bool		PostRequest( PostRequestInfo info )
		{
			// Queues info for OnTimedEvent about 10 ms later on the UI thread. It returns false
			// for null info or after Dispose has released the timer; otherwise it overwrites any
			// request that is still pending.
			if( info == null )
			{
				return false;
			}

			if( m_timer == null )
			{
				return false;
			}

			m_postRequestInfo = info;

			m_timer.Start();

			return true;
		}

		protected PostRequestInfo PostRequestInfo
		{
			get
			{
				return m_postRequestInfo;
			}
		}
        #endregion
		#region Constructors/Destructor

        public DesignerDrawView( string dbKey, DesignerViewManager viewManager ) : base( )
        {
        	// Creates the control and its window handle before the rest of the construction, so
        	// Handle is valid for the overview setup and later notifications.
        	CreateControl();

            m_dbKey                                     = dbKey;
			m_viewManager								= viewManager;

            // Writes the base scale directly, bypassing the DocScale setter, so the view starts at
            // a public scale of 1.0 without sending a zoom notification.
            base.DocScale                               = DNVAL.SHEET_SCALE_ADJUSTED_VALUE;
            ResizeHandleSize                            = new SizeF( 5.0f, 5.0f );
            ResizeHandlePenWidth                        = 1;

			// The overview draws this view (Observed) and shares its background colour.
			// GetNotifyInfo reports its handle as the bird's-eye window.
			m_overview                                  = new DesignerOverview();
			m_overview.BackColor                        = BackColor;
			m_overview.BorderStyle                      = BorderStyle.None;
			m_overview.Observed							= this;

			// The timer is created stopped; only PostRequest starts it.
			m_timer										= new System.Windows.Forms.Timer();
			m_timer.Interval							= 10;
			m_timer.Tick								+= new EventHandler( OnTimedEvent ); 
		}

		protected override void Dispose( bool disposing )
		{
			// Releases the owned overview, print dialog and timer and sets each to null, so
			// OverViewHandle and PostRequest see that they are gone.
			if( disposing )
			{
				if( m_overview != null )
				{
					m_overview.Dispose();
					m_overview							= null;
				}

				if( m_printSetupDialog != null )
				{
					m_printSetupDialog.Dispose();
					m_printSetupDialog					= null;
				}

				if( m_timer != null )
				{
					// Removing a newly built handler works because delegates compare equal by
					// target and method.
					m_timer.Tick						-= new EventHandler( OnTimedEvent ); 
					m_timer.Dispose();
					m_timer								= null;
				}
			}

			base.Dispose( disposing );
		}

		#endregion
		#region Methods

		public virtual void Initialize( Dictionary<string, object> info )
        {
			// Returns without configuring rulers, toolbar or tools unless Document is a
			// DesignerDocument, so Document must be set before this call.
			DesignerDocument sheetDoc = Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return;
			}

			if( info != null )
			{
				// Each key is optional, and an absent key keeps the document's current value.
				if( info.ContainsKey( "sheet_uniq_id" ) == true	)
				{
					sheetDoc.SheetUniqueID = info[ "sheet_uniq_id" ].ToString();
				}
				if( info.ContainsKey( "name" ) == true	)
				{
					// Goes through the Label setter, so a changed name also sends
					// designer_notify_set_sheet_label.
					Label = info[ "name" ].ToString();
				}
				if( info.ContainsKey( "background_color" ) == true	)
				{
					// The parsed colour goes to both the document paper and the control, so the
					// overview and printing, which read BackColor, match the sheet.
					Color temp = Color.Empty;
					temp = DesignerColor.SimpleStringParse( temp, info[ "background_color" ].ToString() );
					Document.PaperColor				= temp;
					BackColor						= temp;
				}
				if( info.ContainsKey( "sheet_layer" ) == true	)
				{
					sheetDoc.SheetLayer				= info[ "sheet_layer" ].ToString();
				}
			}

			// Starting step for arrow-key moves. UpdateSheet later resets both steps to one grid
			// width, or to 1 when snapping is off.
			ArrowMoveLarge								= ( int )DNVAL.SHEET_GRID_SIZE.Width;
            ArrowMoveSmall                              = ( int )DNVAL.SHEET_GRID_SIZE.Width;
			ExternalDragDropsOnEnter					= false;
			BorderStyle									= BorderStyle.None;
			ContextClickSingleSelection					= false;
			DragsRealtime								= false;
			PortGravity									= 36;

            //--------
            // ruler

			Font rulerFont;
			// The ruler font is defined in points and converted to pixels for the ruler controls.
			FontConvertion.ConvertUnitPt2Pix( DNVAL.SHEET_RULER_FONT, out rulerFont );

			// One mark array shared by both rulers.
			GoRulerMark[] marks							= new GoRulerMark[]
														{
															new GoRulerMark( 0,      1, true ),
															new GoRulerMark( 0.3f,   1, true ),
															new GoRulerMark( 0.5f,   1, false ),
															new GoRulerMark( 0.7f,   1, false ),
															new GoRulerMark( 0.8f,   1, false ),
														};

			VerticalRuler.Font							= rulerFont;
			VerticalRuler.Marks							= marks;
			VerticalRuler.Width							= DNVAL.SHEET_RULER_WIDTH;
			VerticalRuler.BackColor						= Color.Gray;
			VerticalRuler.ForeColor						= Color.White;
			VerticalRuler.BorderStyle					= BorderStyle.None;

            HorizontalRuler.Font						= rulerFont;
			HorizontalRuler.Marks						= marks;
			HorizontalRuler.Height						= DNVAL.SHEET_RULER_WIDTH;
			HorizontalRuler.BackColor					= Color.Gray;
			HorizontalRuler.ForeColor					= Color.White;
			HorizontalRuler.BorderStyle					= BorderStyle.None;

			HorizontalRulerMouseCursor.ForeColor		= Color.White;
			VerticalRulerMouseCursor.ForeColor			= Color.White;
			LeftObjectCursor.ForeColor					= Color.White;
			HorizontalCenterObjectCursor.ForeColor		= Color.White;
			RightObjectCursor.ForeColor					= Color.White;
			TopObjectCursor.ForeColor					= Color.White;
			VerticalCenterObjectCursor.ForeColor		= Color.White;
			BottomObjectCursor.ForeColor				= Color.White;

			TopLeftCorner.BackColor						= Color.Gray;

			//--------
			// tool bar
			m_toolBar									= CreateToolBar();
			if( m_toolBar != null )
			{
				m_toolBar.Location						= new Point( LeftBar.Right + 5, TopBar.Bottom + 5 );
				Controls.Add( m_toolBar );
			}

            //--------
            // audio controller
            m_audioFlowViewController                   = CreateAudioFlowViewController();

            //--------
            // curtain controller
            m_curtainViewController                   = CreateCurtainViewController();

            //--------
            // tool-tip

			ToolTip.ShowAlways							= true;
            // Tooltips appear at once and stay 1.5 seconds, because ShowToolTipObject and
            // ShowToolTipPort pass AutoPopDelay as the display time.
            ToolTip.InitialDelay						= 0;
            ToolTip.AutoPopDelay						= 1500;
			ToolTip.ReshowDelay							= 0;

			//--------
			// preference

			if( bool.TryParse( GlobalTemporaryInstance.instance().PreferenceData.GetValue( "Designer:Sheet:SnapToGrid" ).ToString(), out m_sheetSnapToGrid ) == false )
			{
				// Any value other than "true" or "false" turns snapping on. bool.TryParse has
				// already written false, so the explicit true is needed.
				m_sheetSnapToGrid						= true;
			}

			//--------
			// update

			UpdateSheet();

			//--------
			// tool replacement

			ReplaceMouseTool( typeof( GoDrawToolDragging ),	new DesignerDragTool( this ) );
			// Swaps GoDiagram's stock dragging, linking, relinking, selecting, rubber-band and
			// resizing tools for designer tools bound to this view. It runs after UpdateSheet has
			// set the grid snapping that those tools move with.
			ReplaceMouseTool( typeof( GoToolLinkingNew ),	new DesignerNewLinkingMultiTool( this ) );
			ReplaceMouseTool( typeof( GoToolRelinking ),	new DesignerRelinkingTool( this ) );
			ReplaceMouseTool( typeof( GoToolSelecting ),	new DesignerSelectTool( this ) );
			ReplaceMouseTool( typeof( GoDrawToolRubberBanding ),	new DesignerRubberBandingTool( this ) );
			ReplaceMouseTool( typeof( GoDrawToolResizing ),	new DesignerResizingTool( this ) );
		}

        public virtual bool UpdateToolBarStatus()
        {
            if( m_toolBar != null )
            {
                // Refreshes the toolbar's button states when a toolbar exists, and always returns
                // true.
                m_toolBar.UpdateStatus();
            }

            return true;
        }

        public virtual bool AddedObject( IDesignerObject dobj )
		{
			// Hooks called when a designer object is added or removed. The base accepts both and
			// does nothing.
			return true;
		}

		public virtual bool DeletedObject( IDesignerObject dobj )
		{
			return true;
		}

		public virtual bool SetStyleForDatabase()
		{
			// Copies the view's BackColor into the sheet's database record, and returns false when
			// the database has no record for DatabaseKey.
			DBSheet dbSheet												= DatabaseInfo;
			if( dbSheet == null )
			{
				return false;
			}

			dbSheet.BackColor											= BackColor;

			return true;
		}

		public virtual bool SaveStyle( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			//------------------------------
			// param check

			if( key == null || vals == null )
			{
				return false;
			}

			// With an object_uniq_id the style is saved for that object; without one, or with an
			// empty one, it is saved for the sheet.
			string uniqueID												= string.Empty;
			if( key.ContainsKey( "object_uniq_id" ) == true )
			{
				uniqueID												= key[ "object_uniq_id" ].ToString();
			}

			if( uniqueID != string.Empty )
			{
				// Only the current selection is searched, so an unselected object with that id
				// makes the call return false.
				foreach( GoObject obj in Selection )
				{
					IDesignerObject doj									= obj as IDesignerObject;
					if( doj == null )
					{
						continue;
					}

					if( doj.UniqueID != uniqueID )
					{
						continue;
					}

					DBObject dbObj										= doj.DatabaseInfo;
					if( dbObj == null )
					{
						continue;
					}

					// If the object cannot copy its style into its database record, nothing is
					// saved and false is returned.
					if( doj.SetStyleForDatabase() == false )
					{
						return false;
					}

					// Returns the first matching object's save result and stops. Matches without
					// database info are skipped, and if none is usable the loop falls through to
					// false.
					return dbObj.SaveStyle();
				}

				return false;
			}

			// Sheet branch: copies the style into the record through SetStyleForDatabase, then
			// saves it.
			DBSheet dbSheet												= DatabaseInfo;
			if( dbSheet == null )
			{
				return false;
			}

			if( SetStyleForDatabase() == false )
			{
				return false;
			}

			return dbSheet.SaveStyle();
		}

		public virtual bool LoadStyle( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			//------------------------------
			// param check

			if( key == null || vals == null )
			{
				return false;
			}

			string uniqueID												= string.Empty;
			if( key.ContainsKey( "object_uniq_id" ) == true )
			{
				uniqueID												= key[ "object_uniq_id" ].ToString();
			}

			if( uniqueID != string.Empty )
			{
				foreach( GoObject obj in Selection )
				{
					IDesignerObject doj									= obj as IDesignerObject;
					if( doj == null )
					{
						continue;
					}

					// Unlike SaveStyle, objects that are not self-contained are skipped here.
					if( doj.IsSelfContained == false )
					{
						continue;
					}

					if( doj.UniqueID != uniqueID )
					{
						continue;
					}

					DBObject dbObj										= doj.DatabaseInfo;
					if( dbObj == null )
					{
						// A matching object without database info ends the call with false instead
						// of moving on to later matches, which is another difference from
						// SaveStyle.
						return false;
					}

					return dbObj.LoadStyle();
				}

				return false;
			}

			DBSheet dbSheet												= DatabaseInfo;
			if( dbSheet == null )
			{
				return false;
			}

			return dbSheet.LoadStyle();
		}

		//--------
		// information

		public virtual string GetObjectDispMode()
		{
			// Base display mode is an empty string. The transmitter and receiver label searches
			// compare objects' ObjectDispMode with it, and new transmitters and receivers are
			// created with it.
			return "";
		}

		public virtual string GetSheetName()
		{
			if( DatabaseInfo != null )
			{
				// Name and type come from the sheet's database record, or an empty string when
				// there is none.
				return DatabaseInfo.Name;
			}

			return "";
		}

		public virtual string GetSheetType()
		{
			if( DatabaseInfo != null )
			{
				return DatabaseInfo.Type;
			}

			return "";
		}

		public virtual Dictionary<string, object> GetNotifyInfo()
		{
			// Reading Handle can throw, for example on a disposed control; both handles then fall
			// back to IntPtr.Zero instead of failing the notification.
			IntPtr	handle												= IntPtr.Zero;
			IntPtr	overViewHandle										= IntPtr.Zero;
			try
			{
				handle														= Handle;
				overViewHandle												= OverViewHandle;
			}
			catch( Exception )
			{
				handle														= IntPtr.Zero;
				overViewHandle												= IntPtr.Zero;
			}

			// The standard sheet payload used by most sheet notifications. label_num_max is 48,
			// the same limit SetSheetLabel truncates to, and image is an empty string when there
			// is no image, otherwise DesignerImage's Base64 text.
			Dictionary<string, object> info = new Dictionary<string, object>() {
				{ "sheet_uniq_id",					UniqueID },
				{ "sheet_type",						GetSheetType() },
				{ "sheet_name",						GetSheetName() },
				{ "sheet_mode",						Mode },
				{ "sheet_window_handle",			handle },
				{ "sheet_birds_eye_window_handle",	overViewHandle },

				{ "label",							Label },
				{ "label_num_max",					48 },

				{ "background_color",				DesignerColor.SimpleString( BackColor ) },
				{ "image",							( Image == null ? "" : DesignerImage.Base64String( Image ) ) },
				{ "image_name",						ImageName },

				{ "sheet_layer",					Layer },
                { "sheet_edit_status",              EditStatus },
			};

			return info;
		}

		public virtual bool IsExistObject( string uid )
		{
			// True exactly when GetObject finds an object with this id.
			if( GetObject( uid ) == null )
			{
				return false;
			}

			return true;
		}

		public virtual IDesignerObject GetObject( string uid )
		{
			// A linear search of every IDesignerObject in the document that returns the first one
			// whose UniqueID equals uid. It returns null without a DesignerDocument or when
			// nothing matches.
			DesignerDocument sheetDoc = Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return null;
			}

			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerObject ) ) )
			{
				IDesignerObject dobj									= obj as IDesignerObject;
				if( dobj == null )
				{
					continue;
				}

				if( dobj.UniqueID == uid )
				{
					return dobj;
				}
			}

			return null;
		}

		//--------
		// menu

		public virtual bool ZoomIn()
		{
			// Steps the public scale by 0.25, for example from 1.0 to 1.25. The setter's clamp
			// stops it at 3.0.
			float newScale										= DocScale;
			newScale											+= 0.25f;
			SetZoom( newScale );
			return true;
		}

		public virtual bool ZoomOut()
		{
			// Steps down by 0.25 and stops at 0.25, for example 0.5 to 0.25 and then 0.25 again.
			float newScale										= DocScale;
			newScale											-= 0.25f;
			SetZoom( newScale );
			return true;
		}

		public virtual bool ZoomNormal()
		{
			SetZoom( 1.0f );
			return true;
		}

		public virtual bool ZoomToFit()
		{
			// Delegates to GoDiagram's RescaleToFit, which changes the scale without passing
			// through SetZoom.
			RescaleToFit();
			return true;
		}

		public bool Zoom( Dictionary<string, object> key )
		{
			// A missing "sheet_zoom" key or an unparsable value both reset the zoom to 1.0; for
			// example, "1.5" gives 150% and "abc" gives 100%.
			float zoom											= 1.0f;
			if( key.ContainsKey( "sheet_zoom" ) == true )
			{
				if( float.TryParse( key[ "sheet_zoom" ].ToString(), out zoom ) )
				{
					SetZoom( zoom );
				}
				else
				{
					SetZoom( 1.0f );
				}
			}
			else
			{
				SetZoom( zoom );
			}

			return true;
		}

		public virtual bool SetZoom( float scale )
		{
			// Goes through the DocScale setter, so the value is clamped, the rulers follow, and a
			// change is notified.
			DocScale											= scale;
			return true;
		}

		public virtual bool AlignLeftSides( GoCollection col = null )
		{
			// Each alignment refuses when CanLocationAlign does: an empty selection, or objects
			// from different directory paths.
			if( CanLocationAlign() == false )
			{
				return false;
			}

			if( col == null )
			{
				col												= Selection;
			}

			// An empty collection counts as success, and no transaction is opened.
			if( col.Count <= 0 )
			{
				return true;
			}

			List<GoObject> colList								= new List<GoObject>();
			float leftLocation									= 0;
			foreach( GoObject o in col )
			{
				// Ports and links are never moved by alignment; they follow their nodes.
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				// The first kept object seeds the minimum, and later objects lower it.
				if( 0 < colList.Count )
				{
					if( o.Left < leftLocation )
					{
						leftLocation							= o.Left;
					}
				}
				else
				{
					leftLocation								= o.Left;
				}

				colList.Add( o );
			}

			// One transaction wraps all moves, so a single undo reverts the whole alignment.
			StartTransaction();

			foreach( GoObject o in colList )
			{
				PointF newLocation								= o.Location;
				newLocation.X									= leftLocation;
				// DoMove passes the old and new locations, so the objects apply their own move
				// rules.
				o.DoMove( this, o.Location, newLocation );
			}

			FinishTransaction( "Align Left Sides" );

			return true;
		}

		public virtual bool AlignHorizontalCenters( GoCollection col = null )
		{
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			if( col == null )
			{
				col												= Selection;
			}

			if( col.Count <= 0 )
			{
				return true;
			}

			List<GoObject> colList								= new List<GoObject>();
			float leftLocation									= 0;
			float rightLocation									= 0;
			foreach( GoObject o in col )
			{
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				if( 0 < colList.Count )
				{
					if( o.Left < leftLocation )
					{
						leftLocation							= o.Left;
 					}
					if( rightLocation < o.Right )
					{
						rightLocation							= o.Right;
					}
				}
				else
				{
					leftLocation								= o.Left;
					rightLocation								= o.Right;
				}

				colList.Add( o );
			}
			// Half the combined horizontal span; for example, objects from left 10 to right 110
			// give 50.
			float horizontalLength								= ( rightLocation - leftLocation ) / 2;

			StartTransaction();

			foreach( GoObject o in colList )
			{
				PointF newLocation								= o.Location;
				// Centres each object on the span's midpoint; with the span above, a 20-wide
				// object gets X = 10 + 50 - 10 = 50.
				newLocation.X									= leftLocation + horizontalLength - ( o.Width / 2 );
				o.DoMove( this, o.Location, newLocation );
			}

			FinishTransaction( "Align Horizontal Centers" );

			return true;
		}

		public virtual bool AlignRightSides( GoCollection col = null )
		{
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			if( col == null )
			{
				col												= Selection;
			}

			if( col.Count <= 0 )
			{
				return true;
			}

			List<GoObject> colList								= new List<GoObject>();
			float rightLocation									= 0;
			foreach( GoObject o in col )
			{
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				if( 0 < colList.Count )
				{
					// Tracks the largest right edge among the kept objects.
					if( rightLocation < o.Right )
					{
						rightLocation							= o.Right;
					}
				}
				else
				{
					rightLocation								= o.Right;
				}

				colList.Add( o );
			}

			StartTransaction();

			foreach( GoObject o in colList )
			{
				PointF newLocation								= o.Location;
				// Right-aligns each object; for example, a right edge of 300 and a width of 40
				// give X 260.
				newLocation.X									= rightLocation - o.Width;
				o.DoMove( this, o.Location, newLocation );
			}

			FinishTransaction( "Align Right Sides" );

			return true;
		}

		public virtual bool AlignTops( GoCollection col = null )
		{
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			if( col == null )
			{
				col												= Selection;
			}

			if( col.Count <= 0 )
			{
				return true;
			}

			List<GoObject> colList								= new List<GoObject>();
			float topLocation									= 0;
			foreach( GoObject o in col )
			{
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				if( 0 < colList.Count )
				{
					// Tracks the smallest top edge among the kept objects.
					if( o.Top < topLocation )
					{
						topLocation								= o.Top;
					}
				}
				else
				{
					topLocation									= o.Top;
				}

				colList.Add( o );
			}

			StartTransaction();

			foreach( GoObject o in colList )
			{
				PointF newLocation								= o.Location;
				newLocation.Y									= topLocation;
				o.DoMove( this, o.Location, newLocation );
			}

			FinishTransaction( "Align Tops" );

			return true;
		}

		public virtual bool AlignVerticalCenters( GoCollection col = null )
		{
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			if( col == null )
			{
				col												= Selection;
			}

			if( col.Count <= 0 )
			{
				return true;
			}

			List<GoObject> colList								= new List<GoObject>();
			float topLocation									= 0;
			float bottomLocation								= 0;
			foreach( GoObject o in col )
			{
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				if( 0 < colList.Count )
				{
					if( o.Top < topLocation )
					{
						topLocation								= o.Top;
 					}
					if( bottomLocation < o.Bottom )
					{
						bottomLocation							= o.Bottom;
					}
				}
				else
				{
					topLocation									= o.Top;
					bottomLocation								= o.Bottom;
				}

				colList.Add( o );
			}
			// Half the combined vertical span, used in the same way as the horizontal-centre
			// alignment.
			float verticalLength								= ( bottomLocation - topLocation ) / 2;

			StartTransaction();

			foreach( GoObject o in colList )
			{
				PointF newLocation								= o.Location;
				// Centres each object vertically; for example, a span from 0 to 200 and a height
				// of 30 give Y = 0 + 100 - 15 = 85.
				newLocation.Y									= topLocation + verticalLength - ( o.Height / 2 );
				o.DoMove( this, o.Location, newLocation );
			}

			FinishTransaction( "Align Vertical Centers" );

			return true;
		}

		public virtual bool AlignBottoms( GoCollection col = null )
		{
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			if( col == null )
			{
				col												= Selection;
			}

			if( col.Count <= 0 )
			{
				return true;
			}

			List<GoObject> colList								= new List<GoObject>();
			float bottomLocation								= 0;
			foreach( GoObject o in col )
			{
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				if( 0 < colList.Count )
				{
					if( bottomLocation < o.Bottom )
					{
						bottomLocation							= o.Bottom;
					}
				}
				else
				{
					bottomLocation								= o.Bottom;
				}

				colList.Add( o );
			}

			StartTransaction();

			foreach( GoObject o in colList )
			{
				PointF newLocation								= o.Location;
				// Moves the bottom edge to the common bottom, which is the same as Y = bottom -
				// height; for example, a bottom of 400 and a height of 50 give Y 350.
				newLocation.Y									+= ( bottomLocation - ( newLocation.Y + o.Height ) );
				o.DoMove( this, o.Location, newLocation );
			}

			FinishTransaction( "Align Bottoms" );

			return true;
		}

		public virtual bool DistributeHorizontally( GoCollection col = null )
		{
			// AlignEqual's result, including its fewer-than-three refusal, is not passed on; this
			// returns true once the location check passes.
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			StartTransaction();
			AlignEqual( true, col );
			FinishTransaction( "Distribute Horizontally" );

			return true;
		}

		public virtual bool DistributeVertically( GoCollection col = null )
		{
			if( CanLocationAlign() == false )
			{
				return false;
			}
			
			StartTransaction();
			AlignEqual( false, col );
			FinishTransaction( "Distribute Vertically" );

			return true;
		}

		protected bool AlignEqual( bool inIsHorizontal, GoCollection col = null )
		{
			// A null collection means the current selection. Ports and links are excluded as in
			// the other alignments.
			if( col == null )
			{
				col												= Selection;
			}

			bool result											= true;
			List<GoObject> colList								= new List<GoObject>();
			foreach( GoObject o in col )
			{
				if( o is DesignerPort ||
					o is DesignerLink )
				{
					continue;
				}

				colList.Add( o );
			}

			// Spacing needs at least three objects. With fewer nothing moves and false is
			// returned, but RaiseSelectionFinished still runs.
			if( colList.Count < 3 )
			{
				result						= false;
			}

			if( result == true )
			{
				//
				// round
				Func< float, int, float > funcRound				= delegate( float val, int decimals )
				{
					// Rounds to a power of ten; a negative decimals value rounds to tens, for
					// example (23, -1) gives round(2.3) / 0.1 = 20.
					double p = Math.Pow( 10, decimals );
					return ( float )( Math.Round( val * p, MidpointRounding.AwayFromZero ) / p );
				};

				//
				// sizeSum
				Func< int, List < GoObject >, bool, float> funcSizeSum
																= delegate( int last, List< GoObject > l, bool isHori )
				{
					// Sums the widths, or heights, of the first last objects in list order, and
					// returns 0 when last is not below the count.
					float val								    = 0;
					if( l != null )
					{
						if( last < l.Count )
						{
							for( int i = 0 ; i < last ; i++ )
							{
								val								+= ( isHori ? l[ i ].Size.Width : l[ i ].Size.Height );
							}
						}
					}

					return val;
				};

				//
				// sort
				CompareLocation.SORT_TYPE	sortKind				= ( inIsHorizontal ? CompareLocation.SORT_TYPE.Left : CompareLocation.SORT_TYPE.Top );
				// Objects are ordered by left or top edge before spacing, so the first object is
				// the leftmost or topmost and stays fixed.
				colList.Sort( new CompareLocation( sortKind ) );

				float		length									= 0.0f;
				if( inIsHorizontal == false )
				{
					// The distance between the first and last objects' locations along the chosen
					// axis.
					length											= colList[ colList.Count - 1 ].Location.Y - colList[0].Location.Y;
				}
				else
				{
					length											= colList[ colList.Count - 1 ].Location.X - colList[0].Location.X;
				}

				float		size									= funcSizeSum( colList.Count - 1, colList, inIsHorizontal );
				// Equal gap between neighbours; for example, objects at X 0, 100 and 200 with
				// widths 20 and 30 before the last give length 200, size 50 and a gap of (200 -
				// 50) / 2 = 75.
				float		space									= ( length - size ) / ( colList.Count - 1 );

				int			loop									= 0;
				if( GridSnapDrag == GoViewSnapStyle.Jump )
				{
					// With jump snapping, a gap that is not a multiple of the grid width is
					// rounded to tens and scaled by a tenth of the grid width; with a grid width
					// of 10, a gap of 23 becomes 20.
					if( space % DNVAL.SHEET_GRID_SIZE.Width != 0.0f )
					{
						space										= funcRound( space, -1 ) * ( DNVAL.SHEET_GRID_SIZE.Width / 10 );
					}
					// With jump snapping the last object is also repositioned at the snapped gap;
					// otherwise it keeps its place as the far anchor.
					loop											= colList.Count;
				}
				else
				{
					loop											= colList.Count - 1;
				}

				GoObject		sObj								= colList[0];
				for( int i = 1 ; i < loop ; i++ )
				{
					float		bSize								= funcSizeSum( i, colList, inIsHorizontal );

					GoObject	mObj								= colList[i];
					PointF		mPos								= mObj.Location;

					if( inIsHorizontal == true )
					{
						// Position = first location + widths of the objects before it + i gaps;
						// with the gap-of-75 example, object 1 gets 0 + 20 + 75 = 95. The move is
						// skipped if the position plus the first object's width would leave the
						// document area.
						float val									= sObj.Location.X + bSize + ( i * space );
                        if (DocumentTopLeft.X <= val && val + sObj.Size.Width <= DocumentSize.Width + DocumentTopLeft.X)
						{
							mPos.X										= val;
						}
					}
					else
					{
                        float val                                   = sObj.Location.Y + bSize + ( i * space );
                        if (DocumentTopLeft.Y <= val && val + sObj.Size.Height <= DocumentSize.Height + DocumentTopLeft.Y)
						{
							mPos.Y										= val;
						}
					}
				
					mObj.DoMove( this, mObj.Location, mPos );
				}
			}

			// Fires whether or not anything moved.
			RaiseSelectionFinished();

			return result;
		}

		public bool SameHeights()
		{
			// Matches every other selected object's height to the primary selection, which is
			// never resized itself.
			if( CanSizeAlign() == false )
			{
				return false;
			}

			if( 0 < Selection.Count )
			{
				if( Selection.Primary == null )
				{
					// A non-empty selection without a primary object refuses the resize.
					return false;
				}

				StartTransaction();

				foreach( GoObject o in Selection )
				{
					if( o is DesignerPort ||
						o is DesignerLink ||
						o == Selection.Primary )
					{
						continue;
					}

					// Each object keeps its own width and only takes the primary's height. Nodes
					// and groups go through _SetSize, text nodes resize their background, and
					// others set Size.
					SizeF			newSize						= new SizeF( o.Size );
					newSize.Height								= Selection.Primary.Height;
					if( o is DesignerNode ||
						o is DesignerGroup ||
						o is TextNode )
					{
						if( o is DesignerNode )
						{
							( o as DesignerNode )._SetSize( newSize );
						}
						else if( o is DesignerGroup )
						{
							( o as DesignerGroup )._SetSize( newSize );
						}
						else if( o is TextNode )
						{
							( o as TextNode ).Background.Size	= newSize;
						}
					}
					else
					{
						o.Size										= newSize;
					}
				}

				FinishTransaction( "Same Heights" );
			}

			return true;
		}

		public bool SameWidths()
		{
			if( CanSizeAlign() == false )
			{
				return false;
			}

			if( 0 < Selection.Count )
			{
				if( Selection.Primary == null )
				{
					return false;
				}

				StartTransaction();

				foreach( GoObject o in Selection )
				{
					if( o is DesignerPort ||
						o is DesignerLink ||
						o == Selection.Primary )
					{
						continue;
					}

					SizeF			newSize						= new SizeF( o.Size );
					// Same rules as SameHeights, applied to the width.
					newSize.Width								= Selection.Primary.Width;
					if( o is DesignerNode ||
						o is DesignerGroup ||
						o is TextNode )
					{
						if( o is DesignerNode )
						{
							( o as DesignerNode )._SetSize( newSize );
						}
						else if( o is DesignerGroup )
						{
							( o as DesignerGroup )._SetSize( newSize );
						}
						else if( o is TextNode )
						{
							( o as TextNode ).Background.Size	= newSize;
						}
					}
					else
					{
						o.Size										= newSize;
					}
				}

				FinishTransaction( "Same Widths" );
			}

			return true;
		}

        //--------
        // menu flag

        public virtual bool CanEditSheet()
        {
            // Reads the same flag that the EditStatus setter notifies about.
            return m_isEditStatus;
        }

		public virtual bool CanLocationAlign()
		{
			bool result = false;

			// Requires a non-empty selection. Ports, links and non-designer objects are ignored,
			// and all remaining objects must share one DirectoryPath; a selection of only ports
			// and links therefore passes.
			result																					= Selection.Count > 0 ? true : false;
			if( result == true )
			{
				int num																				= 0;
				string path																			= string.Empty;
				foreach( GoObject go in Selection )
				{
					if( go is DesignerPort ||
						go is DesignerLink )
					{
						continue;
					}

					IDesignerObject dobj															= go as IDesignerObject;
					if( dobj == null )
					{
						continue;
					}
					
					if( num == 0 )
					{
						// The first counted object sets the reference path that the others must
						// match.
						path																		= dobj.DirectoryPath;
					}
					else
					{
						if( path != dobj.DirectoryPath )
						{
							result																	= false;
							break;
						}
					}

					num++;
				}
			}

			return result;
		}

		public virtual bool CanSizeAlign()
		{
			bool result = false;

			result																					= Selection.Count > 0 ? true : false;
			if( result == true )
			{
				int num																				= 0;
				string path																			= string.Empty;
				foreach( GoObject go in Selection )
				{
					if( go is DesignerPort ||
						go is DesignerLink )
					{
						continue;
					}

					IDesignerObject dobj															= go as IDesignerObject;
					if( dobj == null )
					{
						continue;
					}
					
					if( num == 0 )
					{
						path																		= dobj.DirectoryPath;
					}
					else
					{
						if( path != dobj.DirectoryPath )
						{
							result																	= false;
							break;
						}
					}

					num++;
				}

				// Adds a rule to the location rules: the primary selection must be a
				// self-contained designer object, because SameHeights and SameWidths copy its
				// size.
				var priDobj                                                                         = Selection.Primary as IDesignerObject;
                if( priDobj == null )
                {
                    result                                                                          = false;
                }
                else if( priDobj.IsSelfContained == false )
                {
                    result                                                                          = false;
                }
			}

			return result;
		}

		public override bool CanUndo()
		{
			return base.CanUndo();
		}

		public override bool CanRedo()
		{
			return base.CanRedo();
		}

		public virtual bool CanCut()
		{
			// Cut needs document-level delete permission and at least one non-link selected object
			// that can be both deleted and copied.
			bool result															= CanDeleteObjects();
			if( result == true )
			{
				result															= false;	
				foreach( GoObject obj in Selection )
				{
					if( obj == null )
					{
						continue;
					}
					if( obj is DesignerLink )
					{
						continue;
					}

					result														= obj.CanDelete();
					if( result == true )
					{
						result													= obj.CanCopy();
					}

					if( result == true )
					{
						break;
					}
				}
			}

			return result;
		}

		public virtual bool CanCopy()
		{
			// True when any selected object can be copied; an empty selection gives false.
			bool result															= false;
			foreach( GoObject obj in Selection )
			{
				result															= obj.CanCopy();
				if( result == true )
				{
					break;
				}
			}
			return result;
		}

		public virtual bool CanPaste()
		{
			// Paste needs insert permission, compatible copy data, and at least one copied object
			// whose exact runtime type is in the sheet's supported list, so subclasses of a
			// supported type do not qualify.
			if( CanInsertObjects() == false )
			{
				return false;
			}

			CopyTemporaryData temp												= GlobalTemporaryInstance.instance().CopyData;
			if( temp.IsCopyCompatible == false )
			{
				return false;
			}

			bool result															= false;

			// The copied objects are rebuilt from the copy data when none are held yet; this
			// happens during an enable check.
			if( temp.Objects.Count <= 0 )
			{
				temp.UpdateObjects( this );
			}

			GoCollection col													= temp.Objects;
			DesignerDocument sheetDoc											= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			List<Type> supportedList											= sheetDoc.SupportedObjectTypes;
			foreach( GoObject obj in col )
			{
				if( supportedList.Contains( obj.GetType() ) == true )
				{
					result														= true;
					break;
				}
			}

			return result;
		}

		public virtual bool CanPasteParameters()
		{
			CopyTemporaryData temp												= GlobalTemporaryInstance.instance().CopyData;
			if( temp.IsCopyCompatible == false )
			{
				return false;
			}

			// Unlike CanPaste, there is no insert-permission check, but something must be selected
			// to receive the parameters.
			if( 0 >= Selection.Count )
			{
				return false;
			}

			bool result															= false;

			if( temp.Objects.Count <= 0 )
			{
				temp.UpdateObjects( this );
			}

			GoCollection col													= temp.Objects;
			DesignerDocument sheetDoc											= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			List<Type> supportedList											= sheetDoc.SupportedObjectTypes;
			foreach( GoObject obj in col )
			{
				if( supportedList.Contains( obj.GetType() ) == true )
				{
					result														= true;
					break;
				}
			}

			return result;
		}

		public virtual bool CanPasteToGroup()
		{
			return CanPaste();
		}

		public virtual bool CanDelete()
		{
			// Needs document-level delete permission and at least one selected object that allows
			// deletion.
			bool result															= CanDeleteObjects();
			if( result == true )
			{
				result															= false;
				foreach( GoObject obj in Selection )
				{
					result														= obj.CanDelete();
					if( result == true )
					{
						break;
					}
				}
			}
			return result;
		}

		public virtual bool CanDuplicate()
		{
			// Only top-level designer objects are asked, and one that can be duplicated is enough.
			bool result															= CanInsertObjects();
			if( result == true )
			{
				result															= false;
				foreach( GoObject obj in Selection )
				{
					IDesignerObject dobj										= obj as IDesignerObject;
					if( dobj == null )
					{
						continue;
					}

					if( dobj.IsTopObject == false )
					{
						continue;
					}

					result														= dobj.CanDuplicate();
					if( result == true )
					{
						break;
					}
				}
			}

			return result;
		}

		public virtual bool CanCreateGroup()
		{
			return CanInsertObjects();
		}

		public virtual bool CanUnpackGroup()
		{
			return CanDeleteObjects();
		}

		public virtual bool CanProtectGroup()
		{
			return CanEditObjects();
		}

		public virtual bool CanBundleWires()
		{
			// True when editing is allowed and any selected designer node reports that it can
			// bundle its wires.
			bool result															= CanEditObjects();
			if( result == true )
			{
				result															= false;
				foreach( GoObject obj in Selection )
				{
					IDesignerNode node											= obj as IDesignerNode;
					if( node == null )
					{
						continue;
					}

					if( node.CanBundleWires() == true )
					{
						result													= true;
						break;
					}
				}
			}

			return result;
		}

		public virtual bool CanUnbundleWires()
		{
			bool result															= CanEditObjects();
			if( result == true )
			{
				result															= false;
				foreach( GoObject obj in Selection )
				{
					IDesignerNode node											= obj as IDesignerNode;
					if( node == null )
					{
						continue;
					}

					if( node.CanUnbundleWires() == true )
					{
						result													= true;
						break;
					}
				}
			}

			return result;
		}

		public virtual bool CanDuplicatePortLabelToRight()
		{
			bool result															= CanEditObjects();
			if( result == true )
			{
				result															= false;

				// The node is the primary selection itself, or the parent node when a port is
				// primary; any other primary gives false.
				IDesignerNode node												= null;
				if( Selection.Primary is IDesignerNode )
				{
					node														= Selection.Primary as IDesignerNode;
				}
				else if( Selection.Primary is IDesignerPort )
				{
					node														= Selection.Primary.ParentNode as IDesignerNode;
				}
				if( node != null )
				{
					if( node.CanDuplicatePortLabelToRight( this ) == true )
					{
						result													= true;
					}
				}
			}

			return result;
		}

		public virtual bool CanDuplicatePortLabelToLeft()
		{
			bool result															= CanEditObjects();
			if( result == true )
			{
				result															= false;

				IDesignerNode node												= null;
				if( Selection.Primary is IDesignerNode )
				{
					node														= Selection.Primary as IDesignerNode;
				}
				else if( Selection.Primary is IDesignerPort )
				{
					node														= Selection.Primary.ParentNode as IDesignerNode;
				}
				if( node != null )
				{
					if( node.CanDuplicatePortLabelToLeft( this ) == true )
					{
						result													= true;
					}
				}
			}

			return result;
		}

		public virtual void OnClickOpenEditor( object sender, EventArgs e )
		{
			OpenEditor();
		}

		public virtual void OnClickCut( object sender, EventArgs e )
		{
			EditCut();
		}

		public virtual void OnClickCopy( object sender, EventArgs e )
		{
			EditCopy();
		}

		public virtual void OnClickPaste( object sender, EventArgs e )
		{
			// With a selection, the paste goes to the most top-left selected location found by
			// GetMostLeftTopObjectPointForSelection.
			PointF												location;
			if( 0 < Selection.Count )
			{
				location										= GetMostLeftTopObjectPointForSelection();
				EditPaste( location );
				return;
			}

			ToolStripMenuItem toolItem							= sender as ToolStripMenuItem;
			if( toolItem == null )
			{
				return;
			}

			DesignerContextMenu contMenu						= null;
			// Walks up through owner items until a DesignerContextMenu is found, so the handler
			// works from nested submenus.
			while( toolItem != null && toolItem.GetCurrentParent() != null )
			{
				contMenu										= toolItem.GetCurrentParent() as DesignerContextMenu;
				if( contMenu != null )
				{
					break;
				}
				toolItem										= toolItem.OwnerItem as ToolStripMenuItem;
			}

			if( contMenu == null )
			{
				return;
			}

			// The menu's bounds are in screen coordinates: PointToClient converts them to control
			// coordinates, and ConvertViewToDoc to document coordinates, so the paste lands where
			// the menu opened.
			Point point											= PointToClient( contMenu.Bounds.Location );
            PointF location2                                    = ConvertViewToDoc( point );
            EditPaste( location2 );
		}

		public virtual void OnClickPasteToGroup( object sender, EventArgs e )
		{
			// Always pastes at the context menu's position and ignores the selection; if no
			// DesignerContextMenu is an ancestor, nothing happens.
			ToolStripMenuItem toolItem							= sender as ToolStripMenuItem;
			if( toolItem == null )
			{
				return;
			}

			DesignerContextMenu contMenu						= null;
			while( toolItem != null && toolItem.GetCurrentParent() != null )
			{
				contMenu										= toolItem.GetCurrentParent() as DesignerContextMenu;
				if( contMenu != null )
				{
					break;
				}
				toolItem										= toolItem.OwnerItem as ToolStripMenuItem;
			}

			if( contMenu == null )
			{
				return;
			}

            Point point                                         = PointToClient( contMenu.Bounds.Location );
            PointF location                                     = ConvertViewToDoc( point );
            EditPasteToGroup( location );
		}

		public virtual void OnClickPasteParameters( object sender, EventArgs e )
		{
			EditPasteParameters();
		}

		public virtual void OnClickDuplicate( object sender, EventArgs e )
		{
			EditDuplicate();
		}

		public virtual void OnClickDelete( object sender, EventArgs e )
		{
			EditDelete();
		}

		public virtual void OnClickCreateGroup( object sender, EventArgs e )
		{
			EditCreateGroup();
		}

		public virtual void OnClickUnpackGroup( object sender, EventArgs e )
		{
			EditUnpackGroup();
		}

		public virtual void OnClickBundleWires( object sender, EventArgs e )
		{
			EditBundleWires();
		}

		public virtual void OnClickUnbundleWires( object sender, EventArgs e )
		{
			EditUnbundleWires();
		}

		public virtual void OnClickDuplicatePortLabelToRight( object sender, EventArgs e )
		{
		}

		public virtual void OnClickDuplicatePortLabelToLeft( object sender, EventArgs e )
		{
		}

		public virtual void OnClickExpand( object sender, EventArgs e )
		{
			ToolStripMenuItem toolItem							= sender as ToolStripMenuItem;
			if( toolItem == null )
			{
				return;
			}

			// The item's check mark is read as the current state, so a checked item collapses and
			// an unchecked one expands.
			bool expand											= toolItem.Checked ? false : true;
			EditExpand( expand );
		}

		public virtual void OnClickBringToFront( object sender, EventArgs e )
		{
			EditBringToFront();
		}

		public virtual void OnClickSendToBack( object sender, EventArgs e )
		{
			EditSendToBack();
		}

		public virtual void OnClickFindPair( object sender, EventArgs e )
		{
			ToolStripMenuItem toolItem							= sender as ToolStripMenuItem;
			if( toolItem == null )
			{
				return;
			}

			// Only the item's direct parent is inspected, and the node whose pair is wanted is the
			// menu's Tag.
			DesignerContextMenu contMenu						= toolItem.GetCurrentParent() as DesignerContextMenu;
			if( contMenu == null )
			{
				return;
			}

			DesignerNode node								    = contMenu.Tag as DesignerNode;
			if( node == null )
			{
				return;
			}

			SelectPairObject( node );
		}

		public virtual void OnClickAddToTransmitterAndReceiver( object sender, EventArgs e )
		{
			EditAddTransmitterAndReceiver();
		}

		public virtual void OnClickSelectAll( object sender, EventArgs e )
		{
			SelectAll();
		}
		
		public virtual void OnClickSelectAllWires( object sender, EventArgs e )
		{
			SelectAllWires();
		}
		
		public virtual void OnClickSelectAllGraphics( object sender, EventArgs e )
		{
			SelectAllGraphics();
		}

		public virtual void OnClickCloseAllEditor( object sender, EventArgs e )
		{
			// Asks the main window to close every editor opened for this sheet, identified by its
			// unique id.
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add( "sheet_uniq_id", UniqueID );
			ConnectorInterface.set(
				"main_window_close_all_editor",
				key,
				new List<Dictionary<string, object>>() {}
			);
		}

        public virtual void OnClickSnapToGrid( object sender, EventArgs e )
        {
            var menuItem                                        = sender as ToolStripMenuItem;
            if( menuItem == null )
            {
                return;
            }

            // Writes the inverted check state as the new preference. This view's m_sheetSnapToGrid
            // changes only when NotifySetPreference receives that key.
            Preference.SetPreferenceValue( "Designer:Sheet:SnapToGrid", menuItem.Checked == true ? false : true );
        }

		//--------
		// tooltip

		public override void DoToolTipObject( GoObject obj )
		{
			// Ports get a tooltip anchored to the port, PortOverImage objects one at the cursor,
			// and anything else hides the tooltip.
			if( obj == null )
			{
				HideToolTipObject();
				return;
			}

			if( obj is Port )
			{
				ShowToolTipPort( obj as Port );
				return;
			}
			if( obj is PortOverImage )
			{
				ShowToolTipObject( obj as PortOverImage );
				return;
			}

			HideToolTipObject();
		}

		protected virtual bool ShowToolTipObject( GoObject obj )
		{
			if( obj == null )
            {
                return false;
            }

			// The text comes from the object's own GetToolTip for this view.
			string toolTip										= obj.GetToolTip( this );

            // Shows only when the text differs from the one on display, so moving over the same
            // object does not restart the tooltip. Tag must be non-null first; HideToolTipObject
            // sets it to an empty string.
            if( ToolTip.Tag != null && ToolTip.Tag.ToString() != toolTip )
            {
				Point point										= PointToClient( System.Windows.Forms.Cursor.Position );
				// Offset by half the cursor width so the tip does not sit under the pointer.
				point.X											+= Cursor.Size.Width / 2;

                ToolTip.Show( toolTip, this, point, ToolTip.AutoPopDelay );
                ToolTip.Tag										= toolTip;
            }

            return true;
		}

		protected virtual bool ShowToolTipPort( GoPort obj )
		{
			if( obj == null )
			{
				return false;
			}

			string toolTip										= ( obj as GoObject ).GetToolTip( this );

			if( ToolTip.Tag != null && ToolTip.Tag.ToString() != toolTip )
			{
				// Anchored at the port's right edge, converted from document to view coordinates,
				// and not at the mouse position.
				PointF location									= ( obj as GoObject ).Location;
				location.X										+= ( obj as GoObject ).Width;
				Point point										= ConvertDocToView( location );
				point.X											+= Cursor.Size.Width / 2;

				ToolTip.Show( toolTip, this, point, ToolTip.AutoPopDelay );
				ToolTip.Tag										= toolTip;
			}

			return true;
		}

		protected virtual bool HideToolTipObject()
		{
			// Resetting Tag to an empty string lets the next show call display any non-empty text.
			ToolTip.Hide( this );
			ToolTip.Tag											= string.Empty;

			return false;
		}

		//--------
		// handling

		public virtual void DoKeyDown( KeyEventArgs evt )
		{
			// Lets callers outside the control feed a key through the same shortcut handling as
			// real key presses.
			OnKeyDown( evt );
		}

		public virtual void DoNewLink( IGoPort fromPort, IGoPort toPort )
		{
			// Only links between two DesignerPorts are created; anything else is ignored.
			DesignerPort fPort									= fromPort as DesignerPort;
			DesignerPort tPort									= toPort as DesignerPort;
			if( fPort == null ||
				tPort == null )
			{
				return;
			}

			//	Start is input; fromPort is toPort and toPort is fromPort
			IGoLink link										= null;
			if( fPort.Direction == DesignerPortDirection.Left )
			{
				link											= CreateLink( toPort, fromPort );
			}
			else
			{
				link											= CreateLink( fromPort, toPort );
			}

			// A created link is announced through RaiseLinkCreated and added to the selection.
			if( link != null )
			{
				RaiseLinkCreated( link.GoObject );
				Selection.Add( link.GoObject );

				// A link that ends up inside a DesignerGroup is reordered among the group's
				// children through InsertAfter(null, ...), and the group recomputes its size to
				// include it.
				if( ( link.GoObject.Parent as DesignerGroup ) != null )
				{
					var designerGroup							= link.GoObject.Parent as DesignerGroup;
					designerGroup.InsertAfter( null, link.GoObject );
					designerGroup.ResizeGroup();
				}
			}
		}

		public override bool DoContextClick( GoInputEventArgs evt )
		{
			// Reports the current selection before the base opens the context menu.
			NotifySelectObject();

			return base.DoContextClick( evt );
		}

		protected override void DoExternalDrag( DragEventArgs evt )
		{
			if( evt == null )
			{
				return;
			}
			if( evt.Data == null )
			{
				return;
			}

			// File drags take priority over string drags when both formats are offered.
			string[] formats										= evt.Data.GetFormats();
			if( formats == null )
			{
				return;
			}

			if( formats.Contains( DataFormats.FileDrop ) == true )
			{
				DoFileDrag( evt );
			}
			else if( formats.Contains( DataFormats.StringFormat ) == true )
			{
				DoObjectDrag( evt );
			}
		}

		protected virtual void DoFileDrag( DragEventArgs evt )
		{
			if( evt == null )
			{
				return;
			}
			if( evt.Data == null )
			{
				return;
			}

			// Only the first dropped file is checked; the Copy effect is added when its extension
			// is exactly ".pvd" (case-sensitive); otherwise the effect is left as it is.
			string[] fileNames									= evt.Data.GetData( DataFormats.FileDrop ) as string[];
			if( fileNames.Length == 0 )
			{
				return;
			}

			string extension										= Path.GetExtension( fileNames[ 0 ] );
			if( extension == ".pvd" )
			{
				evt.Effect											|= DragDropEffects.Copy;
			}
		}

		protected virtual void DoObjectDrag( DragEventArgs evt )
		{
		}

		protected override IGoCollection DoExternalDrop( DragEventArgs evt )
		{
			if( evt == null )
			{
				return null;
			}
			if( evt.Data == null )
			{
				return null;
			}

			// File drop is chosen when offered; otherwise the string format is used.
			string[] fileNames									= evt.Data.GetFormats();
			if( fileNames.Length == 0 )
			{
				return null;
			}

			string format											= DataFormats.StringFormat;
			if( fileNames.Contains( DataFormats.FileDrop ) == true )
			{
				format												= DataFormats.FileDrop;
			}

			DragInfo info											= new DragInfo();
			info.Format												= format;
			// The payload is read now, while the drop's data object is still available, and kept
			// in DragInfo for the deferred handler.
			info.Data												= evt.Data.GetData( format );
			info.CursorPoint										= new Point( evt.X, evt.Y );

			PostRequestInfo postInfo								= new PostRequestInfo();
			postInfo.Tag											= POST_REQ_TAG_DROP_EVENT;
			postInfo.Info											= info;

			// The drop is handled on the next timer tick, after this drop call has returned.
			PostRequest( postInfo );

			// Returning null leaves nothing for the base to insert; any insertion happens later in
			// DoObjectDropEvent.
			return null;
		}

		protected virtual void DoExternalDropEvent( DragInfo dragInfo )
		{
			if( dragInfo == null )
			{
				return;
			}

			// Routes by the format chosen in DoExternalDrop; other formats are ignored.
			if( dragInfo.Format == DataFormats.FileDrop )
			{
				DoFileDropEvent( dragInfo );
			}
			else if( dragInfo.Format == DataFormats.StringFormat )
			{
				DoObjectDropEvent( dragInfo );
			}
		}

		protected virtual void DoFileDropEvent( DragInfo dragInfo )
		{
			if( dragInfo == null )
			{
				return;
			}

			if( dragInfo.Format == DataFormats.FileDrop )
			{
				// Only the first dropped path is used, sent to the main window as "project_path"
				// in a project-load request.
				string[] fileNames									= dragInfo.Data as string[];
				if( fileNames.Length == 0 )
				{
					return;
				}

				//--------------------------------
				// open project
				Dictionary<string, object> loadKey = new Dictionary<string, object>();
				loadKey.Add( "project_path", fileNames[ 0 ] );
				ConnectorInterface.set(
					"main_window_project_load",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>> {
						loadKey,
					}
				);
			}
		}

		protected virtual void DoObjectDropEvent( DragInfo dragInfo )
		{
		}

		//--------
        public virtual bool SequenceNotify( string cmd, UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress = 0, string msg = "" )
		{
			// Base observer ignores sequence notifications and reports success.
			return true;
		}

		public virtual void UpdateSheet()
		{
			// Scale and scroll position are saved first and restored at the end, because
			// reconfiguring the sheet and grid below can change them.
			float docScale											= DocScale;
			PointF docPos											= DocPosition;

			bool sheetVisible;
			// The Designer:Sheet:SheetVisible preference defaults to visible when it does not
			// parse as a boolean.
			if( bool.TryParse( GlobalTemporaryInstance.instance().PreferenceData.GetValue( "Designer:Sheet:SheetVisible" ).ToString(), out sheetVisible ) == false )
			{
				sheetVisible										= true;
			}

			Color paperColor										= Document.PaperColor;
			Color backColor											= BackColor;

			if( sheetVisible == true )
			{
				// The view-level grid is switched off and the sheet is switched on, so with a
				// visible sheet the dotted grid and snapping come from Sheet.Grid.
				BackgroundHasSheet									= false;

				SheetStyle											= GoViewSheetStyle.None;
				GridCellSize										= GridCellSize;
				GridStyle											= GoViewGridStyle.None;
				GridSnapDrag										= SheetSnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
				GridSnapResize										= SheetSnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;

				BackgroundHasSheet									= true;

				SheetStyle											= GoViewSheetStyle.Sheet;
				// The page follows the sheet's kept print settings, as the overview's does.
				Sheet.UpdateBounds( GetPrintPageSettings(), PrintScale );
				Sheet.Grid.CellSize									= GridCellSize;
				Sheet.Grid.SnapDrag									= SheetSnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
				Sheet.Grid.Style									= GoViewGridStyle.Dot;
				Sheet.Grid.SnapResize								= SheetSnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
				Sheet.Grid.LineColor								= Color.Black;
				// A major-line frequency of 0 by 0 gives a uniform grid with no emphasised lines.
				Sheet.Grid.MajorLineFrequency						= new Size( 0, 0 );
				Sheet.Grid.MajorLineDashStyle						= DashStyle.Solid;
				Sheet.Grid.LineDashStyle							= DashStyle.Solid;
				Sheet.Grid.SnapOpaque								= false;
			}
			else
			{
				// Without a visible sheet, the same dotted grid and snapping are applied to the
				// view itself.
				BackgroundHasSheet									= false;

				SheetStyle											= GoViewSheetStyle.None;
				GridCellSize										= GridCellSize;
				GridSnapDrag										= SheetSnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
				GridStyle											= GoViewGridStyle.Dot;
				GridSnapResize										= SheetSnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
				GridLineColor										= Color.Black;
				GridMajorLineFrequency								= new Size( 0, 0 );
				GridMajorLineDashStyle								= DashStyle.Solid;
				GridLineDashStyle									= DashStyle.Solid;
			}

			DocScale												= docScale;
			DocPosition												= docPos;

            // Arrow keys move one grid width when snapping is on, otherwise one unit.
            ArrowMoveLarge                                          = SheetSnapToGrid ? ( int )DNVAL.SHEET_GRID_SIZE.Width : 1;
            ArrowMoveSmall                                          = SheetSnapToGrid ? ( int )DNVAL.SHEET_GRID_SIZE.Width : 1;

            // Paper and background colours captured before the reconfiguration are put back, but
            // only when the sheet has a database record.
            if( DatabaseInfo != null )
            {
                Document.PaperColor                                 = paperColor;
                BackColor                                           = backColor;
            }

			// The overview refreshes its own sheet to match.
			if( m_overview != null )
			{
				m_overview.UpdateSheet();
			}
		}

		public override RectangleF ComputeDocumentBounds()
		{
			// With content, the bounds come from GoDiagram. An empty document reports the sheet's
			// bounds when the sheet is visible, otherwise the whole fixed document area, so fit
			// and print never work on an empty rectangle.
			RectangleF bounds							= RectangleF.Empty;

			if( 0 < Document.Count )
			{
				bounds									= GoDocument.ComputeBounds( Document, this );
			}
			else
			{
				bool sheetVisible;
                if( bool.TryParse( GlobalTemporaryInstance.instance().PreferenceData.GetValue( "Designer:Sheet:SheetVisible" ).ToString(), out sheetVisible ) == false )
                {
                    sheetVisible						= true;
                }

				if( sheetVisible == true )
				{
					bounds								= Sheet.Bounds;
				}
				else
				{
					bounds								= new RectangleF( DocumentTopLeft, DocumentSize );
				}
			}

			return bounds;
		}

		public override void MoveSelection( GoSelection sel, SizeF offset, bool grid )
		{
			// Update() paints pending invalidations before the move starts. All moved objects
			// share one transaction, giving one undo step.
			Update();
			StartTransaction();

			List<DesignerGroup>	m_Groups				= new List<DesignerGroup>();
			// Only keyboard moves put the selection's parent groups into Editing for the move, and
			// each group is added once.
			if( LastInput.KeyEventArgs != null )
			{
				foreach( GoObject obj in sel )
				{
					if( obj.Parent as DesignerGroup != null )
					{
						DesignerGroup		group	    = obj.Parent as DesignerGroup;
						if( !m_Groups.Contains( group ) )
						{
							group.Editing				= true;
							m_Groups.Add( group );
						}
					}
				}
			}

			base.MoveSelection( sel, offset, grid );

			// Each group leaves Editing and recomputes its bounds around the moved children.
			foreach( DesignerGroup group in m_Groups )
			{
				group.Editing							= false;
				group.AdjustmentBounds( this );
			}

			FinishTransaction( "MoveSelection" );
		}

        public override void ScrollRectangleToVisible( RectangleF contentRect )
        {
            if( Selection.Count == 0 || LastInput == null )
            {
                base.ScrollRectangleToVisible( contentRect );
            }

            RectangleF rect = RectangleF.Empty;

            // For an arrow key, the rectangle to reveal is the selected object furthest in that
            // direction, taken from ObjectBoundsController.
            if( LastInput.Key == Keys.Left )
            {
                rect                                            = ObjectBoundsController.GetLeftObject( Selection ).Bounds;
            }
            else if( LastInput.Key == Keys.Right )
            {
                rect                                            = ObjectBoundsController.GetRightObject( Selection ).Bounds;
            }
            else if( LastInput.Key == Keys.Up )
            {
                rect                                            = ObjectBoundsController.GetTopObject( Selection ).Bounds;
            }
            else if( LastInput.Key == Keys.Down )
            {
                rect                                            = ObjectBoundsController.GetBottomObject( Selection ).Bounds;
            }
            else
            {
                base.ScrollRectangleToVisible( contentRect );
            }


            RectangleF docExtent                                = DocExtent;
            // Nothing scrolls if that object is already fully visible.
            if( docExtent.Contains( rect ) == true )
            {
                return;
            }

            float x                                             = 0;
            float y                                             = 0;
            if( LastInput.Key == Keys.Left )
            {
                if( docExtent.X > rect.X )
                {
                    x                                           = rect.X;
                }
                else
                {
                    x                                           = docExtent.X;
                }
            }
            else if( LastInput.Key == Keys.Right )
            {
                if( docExtent.X + docExtent.Width < rect.X + rect.Width )
                {
                    // Scrolls right just enough to reveal the object's right edge; for example, an
                    // extent X 0 and width 500 with an object from 480 to 520 give X 20.
                    x                                           = docExtent.X + ( ( rect.X + rect.Width ) - ( docExtent.X + docExtent.Width ) );
                }
                else
                {
                    x                                           = docExtent.X;
                }
            }
            else
            {
                x                                               = docExtent.X;
            }
            if( LastInput.Key == Keys.Up )
            {
                if( docExtent.Y > rect.Y )
                {
                    y                                           = rect.Y;
                }
                else
                {
                    y                                           = docExtent.Y;
                }
            }
            else if( LastInput.Key == Keys.Down )
            {
                if( docExtent.Y + docExtent.Height < rect.Y + rect.Height )
                {
                    // The same rule vertically; an extent Y 0 and height 400 with an object from
                    // 390 to 430 scroll to Y 30.
                    y                                           = docExtent.Y + ( ( rect.Y + rect.Height ) - ( docExtent.Y + docExtent.Height ) );
                }
                else
                {
                    y                                           = docExtent.Y;
                }
            }
            else
            {
                y                                               = docExtent.Y;
            }

            // The axis that the key does not move keeps the current offset.
            DocPosition                                         = new PointF( x, y );
        }


		protected override void OnKeyDown( KeyEventArgs evt  )
		{
			// While Control is held, rubber-band selection takes only fully contained objects;
			// OnKeyUp sets it back to any intersecting object.
			if( ( evt.KeyData & Keys.Control ) == Keys.Control )
			{
				SelectInRectangleStyle							= GoPickInRectangleStyle.SelectableOnly | GoPickInRectangleStyle.Contained;
			}

			// Escape leaves image-editing mode, makes the image node unselectable and reports the
			// mode and selection. This branch does not return, so Escape still reaches the base
			// handler below.
			if( evt.KeyCode == Keys.Escape )
			{
				m_imageEditing										= false;
				ImageNode.Selectable								= false;

				//--------
				// notify
				Dictionary<string, object> key						= new Dictionary<string, object>();
				key.Add( "sheet_uniq_id", UniqueID );
				ConnectorInterface.notify(
					"designer_notify_set_sheet_mode",
					key,
					new List<Dictionary<string, object>>() {
						GetNotifyInfo(),
					}
				);
				SendSelectInfo();
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.D )
			{
				// Every shortcut in this chain returns, so the base handler never receives it; the
				// Can* checks make a shortcut do nothing when its menu item would be disabled.
				if( CanDuplicate() == true )
				{
					EditDuplicate();
				}
				return;
			}
			else if( evt.Modifiers == Keys.Shift && evt.KeyCode == Keys.V )
			{
				if( CanPasteParameters() == true )
				{
					EditPasteParameters();
				}
				return;
			}
			else if( evt.Modifiers == ( Keys.Shift | Keys.Control ) && evt.KeyCode == Keys.V )
			{
				if( CanPasteToGroup() == true )
				{
					EditPasteToGroup();
				}
				return;
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.P )
			{
				Print();
				return;
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.Oemplus )
			{
				ZoomIn();
				return;
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.OemMinus )
			{
				ZoomOut();
				return;
			}
			else if( evt.Modifiers == ( Keys.Shift | Keys.Control ) && evt.KeyCode == Keys.L )
			{
				if( CanLocationAlign() == true )
				{
					AlignLeftSides();
				}
				return;
			}
			else if( evt.Modifiers == ( Keys.Shift | Keys.Control ) && evt.KeyCode == Keys.R )
			{
				if( CanLocationAlign() == true )
				{
					AlignRightSides();
				}
				return;
			}
			else if( evt.Modifiers == ( Keys.Shift | Keys.Control ) && evt.KeyCode == Keys.T )
			{
				if( CanLocationAlign() == true )
				{
					AlignTops();
				}
				return;
			}
			else if( evt.Modifiers == ( Keys.Shift | Keys.Control ) && evt.KeyCode == Keys.B )
			{
				if( CanLocationAlign() == true )
				{
					AlignBottoms();
				}
				return;
			}
			else if( evt.Modifiers == ( Keys.Shift | Keys.Control ) && evt.KeyCode == Keys.A )
			{
				// Control+Shift+A selects only wires among the objects GetSelectAllObjects
				// collects.
				SelectAllWires();
				return;
			}
			else if( evt.KeyCode == Keys.Space )
			{
				// Space inserts transmitters and receivers. While the multi-link tool is dragging,
				// it inserts a single transmitter or receiver for the wires being drawn; otherwise
				// it splits the selected links through a new pair.
				if( CanEditObjects() == true )
				{
					if( Tool is DesignerNewLinkingMultiTool )
					{
						EditAddTransmitterOrReceiver();
					}
					else
					{
						EditAddTransmitterAndReceiver();
					}
				}
				return;
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.F )
			{
				SelectPairObject( null );
				return;
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.T )
            {
				bool enable;
			    // Control+T flips the audio-flow preference, only when its current value parses as
			    // a boolean. Visibility changes later, when NotifySetPreference sees the key.
			    if( bool.TryParse( GlobalTemporaryInstance.instance().PreferenceData.GetValue( "Designer:Sheet:AudioFlow" ).ToString(), out enable ) == true )
			    {
				    Preference.SetPreferenceValue( "Designer:Sheet:AudioFlow", enable == true ? false : true );
                }
				return;
			}

			// Second chain: these keys go to the main window through ConnectorInterface and skip
			// the base handler. Control+F5 is tested before plain F5 so the two stay separate.
			if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.F5 )
			{
				ConnectorInterface.set(
					"main_window_show_offline_dialog",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.KeyCode == Keys.F5 )
			{
				ConnectorInterface.set(
					"main_window_show_sync_dialog",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Alt && evt.KeyCode == Keys.F3 )
			{
				ConnectorInterface.set(
					"main_window_show_sheet_select_dialog",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.N )
			{
				ConnectorInterface.set(
					"main_window_project_new",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.O )
			{
				ConnectorInterface.set(
					"main_window_project_load",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.S )
			{
				ConnectorInterface.set(
					"main_window_project_save",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.E )
			{
				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add( "sheet_uniq_id", UniqueID );

				ConnectorInterface.set(
					"main_window_close_all_editor",
					key,
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.D1 )
			{
				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add( "sheet_uniq_id", UniqueID );

				ConnectorInterface.set(
					"main_window_show_all_editor",
					key,
					new List<Dictionary<string, object>>() {}
				);
			}
			else if( evt.Modifiers == Keys.Control && evt.KeyCode == Keys.D2 )
			{
				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add( "sheet_uniq_id", UniqueID );

				ConnectorInterface.set(
					"main_window_hide_all_editor",
					key,
					new List<Dictionary<string, object>>() {}
				);
			}

			else if( evt.Modifiers == Keys.Alt )
			{
				// Any key pressed with Alt alone, other than Alt+F3, is reported to the main
				// window instead of the base handler.
				ConnectorInterface.set(
					"main_window_alt_key_input",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {}
				);
			}
			else
			{
				base.OnKeyDown( evt );
			}
		}

		protected override void OnKeyUp( KeyEventArgs e )
		{
			// Key release restores rubber-band selection of any intersecting object, undoing the
			// Control setting from OnKeyDown.
			SelectInRectangleStyle								= GoPickInRectangleStyle.SelectableOnly | GoPickInRectangleStyle.Any;

			base.OnKeyUp( e );
		}

		public virtual bool OpenEditor()
		{
            return true;
		}

		public virtual bool OpenDialog()
		{
			return true;
		}

		public virtual bool OpenMessage( string type, string message )
		{
			// Only "question" can yield false, when the user declines. Info, warning, error and
			// any unknown type return true, and an unknown type shows nothing.
			bool retval											= true;
			if( type == "question" )
			{
				MessageBoxController.ShowQuestion( message, ref retval );
			}
			else if( type == "info" )
			{
				MessageBoxController.ShowInformation( message );
			}
			else if( type == "warning" )
			{
				MessageBoxController.ShowWarning( message );
			}
			else if( type == "error" )
			{
				MessageBoxController.ShowError( message );
			}

			return retval;
		}

		public virtual void EditPaste( PointF location )
		{
		}

		public virtual void EditDuplicate()
		{
		}

		public virtual void EditPasteParameters()
		{
		}

		public virtual void EditPasteToGroup()
		{
		}

		public virtual void EditPasteToGroup( PointF location )
		{
		}

		public virtual void EditCreateGroup()
		{
		}

		public virtual void EditUnpackGroup()
		{
		}

		public virtual void EditBundleWires()
		{
			// Refuses unless at least one selected node can bundle its wires.
			if( CanBundleWires() == false )
			{
				return;
			}

			StartTransaction();

			List<IDesignerNode> nodeList										= new List<IDesignerNode>();
			foreach( GoObject obj in Selection )
			{
				IDesignerNode node												= obj as IDesignerNode;
				if( node == null )
				{
					continue;
				}

				nodeList.Add( node );
			}

			Dictionary<string, object> info										= new Dictionary<string, object>();
			// Bundling sets both the input and output wiring steps to 0 for every selected node.
			info.Add( "object_input_wiring_step",   0 );
			info.Add( "object_output_wiring_step",  0 );
			foreach( IDesignerNode node in nodeList )
			{
				//--------
				// set

				node.SetFromEndSegmentLengthStep( new List<Dictionary<string, object>>() { info }, true );
				node.SetToEndSegmentLengthStep( new List<Dictionary<string, object>>() { info }, true );

				// Every link on every side of the node is rerouted automatically and made to avoid
				// nodes; links are cast to DesignerLink as they are enumerated.
				for( int i = 0 ; i < node.TopPortsCount ; i++ )
				{
					DesignerPort port												= node.GetTopPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.LinkRouting											= LinkRouting.Automatic;
						link.AvoidsNodes											= true;
						link.UpdateRoute();
					}
				}

				for( int i = 0 ; i < node.BottomPortsCount ; i++ )
				{
					DesignerPort port												= node.GetBottomPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.LinkRouting											= LinkRouting.Automatic;
						link.AvoidsNodes											= true;
						link.UpdateRoute();
					}
				}

				for( int i = 0 ; i < node.LeftPortsCount ; i++ )
				{
					DesignerPort port												= node.GetLeftPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.LinkRouting											= LinkRouting.Automatic;
						link.AvoidsNodes											= true;
						link.UpdateRoute();
					}
				}

				for( int i = 0 ; i < node.RightPortsCount ; i++ )
				{
					DesignerPort port												= node.GetRightPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.LinkRouting											= LinkRouting.Automatic;
						link.AvoidsNodes											= true;
						link.UpdateRoute();
					}
				}
			}

			FinishTransaction( "Bundle Wires" );
		}

		public virtual void EditUnbundleWires()
		{
			if( CanUnbundleWires() == false )
			{
				return;
			}

			StartTransaction();

			List<IDesignerNode> nodeList										= new List<IDesignerNode>();
			foreach( GoObject obj in Selection )
			{
				IDesignerNode node												= obj as IDesignerNode;
				if( node == null )
				{
					continue;
				}

				nodeList.Add( node );
			}

			// Unbundling restores both wiring steps to one grid width.
			Dictionary<string, object> info										= new Dictionary<string, object>();
			info.Add( "object_input_wiring_step",   DNVAL.SHEET_GRID_SIZE.Width );
			info.Add( "object_output_wiring_step",  DNVAL.SHEET_GRID_SIZE.Width );
			foreach( IDesignerNode node in nodeList )
			{
				//--------
				// set

				node.SetFromEndSegmentLengthStep( new List<Dictionary<string, object>>() { info }, true );
				node.SetToEndSegmentLengthStep( new List<Dictionary<string, object>>() { info }, true );

				for( int i = 0 ; i < node.TopPortsCount ; i++ )
				{
					DesignerPort port												= node.GetTopPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						// Unbundled links stop avoiding nodes and are rerouted automatically.
						link.AvoidsNodes											= false;
						link.LinkRouting											= LinkRouting.Automatic;
						link.UpdateRoute();
					}
				}

				for( int i = 0 ; i < node.BottomPortsCount ; i++ )
				{
					DesignerPort port												= node.GetBottomPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.AvoidsNodes											= false;
						link.LinkRouting											= LinkRouting.Automatic;
						link.UpdateRoute();
					}
				}

				for( int i = 0 ; i < node.LeftPortsCount ; i++ )
				{
					DesignerPort port												= node.GetLeftPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.AvoidsNodes											= false;
						link.LinkRouting											= LinkRouting.Automatic;
						link.UpdateRoute();
					}
				}

				for( int i = 0 ; i < node.RightPortsCount ; i++ )
				{
					DesignerPort port												= node.GetRightPort( i );
					if( port == null )
					{
						continue;
					}

					foreach( DesignerLink link in port.Links )
					{
						link.AvoidsNodes											= false;
						link.LinkRouting											= LinkRouting.Automatic;
						link.UpdateRoute();
					}
				}
			}

			FinishTransaction( "Bundle Wires" );
		}

		public virtual void EditExpand( bool expand )
		{
			StartTransaction();

			// Only objects that implement IGoCollapsible and are currently collapsible are
			// expanded or collapsed; the rest of the selection is left alone.
			foreach( GoObject obj in Selection )
			{
				IGoCollapsible expandable = obj as IGoCollapsible;
				if( expandable != null && expandable.Collapsible )
				{
					if( expand )
					{
						expandable.Expand();
					}
					else
					{
						expandable.Collapse();
					}
				}
			}

			FinishTransaction( "Expand" );
		}

		public virtual void EditBringToFront()
		{
			StartTransaction();

			foreach( GoObject obj in Selection )
			{
				// Each selected object is moved within its layer by ObjectLayerController, in
				// selection order, inside one undoable transaction.
				ObjectLayerController.BringToFront( obj );
			}

			FinishTransaction( "Bring to Front" );
		}

		public virtual void EditSendToBack()
		{
			StartTransaction();

			foreach( GoObject obj in Selection )
			{
				ObjectLayerController.SendToBack( obj );
			}

			FinishTransaction( "Send to Back" );
		}

		public virtual void EditAddTransmitterOrReceiver()
		{
			// Runs while the multi-link tool is dragging: the new object's type follows the
			// primary port's direction, and other directions end the call.
			if( CanEditObjects() == false )
			{
				return;
			}

			DesignerNewLinkingMultiTool tool					= Tool as DesignerNewLinkingMultiTool;
			if( tool == null )
			{
				return;
			}
			if( tool.Primary.Direction != DesignerPortDirection.Left &&
				tool.Primary.Direction != DesignerPortDirection.Right )
			{
				return;
			}

			// A Right-facing start port gets a Transmitter and any other allowed direction a
			// Receiver; the object kind comes from the sheet database's entry for that key.
			string dbKey										= tool.Primary.Direction == DesignerPortDirection.Right ? Transmitter.DatabaseKey : Receiver.DatabaseKey;
			DBObject dbObj										= DatabaseInfo.GetSupportedObjectDatabase( dbKey );

			// The new object goes at the cursor, converted to document coordinates and snapped to
			// the grid when snapping is on.
			PointF location										= FindPoint( ConvertViewToDoc( PointToClient( System.Windows.Forms.Cursor.Position ) ) );

			string objectTypeName								= "";
			string newObjectLabel								= "";
			string selectLabels									= "";
			string nonSelectLabels								= "";
			if( dbObj is DBTransmitter )
			{
				DBTransmitter dbTrans							= dbObj as DBTransmitter;
				if( dbTrans == null )
				{
					return;
				}
				if( dbTrans.ObjectTypeInfoList.Count <= 0 )
				{
					return;
				}

				if( GetTransmitterSelectLabels( ref nonSelectLabels, ref selectLabels, ref newObjectLabel ) == false )
				{
					return;
				}

				// The type name carries the number of wires being dragged, through the {num}
				// placeholder.
				objectTypeName									= DNVAL.TR_OBJECT_TYPE_NAME_FORMAT.Replace( "{num}", tool.LinkingCount.ToString() );

			}
			else if( dbObj is DBReceiver )
			{
				DBReceiver dbRecv								= dbObj as DBReceiver;
				if( dbRecv == null )
				{
					return;
				}
				if( dbRecv.ObjectTypeInfoList.Count <= 0 )
				{
					return;
				}

				if( GetReceiverSelectLabels( ref nonSelectLabels, ref newObjectLabel ) == false )
				{
					return;
				}

				objectTypeName									= DNVAL.RV_OBJECT_TYPE_NAME_FORMAT.Replace( "{num}", tool.LinkingCount.ToString() );
			}
			else
			{
				return;
			}

			//--------
			// open select dialog

			tool.IsNotCancel									= true;
			// IsNotCancel is held true only while the select dialog is open; the dialog can change
			// the type name and label.
			var openRetval										= OpenTransmitterReceiverSelectDialog( dbKey, nonSelectLabels, selectLabels, ref objectTypeName, ref newObjectLabel );
			tool.IsNotCancel									= false;

			//--------
			// get info

			DesignerGroup groupObj								= null;
			List<Port> ports									= new List<Port>();
			// Collects the start ports of all wires being dragged. The group of the last port with
			// a parent node decides where the new object is placed.
			foreach( DesignerNewLinkingChildTool child in tool.LinkingTools )
			{
				Port port										= child.OriginalStartPort as Port;
				if( port == null )
				{
					continue;
				}

				ports.Add( port );
				if( port.Parent != null )
				{
					groupObj									= port.Parent.Parent as DesignerGroup;
				}
			}

			// Ends the drag whatever the dialog result, so cancelling the dialog also ends the
			// linking tool.
			tool.DoMouseUp();

			if( openRetval == false )
			{
				return;
			}

			//--------
			// operation

			StartTransaction();

			// New objects get a fresh GUID as their identity before they are placed.
			GoObject newObj										= null;
			if( dbObj is DBTransmitter )
			{
				Transmitter		newTransObj						= new Transmitter(
																		GetObjectDispMode(),
																		objectTypeName,
																		newObjectLabel );
				newTransObj.Initialize( GuidCreator.NewGuid() );
				newObj											= newTransObj;
			}
			else if( dbObj is DBReceiver )
			{
				Receiver newRecvObj								= new Receiver(
																		GetObjectDispMode(),
																		objectTypeName,
																		newObjectLabel );
				newRecvObj.Initialize( GuidCreator.NewGuid() );
				newObj											= newRecvObj;
			}
			if( newObj != null )
			{
				newObj.Location									= location;
				// Placed at top level, or inside the group that owns the dragged ports.
				if( groupObj == null )
				{
					Document.Add( newObj );
				}
				else
				{
					groupObj.AddInObjects( new GoCollection() { newObj }, this );
				}

				if( newObj is Transmitter )
				{
					Transmitter newTransObj						= newObj as Transmitter;

					// Dragged ports are wired in order to the transmitter's left ports, 0, 1, 2
					// and so on; the index advances only when both ends exist, so missing ports do
					// not leave gaps.
					int idx										= 0;
					foreach( Port port in ports )
					{
						Port newTransPort						= newTransObj.GetLeftPort( idx ) as Port;
						if( port != null && newTransPort != null )
						{
							DoNewLink( port, newTransPort );
							idx++;
						}

					}
				}
				else if( newObj is Receiver )
				{
					Receiver newRecvObj							= newObj as Receiver;

					int idx										= 0;
					foreach( Port port in ports )
					{
						// For a receiver, its right ports feed the dragged ports, in order, with
						// the same index rule.
						Port newRecvPort						= newRecvObj.GetRightPort( idx ) as Port;
						if( newRecvPort != null && port != null )
						{
							DoNewLink( newRecvPort, port );
							idx++;
						}
					}
				}

                // The new object becomes the only selection, which also notifies the selection.
                SelectObject( newObj );
			}

			FinishTransaction( "Add to Transmitter Or Receiver" );
		}

		public virtual void EditAddTransmitterAndReceiver()
		{
			if( CanEditObjects() == false )
			{
				return;
			}

			// The wait cursor is shown for the whole operation and reset at the end.
			System.Windows.Forms.Cursor.Current					= System.Windows.Forms.Cursors.WaitCursor;

			StartTransaction();

			// Selected links are grouped by their source node; one transmitter and receiver pair
			// is made per source node.
			Dictionary<GoNode, List<Link>> eachLinks			= new Dictionary<GoNode, List<Link>>();
			foreach( GoObject obj in Selection )
			{
				Link link										= obj as Link;
				if( link == null )
				{
					continue;
				}

				GoNode fromNode									= link.FromNode as GoNode;
				if( fromNode == null )
				{
					continue;
				}

				if( eachLinks.ContainsKey( fromNode ) == true )
				{
					eachLinks[ fromNode ].Add( link );
				}
				else
				{
					eachLinks.Add( fromNode, new List<Link>() { link } );
				}
			}

			foreach( KeyValuePair< GoNode, List< Link > > pair in eachLinks )
			{
				List<Link> links								= pair.Value;
				// Each node's links are ordered by LinkSort, so port assignment follows that
				// order.
				links.Sort( new LinkSort() );
			}

			GoCollection newNodes								= new GoCollection();
			foreach( KeyValuePair< GoNode, List< Link > > pair in eachLinks )
			{
				//--------
				// Analyze objects
				
				GoNode node										= pair.Key;
				List<Link> links								= pair.Value;
				// Only designer nodes with at least one link are split.
				if( node != null && links != null && 0 < links.Count && node is IDesignerNode )
				{
					GoCollection fromPorts						= new GoCollection();
					GoCollection toPorts						= new GoCollection();

					foreach( Link link in links )
					{
						GoPort fromPorg							= link.FromPort as GoPort;
						GoPort toPort							= link.ToPort as GoPort;
						if( fromPorg == null || toPort == null )
						{
							continue;
						}

						// Distinct source ports and target ports; two links from one source port
						// use one transmitter input.
						if( fromPorts.Contains( fromPorg ) == false )
						{
							fromPorts.Add( fromPorg );
						}
						if( toPorts.Contains( toPort ) == false )
						{
							toPorts.Add( toPort );
						}
					}

					// The new pair joins the source node's group when there is one, otherwise the
					// top level.
					DesignerGroup newGroup					= node.Parent as DesignerGroup;

					//--------
					// create transmitter objects
					
					string newObjectLabel					= "";
					string selectLabels						= "";
					string nonSelectLabels					= "";
					// The transmitter and receiver share one new label, made unique against the
					// labels already on the sheet.
					if( GetTransmitterSelectLabels( ref selectLabels, ref nonSelectLabels, ref newObjectLabel ) == true )
					{
						// Both type names are sized by the number of distinct source ports; for
						// example, three source ports give three-port types.
						string objectTypeName					= DNVAL.TR_OBJECT_TYPE_NAME_FORMAT.Replace( "{num}", fromPorts.Count.ToString() );

						//
						Transmitter trans						= new Transmitter(
																		GetObjectDispMode(),
																		objectTypeName,
																		newObjectLabel );
						trans.Initialize( GuidCreator.NewGuid() );
						newNodes.Add( trans );

						//
						objectTypeName							= DNVAL.RV_OBJECT_TYPE_NAME_FORMAT.Replace( "{num}", fromPorts.Count.ToString() );
						Receiver recv							= new Receiver(
																		GetObjectDispMode(),
																		objectTypeName,
																		newObjectLabel );
						recv.Initialize( GuidCreator.NewGuid() );
						newNodes.Add( recv );

						//-------
						// Calculation Positions

						GoCollection temp						= new GoCollection();
						// The area to centre on is the union of all involved source and target
						// ports.
						temp.AddRange( fromPorts );
						temp.AddRange( toPorts );
						RectangleF bounds						= ObjectBoundsController.GetBounds( temp );
						temp.Clear();

						temp.Add( trans );
						temp.Add( recv );

						// The receiver is first placed two grid widths right of the transmitter,
						// so the union that GetCenterObjectPoint measures spans both objects.
						recv.Location							= FindPoint( new PointF( trans.Right + DNVAL.SHEET_GRID_SIZE.Width * 2, trans.Bounds.Y ) );
						PointF centerPoint						= GetCenterObjectPoint( temp, bounds );
						// The transmitter's top-left is chosen so the pair's union is centred in
						// the port area; for example, a port area from X 100 to 500 and a union
						// width of 200 give X 200, then grid snapping.
						trans.Location							= FindPoint( centerPoint );	// Transmitter is moved to almost center location of nodes that got link from old objects
						// Placed again after the transmitter moved, keeping the two-grid-width
						// gap.
						recv.Location							= FindPoint( new PointF( trans.Right + DNVAL.SHEET_GRID_SIZE.Width * 2, trans.Bounds.Y ) );

						//-------
						// Add object

						if( newGroup == null )
						{
							Document.Add( trans );
							Document.Add( recv );
						}
						else
						{
							newGroup.AddInObjects( new GoCollection() { trans, recv }, this );
						}

						//-------
						// old objects -> transmitter

						int count								= 0;
						// Maps each transmitter left port to the old source port it replaces, in
						// source-port order.
						Dictionary<GoPort, GoPort> linkPorts	= new Dictionary<GoPort, GoPort>();
						foreach( GoObject oldPort in fromPorts )
						{
							GoPort oldGoPort						= oldPort as GoPort;
							if( oldGoPort != null )
							{
								DesignerPort port				= trans.GetLeftPort( count );
								if( port != null )
								{
									linkPorts.Add( port, oldGoPort );
									count++;
								}
							}
						}

						count									= 0;
						// old2NewPorts gives one receiver output per original source port;
						// new2OldPorts maps each old target port to that output, so targets that
						// shared a source share an output.
						Dictionary<GoPort, GoPort> new2OldPorts	= new Dictionary<GoPort, GoPort>();
						Dictionary<GoPort, GoPort> old2NewPorts	= new Dictionary<GoPort, GoPort>();
						// Search old object that connected toPorts
						foreach( GoObject oldPort in toPorts  )
						{
							GoPort oldGoPort					= oldPort as GoPort;
							if( oldGoPort == null )
							{
								continue;
							}
							if( oldGoPort.LinksCount <= 0 )
							{
								continue;
							}

							// The target's first link gives its original source. It is read here,
							// before the old links are removed below.
							Link link							= oldGoPort.Links.First as Link;
							if( link == null )
							{
								continue;
							}

							GoPort oldFromPort					= link.FromPort as GoPort;
							if( oldFromPort == null )
							{
								continue;
							}

							if( old2NewPorts.ContainsKey( oldFromPort ) == true )
							{
								new2OldPorts.Add( oldGoPort, old2NewPorts[ oldFromPort ] );
							}
							else
							{
								DesignerPort port				= recv.GetRightPort( count );
								if( port != null )
								{
									old2NewPorts.Add( oldFromPort, port );
									new2OldPorts.Add( oldGoPort, port );
									count++;
								}
							}
						}

						//--------
						// update

						foreach( Link link in links )
						{
							// Old links are removed only after both port maps are complete.
							link.Remove();
						}

						foreach( KeyValuePair< GoPort, GoPort > portPair in linkPorts )
						{
							// Wires old source to transmitter input, then receiver output to old
							// target; DoNewLink decides link direction from port direction.
							DoNewLink( portPair.Value, portPair.Key );
						}
						foreach( KeyValuePair< GoPort, GoPort > portPair in new2OldPorts )
						{
							DoNewLink( portPair.Value, portPair.Key );
						}
					}
				}
			}

			// Selects every transmitter and receiver created, across all nodes.
			SelectObject( newNodes );

			FinishTransaction( "Add to Transmitter & Receiver" );

			System.Windows.Forms.Cursor.Current					= System.Windows.Forms.Cursors.Default;
		}

		public virtual bool Notify( string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Only preference changes are handled; every other command is accepted and ignored.
			if( cmd == "ntf_cmd:set_preference" )
			{
				return NotifySetPreference( key, vals );
			}

			return true;
		}

		protected virtual bool NotifySetPreference( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Entries without the key and value fields are skipped.
			foreach( Dictionary<string, object> val in vals )
			{
				if( !val.ContainsKey( "pref_key" ) &&
					!val.ContainsKey( "pref_val" ) )
				{
					continue;
				}

				string tempKey = val[ "pref_key" ].ToString();
				string tempVal = val[ "pref_val" ].ToString();
				if( tempKey == "Designer:Sheet:SnapToGrid" )
				{
					// A value that does not parse leaves snapping off, because TryParse writes
					// false on failure. UpdateSheet applies the new value to the grid and arrow
					// steps.
					bool.TryParse( tempVal, out m_sheetSnapToGrid );

					UpdateSheet();
				}
				else if( tempKey == "Designer:Sheet:AudioFlow" )
				{
					bool val_bool = false;
					if( bool.TryParse( tempVal, out val_bool ) == true )
					{
						if( AudioFlowViewController != null )
						{
							// The audio-flow overlay is shown or hidden only for a parseable value
							// and when a controller exists.
							AudioFlowViewController.Visible = val_bool;
						}
					}
				}
			}

			return true;
		}

		public virtual bool Reply( string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg )
		{
			// Base view ignores replies to requests and reports success.
			return true;
		}

		//--------
		// event

		protected override void OnMouseDown( MouseEventArgs evt )
		{
			// Focus is taken before the base handles the press, so the focus notifications run
			// before any tool starts.
			Focus();
			base.OnMouseDown( evt );
		}

		protected override void OnPaint( PaintEventArgs evt )
		{
			// A paint that starts while another is running is dropped.
			if( m_Painting )
			{
				return;
			}

			try
			{
				m_Painting = true;

				// The first paint scrolls to the sheet's location, or the origin when there is
				// none, once.
				if( m_firstPaint == true )
				{
					if( Sheet != null )
					{
						DocPosition						            = Sheet.Location;
					}
					else
					{
						DocPosition						            = new PointF( 0, 0 );
					}
				}
				m_firstPaint							            = false;

				base.OnPaint( evt );
			}
			catch( Exception )
			{
				// An exception during painting is swallowed and that frame is skipped; the finally
				// block still clears the guard.
				return;
			}
			finally
			{
				m_Painting = false;
			}
		}

		protected virtual void OnTimedEvent( Object source, EventArgs e )
		{
			if( m_timer != null )
			{
				// Stopped first, so each PostRequest runs exactly one tick.
				m_timer.Stop();
			}

			if( m_postRequestInfo != null )
			{
				if( m_postRequestInfo.Tag == POST_REQ_TAG_DROP_EVENT )
				{
					DoExternalDropEvent( ( m_postRequestInfo.Info as DragInfo ) );
				}
				else if( m_postRequestInfo.Tag == POST_REQ_TAG_FOCUS )
				{
					Focus();
				}
				else if( m_postRequestInfo.Tag == POST_REQ_TAG_OPEN_MESSAGE )
				{
					MessageInfo info = m_postRequestInfo.Info as MessageInfo;
					if( info != null )
					{
						OpenMessage( info.Type, info.Message );
					}
				}
			}

			// The slot is cleared even for unrecognised tags.
			m_postRequestInfo								= null;
		}

		//--------
		// creator

        public virtual DesignerToolBar CreateToolBar()
        {
            // No toolbar by default; Initialize skips placement when this returns null.
            return null;
        }

        public virtual AudioFlowViewController CreateAudioFlowViewController()
        {
            return null;
        }

        public virtual CurtainViewController CreateCurtainViewController()
        {
            // Unlike the toolbar and audio controller, a curtain controller is always created by
            // default.
            return new CurtainViewController( this );
        }

		public override GoSheet CreateSheet()
		{
			// Screen-only page outline: clear paper, a semi-transparent yellow border and a faint
			// white margin tint, not printable or selectable, with no shadow.
			DesignerSheet newSheet								= new DesignerSheet();
			newSheet.Visible									= SheetStyle == GoViewSheetStyle.None ? false : true;
			newSheet.Printable									= false;
			newSheet.Selectable									= false;
			newSheet.Paper.BrushColor							= Color.FromArgb( 0, 0, 0, 0 );
			newSheet.Paper.PenColor								= Color.FromArgb( 100, 255, 255, 0 );
			newSheet.MarginColor								= Color.FromArgb( 50, 255, 255, 255 );
			newSheet.Paper.Shadowed								= false;

            // Page size and margins come from the saved print settings, as in UpdateSheet.
            newSheet.UpdateBounds( GetPrintPageSettings(), PrintScale );
			return newSheet;
		}

		//--------
		// etc

		public override void Undo()
		{
			// A running signal-path trace stops after undo or redo, since the graph may have
			// changed under it.
			base.Undo();

			if( AudioFlowViewController != null )
			{
				AudioFlowViewController.StopTraceSignalPath();
			}
		}

		public override void Redo()
		{
			base.Redo();

			if( AudioFlowViewController != null )
			{
				AudioFlowViewController.StopTraceSignalPath();
			}
		}


		//--------
		// print

		/// <summary>
		/// Prints through the print setup dialog, with the sheet's saved print settings (PrintKey):
		/// its preview shows the sheet as it prints, and while it is open PrintDocumentTopLeft and
		/// PrintDocumentSize follow its fit choice; what it prints with is kept there.
		/// </summary>
		public override void Print()
		{
			// Cloned because GetPrintPageSettings can return the shared default settings object,
			// which the dialog would otherwise change.
			PageSettings settings				= (PageSettings)GetPrintPageSettings().Clone();
			bool fit							= true;
			bool millimeter						= true;
			Dictionary<string, object> info		= new Dictionary<string, object>();
			// Settings saved for this sheet, under PrintKey, replace the defaults; if they are
			// missing or incomplete, the clone and fit = true, millimeter = true stay.
			if( Serializer.decode( ref info, GlobalTemporaryInstance.instance().PreferenceData.GetValue( PrintKey ).ToString() ) == true )
			{
				ConvertDictionaryToPrintInfo( ref settings, ref fit, ref millimeter, info );
			}

			using( PrintDocument document = new PrintDocument() )
			{
				document.DefaultPageSettings	= settings;
				document.PrintPage				+= PrintDocumentPage;
				// The field is set for the dialog's lifetime, so PrintDocumentSize and
				// PrintDocumentTopLeft follow the dialog while it is open.
				using( m_printSetupDialog = new PrintSetupDialog( document, fit, millimeter ) )
				{
					if( m_printSetupDialog.ShowDialog( FindForm() ) == DialogResult.OK )
					{
						// What the dialog printed with is kept for the sheet's next print and print area.
						string printInfo		= string.Empty;
						ConvertPrintInfoToDictionary( ref info, document.DefaultPageSettings, m_printSetupDialog.AutoFit, m_printSetupDialog.Millimeter );
						Serializer.encode( ref printInfo, info );
						Preference.SetPreferenceValue( PrintKey, printInfo );
					}
				}
			}
		}

		public override void PrintDocumentPage( object sender, PrintPageEventArgs e )
		{
			//--------
            // print paper

            #region keep
			float keepPrintScale				= PrintScale;

			RectangleF paper					= new RectangleF( e.MarginBounds.Top, e.MarginBounds.Left, e.MarginBounds.Width, e.MarginBounds.Height );
			RectangleF showing					= new RectangleF( PrintDocumentTopLeft, PrintDocumentSize );
			// Ratio of the paper's margin area to the printed area on each axis; the smaller one
			// fits both.
			float tempX							= paper.Width / showing.Width;
			float tempY							= paper.Height / showing.Height;
			float careScale						= Math.Min( tempX, tempY );
			// A non-positive ratio falls back to the current print scale.
			if( careScale <= 0 )
			{
				careScale						= keepPrintScale;
			}
			// Printing only ever shrinks to fit, never enlarges; for example, a 700x1000 area for
			// 1400x1000 of content gives 0.5, and with a print scale of 1 that is used.
			PrintScale							= Math.Min( keepPrintScale, careScale );

			#endregion

			//--------
			// print

			m_printing							= true;

			// Flagged around the base call, so IsPrinting reads false while the page is drawn; the
			// previous print scale is restored afterwards.
			base.PrintDocumentPage( sender, e );

			m_printing							= false;

			//--------
            // print paper

            #region release

			PrintScale							= keepPrintScale;
            #endregion
		}

		protected override void PrintDecoration( Graphics g, PrintPageEventArgs e, int hpnum, int hpmax, int vpnum, int vpmax )
		{
			//--------
			// background

			using( SolidBrush brush = new SolidBrush( BackColor ) )
			{
				// The margin area is filled with the sheet's background colour before the base
				// decoration, so the printout shows the sheet colour.
				g.FillRectangle( brush, e.MarginBounds );
			}

			//--------

			base.PrintDecoration( g, e, hpnum, hpmax, vpnum, vpmax );
		}

		public virtual bool ConvertPrintInfoToDictionary( ref Dictionary<string, object> info, PageSettings settings, bool fit, bool millimeter )
		{
			if( settings == null )
			{
				return	false;
			}

			// Replaces any dictionary the caller passed. Paper sizes and margins are in the
			// hundredths of an inch used by System.Drawing.Printing.
			info								= new Dictionary<string, object>() {
													{	PRINT_PAPER_NAME,		settings.PaperSize.PaperName },
													{	PRINT_WIDTH,			settings.PaperSize.Width },
													{	PRINT_HEIGHT,			settings.PaperSize.Height },
													{	PRINT_PAPER_RAW_KIND, 	settings.PaperSize.RawKind },
													{	PRINT_LANDSCAPE,		settings.Landscape },
													{	PRINT_MARGIN_TOP,		settings.Margins.Top },
													{	PRINT_MARGIN_LEFT,		settings.Margins.Left },
													{	PRINT_MARGIN_BOTTOM,	settings.Margins.Bottom },
													{	PRINT_MARGIN_RIGHT,		settings.Margins.Right },
													{	PRINT_COLOR_PRINT,		settings.Color },
													{	PRINT_PRINTER_NAME,		settings.PrinterSettings.PrinterName },
													{	PRINT_FIT,				fit },
													{	PRINT_MILLIMETER,		millimeter },
												};

			return	true;
		}

		public virtual bool ConvertDictionaryToPrintInfo( ref PageSettings settings, ref bool fit, ref bool millimeter, Dictionary<string, object> info )
		{
			if( info == null )
			{
				return	false;
			}

			// All thirteen keys must be present, or nothing is converted and false is returned.
			if( info.ContainsKey( PRINT_PAPER_NAME ) == false ||
				info.ContainsKey( PRINT_WIDTH ) == false ||
				info.ContainsKey( PRINT_HEIGHT ) == false ||
				info.ContainsKey( PRINT_PAPER_RAW_KIND ) == false ||
				info.ContainsKey( PRINT_LANDSCAPE ) == false ||
				info.ContainsKey( PRINT_MARGIN_TOP ) == false ||
				info.ContainsKey( PRINT_MARGIN_LEFT ) == false ||
				info.ContainsKey( PRINT_MARGIN_BOTTOM ) == false ||
				info.ContainsKey( PRINT_MARGIN_RIGHT ) == false ||
				info.ContainsKey( PRINT_COLOR_PRINT ) == false ||
				info.ContainsKey( PRINT_PRINTER_NAME ) == false ||
				info.ContainsKey( PRINT_FIT ) == false ||
				info.ContainsKey( PRINT_MILLIMETER ) == false )
			{
				return	false;
			}

			// Starts from a clone of the default settings, so fields not stored here come from the
			// defaults.
			settings							= (PageSettings)DNVAL.PAGE_SETTINGS_DEFAULT.Clone();
			string paperName					= info[ PRINT_PAPER_NAME ].ToString();
			string printerName					= info[ PRINT_PRINTER_NAME ].ToString();
			int width							= settings.PaperSize.Width;
			int height							= settings.PaperSize.Height;
			int rawKind							= settings.PaperSize.RawKind;
			bool landscape						= settings.Landscape;
			int marginsTop						= settings.Margins.Top;
			int marginsLeft						= settings.Margins.Left;
			int marginsBottom					= settings.Margins.Bottom;
			int marginsRight					= settings.Margins.Right;
			bool color							= settings.Color;

			// Parsing stops at the first failure, leaving settings as the fresh clone; fit and
			// millimeter are out-parameters of TryParse, so one that parsed before the failure
			// keeps its new value and a failed one becomes false.
			if( int.TryParse( info[ PRINT_WIDTH ].ToString(), out width ) == false ||
				int.TryParse( info[ PRINT_HEIGHT ].ToString(), out height ) == false ||
				int.TryParse( info[ PRINT_PAPER_RAW_KIND ].ToString(), out rawKind ) == false ||
				bool.TryParse( info[ PRINT_LANDSCAPE ].ToString(), out landscape ) == false ||
				int.TryParse( info[ PRINT_MARGIN_TOP ].ToString(), out marginsTop ) == false ||
				int.TryParse( info[ PRINT_MARGIN_LEFT ].ToString(), out marginsLeft ) == false ||
				int.TryParse( info[ PRINT_MARGIN_BOTTOM ].ToString(), out marginsBottom ) == false ||
				int.TryParse( info[ PRINT_MARGIN_RIGHT ].ToString(), out marginsRight ) == false ||
				bool.TryParse( info[ PRINT_COLOR_PRINT ].ToString(), out color ) == false ||
				bool.TryParse( info[ PRINT_FIT ].ToString(), out fit ) == false ||
				bool.TryParse( info[ PRINT_MILLIMETER ].ToString(), out millimeter ) == false )
			{
				return	false;
			}

			// An empty stored paper name keeps the default paper's name; an empty printer name
			// keeps the default printer.
			if( paperName == "" )
			{
				paperName						= settings.PaperSize.PaperName;
			}

			if( printerName != "" )
			{
				settings.PrinterSettings.PrinterName	= printerName;
			}

			PaperSize size						= new PaperSize( paperName, width, height );
			size.RawKind						= rawKind;
			settings.PaperSize					= size;
			settings.Landscape					= landscape;
			// The Margins constructor takes left, right, top, bottom in that order.
			settings.Margins					= new Margins( marginsLeft, marginsRight, marginsTop, marginsBottom );
			settings.Color						= color;

			return	true;
		}

		public virtual PageSettings GetPrintPageSettings()
		{
			// Returns the shared default instance itself when nothing is saved or the saved text
			// cannot be decoded, so callers that change the result must clone it first, as Print
			// does.
			PageSettings settings				= DNVAL.PAGE_SETTINGS_DEFAULT;
			bool fit							= true;
			bool millimeter						= true;

			string printInfo					= GlobalTemporaryInstance.instance().PreferenceData.GetValue( PrintKey ).ToString();
			if( printInfo != string.Empty )
			{
				Dictionary<string, object> info	= new Dictionary<string, object>();
				if( Serializer.decode( ref info,  printInfo ) == true )
				{
					ConvertDictionaryToPrintInfo( ref settings, ref fit, ref millimeter, info );
				}
			}

			return settings;
		}

		//--------
		// object

		public virtual bool AddObject( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Base view supports neither adding nor deleting objects by request.
			return	false;
		}

		public virtual bool DelObject( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			return	false;
		}

		public virtual bool SetObjectInfo( string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			bool retval											= false;
			// Port-label updates find their node anywhere in the document; every other command
			// applies to the current selection.
			if( cmd == "designer_object_port_labels" )
			{
				retval											= SetObjectInfoForObjectPortLabels( cmd, key, vals );
			}
			else
			{
				retval											= SetObjectInfoForSelection( cmd, key, vals );
			}

			return retval;
		}

		protected virtual bool SetObjectInfoForObjectPortLabels( string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			bool retval											= false;
			StartTransaction();

			bool		selected								= false;
			int			no										= 0;
			// A selected port passes its number to the node, so the labels are applied relative to
			// that port.
			DesignerPort	selectedPort						= Selection.Primary as DesignerPort;
			if( selectedPort != null )
			{
				selected										= true;
				no												= selectedPort.No;
			}

			string										uniqueID					= key[ "object_uniq_id" ].ToString();
			// The first designer node in the document with the requested id receives the labels.
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerNode ) ) )
			{
				IDesignerNode target = obj as IDesignerNode;
				if( target == null )
				{
					continue;
				}

				if( target.UniqueID != uniqueID )
				{
					continue;
				}

				retval											= target.SetPortLabels( vals, selected, no );
				break;
			}

			// A failed or missing update aborts the transaction, so nothing partial is left for
			// undo.
			if( retval == true )
			{
				FinishTransaction( "set object port labels" );
			}
			else
			{
				AbortTransaction();
			}

			return	retval;
		}

		protected virtual bool SetObjectInfoForSelection( string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Every selected object receives the command, not only the one with the id; same tells
			// each setter whether it is that object.
			if( key.ContainsKey( "object_uniq_id" ) == false )
			{
				return	false;
			}

			bool retval											= false;
			StartTransaction();

			string uniqueID										= key[ "object_uniq_id" ].ToString();
			foreach( GoObject obj in Selection )
			{
				bool same										= true;

				IDesignerObject target							= obj as IDesignerObject;
				if( target != null )
				{
					if( target.UniqueID != uniqueID )
					{
						same									= false;
					}

					bool resized								= false;
					if( cmd == "designer_object_size" )
					{
						// Size and location changes on grouped objects make the parent group
						// resize afterwards.
						retval									= target.SetSize( vals, same, this );
						if( retval == true )
						{
							if( obj.Parent as DesignerGroup != null )
							{
								resized							= true;
							}
						}
					}
					else if( cmd == "designer_object_location" )
					{
						retval									= target.SetLocation( vals, same, this );
						if( retval == true )
						{
							if( obj.Parent as DesignerGroup != null )
							{
								resized							= true;
							}
						}
					}
					else if( cmd == "designer_object_font" )
					{
						retval									= target.SetFont( vals, same );
					}
					else if( cmd == "designer_object_font_color" )
					{
						retval									= target.SetFontColor( vals, same );
					}
					else if( cmd == "designer_object_background_color" )
					{
						retval									= target.SetBackgroundColor( vals, same );
					}
					else if( cmd == "designer_object_foreground_color" )
					{
						retval									= target.SetForegroundColor( vals, same );
					}
					else if( cmd == "designer_object_border_color" )
					{
						retval									= target.SetBorderColor( vals, same );
					}
					else if( cmd == "designer_object_brush_style" )
					{
						retval									= target.SetBrushStyle( vals, same );
					}

					// The group is resized only after its child has changed.
					if( resized == true )
					{
						( obj.Parent as DesignerGroup ).ResizeGroup();
					}
				}

				// One object can match several interfaces and classes in turn; each block handles
				// only its own commands.
				IDesignerNode targetNode						= obj as IDesignerNode;
				if( targetNode != null )
				{
					if( targetNode.UniqueID != uniqueID )
					{
						same									= false;
					}

					if( cmd == "designer_object_label" )
					{
						retval									= targetNode.SetLabel( vals, same );
					}
					else if( cmd == "designer_object_output_wiring_step" )
					{
						retval									= targetNode.SetFromEndSegmentLengthStep( vals, same );
					}
					else if( cmd == "designer_object_input_wiring_step" )
					{
						retval									= targetNode.SetToEndSegmentLengthStep( vals, same );
					}
				}

				TextNode targetText								= obj as TextNode;
				if( targetText != null )
				{
					if( targetText.UniqueID != uniqueID )
					{
						same									= false;
					}

					if( cmd == "designer_text_horizontal_alignment" )
					{
						retval									= targetText.SetHorizontalAlignment( vals, same );
					}
					else if( cmd == "designer_text_vertical_alignment" )
					{
						retval									= targetText.SetVerticalAlignment( vals, same );
					}
					else if( cmd == "designer_object_border_width" )
					{
						retval									= targetText.SetBorderWidth( vals, same );
					}
					else if( cmd == "designer_text_message" )
					{
						retval									= targetText.SetMessage( vals, same );
					}
				}

				Port targetPort									= obj as Port;
				if( targetPort != null )
				{
					if( targetPort.UniqueID != uniqueID )
					{
						same									= false;
					}

					if( cmd == "designer_port_label" )
					{
						retval									= targetPort.SetPortLabel( vals, same );
					}
					else if( cmd == "designer_port_color" )
					{
						retval									= targetPort.SetPortColor( vals, same );
					}
					else if( cmd == "designer_object_font_color" )
					{
						retval									= targetPort.SetFontColor( vals, same );
					}
				}

				Link targetLink									= obj as Link;
				if( targetLink != null )
				{
					if( targetLink.UniqueID != uniqueID )
					{
						same									= false;
					}

					if( cmd == "designer_link_label" )
					{
						retval									= targetLink.SetLinkLabel( vals, same );
					}
					else if( cmd == "designer_link_color" )
					{
						retval									= targetLink.SetLinkColor( vals, same );
					}
					else if( cmd == "designer_link_width" )
					{
						retval									= targetLink.SetLinkWidth( vals, same );
					}
					else if( cmd == "designer_link_alignment" )
					{
						retval									= targetLink.SetLinkAlignment( vals, same );
					}
					else if( cmd == "designer_link_routing" )
					{
						retval									= targetLink.SetLinkRouting( vals, same );
					}
					else if( cmd == "designer_link_auto_block_avoidance" )
					{
						retval									= targetLink.SetLinkAutoBlockAvoidance( vals, same );
					}
					else if( cmd == "designer_link_orthogonal_wire" )
					{
						retval									= targetLink.SetLinkOrthogonalWire( vals, same );
					}
					else if( cmd == "designer_link_orthogonal_wire_style" )
					{
						retval									= targetLink.SetLinkOrthogonalWireStyle( vals, same );
					}
					else if( cmd == "designer_object_font" )
					{
						retval									= targetLink.SetFont( vals, same );
					}
					else if( cmd == "designer_object_font_color" )
					{
						retval									= targetLink.SetFontColor( vals, same );
					}
				}

				Line targetLine									= obj as Line;
				if( targetLine != null )
				{
					if( targetLine.UniqueID != uniqueID )
					{
						same									= false;
					}

					if( cmd == "designer_object_border_width" )
					{
						retval									= targetLine.SetBorderWidth( vals, same );
					}
					else if( cmd == "designer_line_dashes" )
					{
						retval									= targetLine.SetLineDashe( vals, same );
					}
				}

				Polygon targetPoly								= obj as Polygon;
				if( targetPoly != null )
				{
					if( targetPoly.UniqueID != uniqueID )
					{
						same									= false;
					}

					if( cmd == "designer_polygon_style" )
					{
						retval									= targetPoly.SetPolygonStyle( vals, same );
					}
				}
			}

			// retval is the result of the last setter that ran, so it alone decides whether the
			// transaction is kept or aborted.
			if( retval == true )
			{
				FinishTransaction( "set object info" );
			}
			else
			{
				AbortTransaction();
			}

			return	retval;
		}

		//--------
		// select

		public virtual bool SelectObject( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Scrolls to and selects the first object with the id, clearing other selections. It
			// returns true even when no object matches.
			if( key.ContainsKey( "object_uniq_id" ) == false )
			{
				return	false;
			}

			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			string uniqueID										= key[ "object_uniq_id" ].ToString();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerObject ) ) )
			{
				IDesignerObject target = obj as IDesignerObject;
				if( target == null )
				{
					continue;
				}

				if( target.UniqueID != uniqueID )
				{
					continue;
				}

				ScrollRectangleToVisible( obj.Bounds );
				SelectObject( obj );
				break;
			}

			return	true;
		}

		public virtual bool SelectAll( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			bool retval											= true;

			// Reads the kind from the first entry; an unknown "select_all_type" selects nothing
			// but still returns true.
			if( vals == null || vals.Count <= 0 )
			{
				return false;
			}

			Dictionary<string, object> val						= vals[ 0 ];
			if( val.ContainsKey( "select_all_type" ) == false )
			{
				return false;
			}

			string type											= val[ "select_all_type" ].ToString();
			if( type == "All" )
			{
				SelectAll();
			}
			else if( type == "Wires" )
			{
				SelectAllWires();
			}
			else if( type == "Graphics" )
			{
				SelectAllGraphics();
			}

			return retval;
		}

		protected virtual GoCollection GetSelectAllObjects()
		{
			// With a selection, select-all works within the current scope: a selected group
			// contributes its children, a top-level object the whole document, and a nested object
			// its siblings.
			GoCollection col												= new GoCollection();
			if( 0 < Selection.Count )
			{
				foreach( GoObject obj in Selection )
				{
					if( obj is DesignerGroup )
					{
						foreach( GoObject o in obj as DesignerGroup )
						{
							if( o.Selectable && !( o is DesignerPort ) && !col.Contains( o ) )
							{
								col.Add( o );
							}
						}
					}
					else
					{
						if( obj.Parent == null )
						{
							// Within a scope, hidden objects are included; only the no-selection
							// case below filters by visibility.
							foreach( GoObject o in Document )
							{
								if( o.Selectable && !( o is DesignerPort ) && !col.Contains( o ) )
								{
									col.Add( o );
								}
							}
						}
						else
						{
							foreach( GoObject o in obj.Parent )
							{
								if( o.Selectable && !( o is DesignerPort ) && !col.Contains( o ) )
								{
									col.Add( o );
								}
							}
						}
					}
				}
			}
			else
			{
				// With nothing selected, every visible, selectable, top-level object other than a
				// port is taken.
				foreach( GoObject o in Document )
				{
					if( o.Selectable && !( o is DesignerPort ) && o.Visible )
					{
						col.Add( o );
					}
				}
			}

			return col;
		}

		public override void SelectAll()
		{
			// Replaces the selection, which also sends the selection notification.
			GoCollection			selectCol				= GetSelectAllObjects();
			SelectObject( selectCol );
		}

		public virtual void SelectAllWires()
		{
			// Filters the select-all scope down to designer links.
			GoCollection			selectCol				= new GoCollection();

			GoCollection			allObjCol				= GetSelectAllObjects();
			foreach( GoObject obj in allObjCol )
			{
				if( obj is DesignerLink )
				{
					selectCol.Add( obj );
				}
			}

			SelectObject( selectCol );
		}

		public virtual void SelectAllGraphics()
		{
			// Filters the scope down to text, line and polygon objects.
			GoCollection			selectCol				= new GoCollection();

			GoCollection			allObjCol				= GetSelectAllObjects();
			foreach( GoObject obj in allObjCol )
			{
				if( obj is TextNode ||
					obj is Line ||
					obj is Polygon )
				{
					selectCol.Add( obj );
				}
			}

			SelectObject( selectCol );
		}

		public virtual void SelectPairObject( object obj )
        {
			// Pairs are found by label: a transmitter selects every receiver with the same
			// ObjectLabel, and the reverse; any other object selects nothing, which clears the
			// selection.
			GoCollection			selectCol				= new GoCollection();

			if( obj == null )
			{
				obj											= Selection.Primary;
			}
			if( obj is Transmitter )
			{
				selectCol									= SearchReceiverConnectedTransmitter( obj as Transmitter );
			}
			else if( obj is Receiver )
			{
				selectCol									= SearchTransmitterConnectedReceiver( obj as Receiver );
			}

			SelectObject( selectCol );

            // Scrolls to the union of the found objects.
            RectangleF rectf                                = ObjectBoundsController.GetBounds( selectCol );
            ScrollRectangleToVisible( rectf );
		}

		public virtual GoCollection SearchReceiverConnectedTransmitter( Transmitter trans )
		{
			// Looks up receivers by label; a null transmitter, or a document that is not a
			// DesignerDocument, gives an empty collection.
			if( trans == null )
			{
				return new GoCollection();
			}

			return SearchReceiverConnectedTransmitter( trans.ObjectLabel );
		}

		public virtual GoCollection SearchReceiverConnectedTransmitter( string label )
		{
			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return new GoCollection();
			}

			GoCollection retCol									= new GoCollection();
			// Only receivers are scanned, and every receiver with the exact label is returned.
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( Receiver ) ) )
			{
				Receiver recObj = obj as Receiver;
				if( recObj == null )
				{
					continue;
				}

				if( recObj.ObjectLabel != label )
				{
					continue;
				}

				retCol.Add( recObj );
			}

			return retCol;
		}

		public virtual GoCollection SearchTransmitterConnectedReceiver( Receiver recv )
		{
			if( recv == null )
			{
				return new GoCollection();
			}

			return SearchTransmitterConnectedReceiver( recv.ObjectLabel );
		}

		public virtual GoCollection SearchTransmitterConnectedReceiver( string label )
		{
			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return new GoCollection();
			}

			GoCollection retCol									= new GoCollection();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( Transmitter ) ) )
			{
				Transmitter transObj = obj as Transmitter;
				if( transObj == null )
				{
					continue;
				}

				if( transObj.ObjectLabel != label )
				{
					continue;
				}

				retCol.Add( transObj );
			}

			return retCol;
		}

		//--------
		// set

		public virtual bool SetSheetMode( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Reads "sheet_mode" from the first value entry; an unchanged mode does nothing.
			if( vals == null )
			{
				return false;
			}
			if( 0 >= vals.Count )
			{
				return false;
			}

			Dictionary<string, object> val						= vals.First();
			if( val.ContainsKey( "sheet_mode" ) == false )
			{
				return false;
			}

			string lastMode										= Mode;
			string mode											= val[ "sheet_mode" ].ToString();

			if( lastMode != mode )
			{
				// Image editing has no tool, so this branch selects the image node and notifies
				// itself; the other modes notify through the Tool setter.
				if( mode == "editing_sheet_image" )
				{
					m_imageEditing								= true;
					ImageNode.Selectable						= ImageEditable;
					Selection.Clear();
					Selection.Add( ImageNode );

					//--------------------------------
					// notify
					Dictionary<string, object> tempKey			= new Dictionary<string, object>();
					tempKey.Add( "sheet_uniq_id", UniqueID );
					ConnectorInterface.notify(
						"designer_notify_set_sheet_mode",
						tempKey,
						new List<Dictionary<string, object>>() {
							GetNotifyInfo(),
						}
					);
				}
				else if( mode == "drawing_line" )
				{
					Tool										= new LineDrawingTool( this );
				}
				else if( mode == "drawing_polygon" )
				{
					Tool										= new PolygonDrawingTool( this );
				}
				else
				{
					// "selecting" and any unknown mode both go back to the default tool.
					Tool										= DefaultTool;
				}
			}

			return true;
		}

		public virtual bool SetSheetImage( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			//-------- param check
			bool retval											= true;
			// Does nothing when the name equals the current one; any exception aborts the open
			// transaction and returns false.
			if( key.ContainsKey( "image_name" ) == false )
			{
				return	false;
			}
			string imageName									= key[ "image_name" ].ToString();

			if( ImageNode == null )
			{
				return	false;
			}

			try
			{
				if( ImageName != imageName )
				{
					StartTransaction();

					string lastName								= ImageName;
					Image lastImage								= Image;

					ImageNode.SetImage( imageName );

					// The old and new name and image are stored in the change record, so
					// UndoRedoChangeValue can put either back.
					Dictionary<string,object> lastCheck			= new Dictionary<string,object>();
					lastCheck.Add( "name", lastName );
					lastCheck.Add( "image", lastImage );

					Dictionary<string,object> newCheck			= new Dictionary<string,object>();
					newCheck.Add("name", imageName);
					newCheck.Add("image", Image);

					Document.RaiseChanged(
						CHANGED_HINT_SCENE_CHANGED_IMAGE,
						0, null, 0, lastCheck,
						RectangleF.Empty,
						0, newCheck,
						RectangleF.Empty
					);

					// The image node is moved to the first position in its layer and hidden when
					// no image loaded.
					ImageNode.Layer.MoveBefore( null, ImageNode );
					ImageNode.Visible							= ( ImageNode.Image == null ? false : true );

					FinishTransaction( "sheet image changed" );

					//--------
					// notify

					List<Dictionary<string, object>> temp		= new List<Dictionary<string, object>>();
					Dictionary<string, object> tempKey			= GetNotifyInfo();
					temp.Add( tempKey );
					Dictionary<string, object> notifyKey		= new Dictionary<string, object>();
					notifyKey.Add( "sheet_uniq_id", UniqueID );
					ConnectorInterface.notify(
						"designer_notify_set_sheet_image",
						notifyKey,
						temp
					);
				}
			}
			catch( Exception )
			{
				AbortTransaction();
				retval											= false;
			}

			return retval;
		}

		public virtual bool SetSheetColor( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Parses "background_color" from the first value entry; an unchanged colour succeeds
			// without a transaction.
			if( vals == null || vals.Count <= 0 )
			{
				return false;
			}

			Dictionary<string, object> val						= vals[ 0 ];

			//-------- param check
			if( val.ContainsKey( "background_color" ) == false )
			{
				return false;
			}

			Color	backgroundColor								= BackColor;
			Color	newBackgroundColor							= Color.Empty;
			newBackgroundColor									= DesignerColor.SimpleStringParse( newBackgroundColor,  val[ "background_color" ].ToString() );

			if( newBackgroundColor.Equals( backgroundColor ) == false )
			{
				StartTransaction();
				// The change is raised with the old paper colour before anything changes, so undo
				// can restore it.
				Document.RaiseChanged(
					CHANGED_HINT_SCENE_CHANGED_BACKGROUND_COLOR, 
					0, null, 0, Document.PaperColor,
					RectangleF.Empty,
					0, newBackgroundColor,
					RectangleF.Empty
				);

				Document.PaperColor								= newBackgroundColor;
				BackColor										= newBackgroundColor;

				// UpdateSheet restores these colours only when the sheet has a database record.
				UpdateSheet();

				FinishTransaction( "sheet color changed" );

				//--------
				// notify

				List<Dictionary<string, object>> temp			= new List<Dictionary<string, object>>();
				Dictionary<string, object> tempKey				= GetNotifyInfo();
				temp.Add( tempKey );
				Dictionary<string, object> notifyKey			= new Dictionary<string, object>();
				notifyKey.Add( "sheet_uniq_id", UniqueID );
				ConnectorInterface.notify(
					"designer_notify_set_sheet_background_color",
					notifyKey,
					temp
				);
			}

			return true;
		}

		public virtual bool SetSheetLabel( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			if( vals == null || vals.Count <= 0 )
			{
				return false;
			}

			Dictionary<string, object> val						= vals[ 0 ];

			//-------- param check
			if( val.ContainsKey( "label" ) == false )
			{
				return false;
			}

			string label										= Label;
			string newLabel										= "";
			newLabel											= val[ "label" ].ToString();
			// Labels longer than 48 characters are cut; a 50-character label keeps its first 48.
			if( 48 < newLabel.Count() )
			{
				newLabel										= newLabel.Substring( 0, 48 );
			}

			if( label != newLabel )
			{
				//-------- error check

				DesignerDocument sheetDoc						= Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return	false;
				}

				StartTransaction();
				// Raised before the label is stored, so Label still holds the old value for the
				// undo record.
				Document.RaiseChanged(
					CHANGED_HINT_SHEET_LABEL_CHANGED,
					0, null, 0, Label,
					RectangleF.Empty,
					0, newLabel,
					RectangleF.Empty
				);

				sheetDoc.SheetLabel								= newLabel;

				FinishTransaction( "sheet label changed" );

				//--------
				// notify

				List<Dictionary<string, object>> temp			= new List<Dictionary<string, object>>();
				Dictionary<string, object> tempKey				= GetNotifyInfo();
				temp.Add( tempKey );
				Dictionary<string, object> notifyKey			= new Dictionary<string, object>();
				notifyKey.Add( "sheet_uniq_id", UniqueID );
				ConnectorInterface.notify(
					"designer_notify_set_sheet_label",
					notifyKey,
					temp
				);
			}

			return true;
		}

		public virtual bool SetSheetLayer( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			if( vals == null || vals.Count <= 0 )
			{
				return false;
			}

			Dictionary<string, object> val						= vals[ 0 ];

			//-------- param check
			if( val.ContainsKey( "sheet_layer" ) == false )
			{
				return false;
			}

			string layer										= Layer;
			string newLayer										= "";
			newLayer											= val[ "sheet_layer" ].ToString();

			if( layer != newLayer )
			{
				//-------- error check

				DesignerDocument sheetDoc						= Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return	false;
				}

				StartTransaction();

				// The new layer is stored before the change is raised; the old value was captured
				// earlier.
				sheetDoc.SheetLayer								= newLayer;

				Document.RaiseChanged(
					CHANGED_HINT_SHEET_LAYER_CHANGED,
					0, null, 0, layer,
					RectangleF.Empty,
					0, newLayer,
					RectangleF.Empty
				);

				FinishTransaction( "sheet layer changed" );

				//--------
				// notify

				List<Dictionary<string, object>> temp			= new List<Dictionary<string, object>>();
				Dictionary<string, object> tempKey				= GetNotifyInfo();
				temp.Add( tempKey );
				Dictionary<string, object> notifyKey			= new Dictionary<string, object>();
				notifyKey.Add( "sheet_uniq_id", UniqueID );
				ConnectorInterface.notify(
					"designer_notify_set_sheet_layer",
					notifyKey,
					temp
				);

				// Selection is cleared, and reported empty, after a layer switch, and any
				// signal-path trace stops.
				Selection.Clear();
				NotifySelectObject();

                AudioFlowViewController.StopTraceSignalPath();
			}

			return true;
		}

		public virtual bool SetSheetLayerSwitchDown( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			// Base view ignores layer switching requests.
			return true;
		}

		public virtual bool SetSheetLayerSwitchUp( Dictionary<string, object> key, List<Dictionary<string, object>> vals )
		{
			return true;
		}

		//--------
		// get

		public virtual bool GetObjectInfo( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			// The selection is searched first; only the first matching object fills vals, and its
			// notify key is merged into the first entry.
			if( key == null )
			{
				return false;
			}
			if( key.ContainsKey( "object_uniq_id" ) == false )
			{
				return false;
			}

			bool retval											= true;
			string uniqueID										= key[ "object_uniq_id" ].ToString();
			foreach( GoObject obj in Selection )
			{
				IDesignerObject target							= obj as IDesignerObject;
				if( target != null )
				{
					if( target.UniqueID != uniqueID )
					{
						continue;
					}

					retval										= target.GetProperties( ref vals );
					if( retval == false || vals.Count <= 0 )
					{
						break;
					}

					Dictionary<string, object> val				= vals[ 0 ];
					target.GetNotifyKey( ref val );

					break;
				}
			}
			// Falls back to the whole document when the selection gave nothing; a caller passing a
			// non-empty vals skips this fallback.
			if( vals.Count == 0 )
			{
				DesignerDocument sheetDoc						= Document as DesignerDocument;
				if( sheetDoc != null )
				{
					foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerObject ) ) )
					{
						IDesignerObject target					= obj as IDesignerObject;
						if( target != null )
						{
							if( target.UniqueID != uniqueID )
							{
								continue;
							}

							retval								= target.GetProperties( ref vals );
							if( retval == false || vals.Count <= 0 )
							{
								break;
							}

							Dictionary<string, object> val		= vals[ 0 ];
							target.GetNotifyKey( ref val );

							break;
						}
					}
				}
			}

			return retval;
		}

		public virtual bool GetObjectInfoList( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			// Lists top-level designer objects of one layer by name, or of the whole document when
			// no layer or an unknown layer is given.
			if( key == null )
			{
				return false;
			}

			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			//-------- error check
			IGoCollection layer									= null;
			if( key.ContainsKey( "sheet_layer" ) == true )
			{
				string layerString								= key[ "sheet_layer" ].ToString();
				if( layerString != string.Empty )
				{
					layer										= sheetDoc.GetLayer( layerString );
				}
			}
			if( layer == null )
			{
				layer												= sheetDoc;
			}

			vals												= new List<Dictionary<string, object>>();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( layer, typeof( IDesignerObject ) ) )
			{
				IDesignerObject target							= obj as IDesignerObject;
				if( target != null )
				{
					if( target.IsTopObject == true )
					{
						Dictionary<string, object> tempKey		= new Dictionary<string, object>();
						bool keyRetval							= target.GetNotifyKey( ref tempKey );
						if( keyRetval == true )
						{
							List<Dictionary<string, object>> tempObjInfos	= new List<Dictionary<string, object>>();
							bool objRetval							= target.GetProperties( ref tempObjInfos );
							if( objRetval == true )
							{
								if( tempObjInfos.Count != 0 )
								{
									// Each entry is the object's notify key overlaid with its
									// first property set; properties win over key fields with the
									// same name.
									foreach( KeyValuePair< string, object > objInfo in tempObjInfos.First() )
									{
										if( tempKey.ContainsKey( objInfo.Key ) == true )
										{
											tempKey[ objInfo.Key ] = objInfo.Value;
										}
										else
										{
											tempKey.Add( objInfo.Key, objInfo.Value );
										}
									}

									vals.Add( tempKey );
								}
							}
						}
					}
				}
			}

			return true;
		}

		public virtual bool GetObjectPorts( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			//
			// param check
			if( key == null )
			{
				// Requires an object_uniq_id; unknown ids return true with vals unchanged.
				return false;
			}
			if( key.ContainsKey( "object_uniq_id" ) == false )
			{
				return false;
			}

			string uniqueID										= key[ "object_uniq_id" ].ToString();

			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			GoCollection nodes									= sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerNode ) );

			bool retval											= true;
			foreach( GoObject obj in nodes )
			{
				IDesignerNode target							= obj as IDesignerNode;
				if( target != null )
				{
					if( target.UniqueID != uniqueID )
					{
						continue;
					}

					//-------- left ports

					for( int num = 0 ; num < target.LeftPortsCount ; num++ )
					{
						// Ports are appended left, right, top, bottom, each side by index; a
						// missing port or failed property read returns false with vals partly
						// filled.
						DesignerPort port						= target.GetLeftPort( num );
						if( port == null )
						{
							return false;
						}

						List<Dictionary<string, object>> tempVals	= new List<Dictionary<string, object>>();
						if( port.GetProperties( ref tempVals ) == false )
						{
							return false;
						}

						vals.AddRange( tempVals );
					}

					//-------- right ports

					for( int num = 0 ; num < target.RightPortsCount ; num++ )
					{
						DesignerPort port						= target.GetRightPort( num );
						if( port == null )
						{
							return false;
						}

						List<Dictionary<string, object>> tempVals	= new List<Dictionary<string, object>>();
						if( port.GetProperties( ref tempVals ) == false )
						{
							return false;
						}

						vals.AddRange( tempVals );
					}

					//-------- top ports

					for( int num = 0 ; num < target.TopPortsCount ; num++ )
					{
						DesignerPort port						= target.GetTopPort( num );
						if( port == null )
						{
							return false;
						}

						List<Dictionary<string, object>> tempVals	= new List<Dictionary<string, object>>();
						if( port.GetProperties( ref tempVals ) == false )
						{
							return false;
						}

						vals.AddRange( tempVals );
					}

					//-------- bottom ports

					for( int num = 0 ; num < target.BottomPortsCount ; num++ )
					{
						DesignerPort port						= target.GetBottomPort( num );
						if( port == null )
						{
							return false;
						}

						List<Dictionary<string, object>> tempVals	= new List<Dictionary<string, object>>();
						if( port.GetProperties( ref tempVals ) == false )
						{
							return false;
						}

						vals.AddRange( tempVals );
					}

					break;
				}
			}

			return retval;
		}

		public virtual bool GetObjectLinks( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			//
			// param check
			if( key == null )
			{
				return false;
			}
			if( key.ContainsKey( "object_uniq_id" ) == false )
			{
				return false;
			}

			string uniqueID										= key[ "object_uniq_id" ].ToString();

			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			GoCollection nodes									= sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerNode ) );

			bool retval											= true;
			foreach( GoObject obj in nodes )
			{
				IDesignerNode target							= obj as IDesignerNode;
				if( target != null )
				{
					if( target.UniqueID != uniqueID )
					{
						continue;
					}

					// Every DesignerLink on the node is appended, whichever end it is on.
					GoNode t_node								= target as GoNode;
					if( t_node == null )
					{
						return false;
					}

					foreach( IGoLink t_link in t_node.Links )
					{
						DesignerLink link						= t_link as DesignerLink;
						if( link != null )
						{
							List<Dictionary<string, object>> tempVals	= new List<Dictionary<string, object>>();
							if( link.GetProperties( ref tempVals ) == false )
							{
								return false;
							}

							vals.AddRange( tempVals );
						}
					}

					break;
				}
			}

			return retval;
		}


		public virtual bool GetObjectSignalPorts( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			//
			// param check
			if( key == null )
			{
				return false;
			}
			if( key.ContainsKey( "object_uniq_id" ) == false )
			{
				return false;
			}

			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			GoCollection nodes									= sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( IDesignerObject ) );

			string uniqueID										= key[ "object_uniq_id" ].ToString();
			bool retval											= true;
			foreach( GoObject obj in nodes )
			{
				IDesignerObject target							= obj as IDesignerObject;
				if( target != null )
				{
					if( target.UniqueID != uniqueID )
					{
						continue;
					}

					// The matched object must be a port-group node; otherwise false.
					IPortGroupNode devTarget					= obj as IPortGroupNode;
					if( devTarget == null )
					{
						retval									= false;
						break;
					}

					retval										= devTarget.GetSignalPorts( ref vals );

					break;
				}
			}

			return retval;
		}

		//--------
		// get for view info

		public virtual bool GetZoom( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			if( vals == null )
			{
				return false;
			}

			// Reports the user-facing scale, 1.0 at normal size.
			float zoom											= DocScale;
			Dictionary<string, object> tempKey					= new Dictionary<string, object>();
			tempKey.Add( "sheet_zoom", zoom );
			vals.Add( tempKey );

			return true;
		}

		public virtual bool GetSelectObject( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			// When the primary is not a designer object, its closest designer ancestor is used.
			IDesignerObject obj									= Selection.Primary as IDesignerObject;
			if( obj == null )
			{
				GoObject temp = Selection.Primary;
				while( temp != null )
				{
					temp										= temp.Parent;
					if( temp is IDesignerObject == true )
					{
						obj										= temp as IDesignerObject;
						break;
					}
				}
			}
			// The sheet image counts as no selection, so the sheet's own info is returned.
			if( obj == ImageNode )
			{
				obj												= null;
			}

			if( obj == null )
			{
				vals.Add( GetNotifyInfo() );
			}
			else
			{
				obj.GetProperties( ref vals );
				if( 0 < vals.Count )
				{
					Dictionary<string, object> temp				= vals[ 0 ];
					obj.GetNotifyKey( ref temp );
				}
			}

			return true;
		}

		public virtual bool GetFuncEnable( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			if( key == null )
			{
				return false;
			}
			if( vals == null )
			{
				return false;
			}

			// Each enable check runs in full here, including CanPaste's lazy copy-data refresh.
			bool canUndo										= CanUndo();
			bool canredo										= CanRedo();
			bool cancut											= CanCut();
			bool cancopy										= CanCopy();
			bool canpaste										= CanPaste();
			bool canpasteparameters								= CanPasteParameters();
			bool canpastetogroup								= CanPasteToGroup();
			bool candelete										= CanDelete();
			bool canduplicate									= CanDuplicate();
			bool canobjectlocationalign							= CanLocationAlign();
			bool canobjectsizealign								= CanSizeAlign();
			bool cancreategroup									= CanCreateGroup();
			bool canunpackgroup									= CanUnpackGroup();
			bool canprotectgroup								= CanProtectGroup();
			bool canunbundlewires								= CanUnbundleWires();
			bool canbundlewires									= CanBundleWires();

			UInt32 flags										= 0;
			// One bit per function, undo at bit 0 through bundle at bit 15; for example, only undo
			// and copy give 1 + 8 = 9.
			flags												|= ( UInt32 ) ( canUndo					? ( 1 << 0 ) : 0 );
			flags												|= ( UInt32 ) ( canredo					? ( 1 << 1 ) : 0 );
			flags												|= ( UInt32 ) ( cancut					? ( 1 << 2 ) : 0 );
			flags												|= ( UInt32 ) ( cancopy					? ( 1 << 3 ) : 0 );
			flags												|= ( UInt32 ) ( canpaste				? ( 1 << 4 ) : 0 );
			flags												|= ( UInt32 ) ( canpasteparameters		? ( 1 << 5 ) : 0 );
			flags												|= ( UInt32 ) ( canpastetogroup			? ( 1 << 6 ) : 0 );
			flags												|= ( UInt32 ) ( candelete				? ( 1 << 7 ) : 0 );
			flags												|= ( UInt32 ) ( canduplicate				? ( 1 << 8 ) : 0 );
			flags												|= ( UInt32 ) ( canobjectlocationalign	? ( 1 << 9 ) : 0 );
			flags												|= ( UInt32 ) ( canobjectsizealign		? ( 1 << 10 ) : 0 );
			flags												|= ( UInt32 ) ( cancreategroup			? ( 1 << 11 ) : 0 );
			flags												|= ( UInt32 ) ( canunpackgroup			? ( 1 << 12 ) : 0 );
			flags												|= ( UInt32 ) ( canprotectgroup			? ( 1 << 13 ) : 0 );
			flags												|= ( UInt32 ) ( canunbundlewires		? ( 1 << 14 ) : 0 );
			flags												|= ( UInt32 ) ( canbundlewires			? ( 1 << 15 ) : 0 );

			Dictionary<string, object> val						= new Dictionary<string, object>();
			val.Add( "func_enable_flags", flags );
			vals.Add( val );

			return true;
		}

		public virtual bool GetEnable( string cmd, Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			if( vals == null )
			{
				return false;
			}

			// Unknown commands report false but still return true.
			bool enable											= false;
			if( cmd == "designer_enable_undo" )
			{
				enable											= CanUndo();
			}
			else if( cmd == "designer_enable_redo" )
			{
				enable											= CanRedo();
			}
			else if( cmd == "designer_enable_cut" )
			{
				enable											= CanCut();
			}
			else if( cmd == "designer_enable_copy" )
			{
				enable											= CanCopy();
			}
			else if( cmd == "designer_enable_paste" )
			{
				enable											= CanPaste();
			}
			else if( cmd == "designer_enable_paste_parameters" )
			{
				enable											= CanPasteParameters();
			}
			else if( cmd == "designer_enable_paste_to_user_defined_group" )
			{
				enable											= CanPasteToGroup();
			}
			else if( cmd == "designer_enable_delete" )
			{
				enable											= CanDelete();
			}
			else if( cmd == "designer_enable_duplicate" )
			{
				enable											= CanDuplicate();
			}
			else if( cmd == "designer_enable_object_location_align" )
			{
				enable											= CanLocationAlign();
			}
			else if( cmd == "designer_enable_object_size_align" )
			{
				enable											= CanSizeAlign();
			}
			else if( cmd == "designer_enable_create_user_defined_group" )
			{
				enable											= CanCreateGroup();
			}
			else if( cmd == "designer_enable_unpack_user_defined_group" )
			{
				enable											=  CanUnpackGroup();
			}
			else if( cmd == "designer_enable_protect_user_defined_group" )
			{
				enable											=  CanProtectGroup();
			}
			else if( cmd == "designer_enable_bundle_wires" )
			{
				enable											=  CanBundleWires();
			}
			else if( cmd == "designer_enable_unbundle_wires" )
			{
				enable											=  CanUnbundleWires();
			}

			Dictionary<string, object> info						= new Dictionary<string, object>();
			info.Add( "enable", enable );
			vals.Add( info );

			return true;
		}

		//--------
		// other Functions

		public virtual bool Save( bool isClearModify )
		{
			// Base view has no storage; these hooks succeed without doing anything.
			return true;
		}

		public virtual bool Save( string path, bool isClearModify )
		{
			return true;
		}

		public virtual bool Load()
		{
			return true;
		}

		public virtual bool Load( string path )
		{
			return true;
		}

		//--------
		// Get infomation and status

		public virtual bool IsModified()
		{
			DesignerDocument sheetDoc							= Document as DesignerDocument;

			// An unknown document type counts as unmodified.
			if( sheetDoc == null )
			{
				return	false;
			}

			return	sheetDoc.SheetModified;
		}

		//--------
		// etc

		public PointF GetMostLeftTopObjectPointForSelection()
		{
			// A candidate replaces the current one only if it is neither further right nor further
			// down; with A (10,50) before B (20,0), A is kept. An empty selection gives
			// PointF.Empty.
			GoObject o											= null;

			foreach( GoObject obj in Selection )
			{
				if( o == null )
				{
					o											= obj;
				}
				else
				{
					if( obj.Location.X <= o.Location.X )
					{
						if( obj.Location.Y <= o.Location.Y )
						{
							o									= obj;
						}
					}
				}
			}

			if( o == null )
			{
				return PointF.Empty;
			}

			return o.Location;
		}

		public PointF GetCenterObjectPoint( IGoCollection objs )
		{
			// The visible area is converted to document coordinates and used as the target frame.
			RectangleF viewRect							    = ConvertViewToDoc( DisplayRectangle );

			RectangleF objsRect							    = RectangleF.Empty;
			foreach( GoObject obj in objs )
			{
				if( objsRect == RectangleF.Empty )
				{
					objsRect								= obj.Bounds;
				}
				else
				{
					objsRect								= RectangleF.Union( objsRect, obj.Bounds );
				}
			}

            // Returns a top-left placing the objects' union in the frame's centre; a frame from 0
            // to 800 with a 200-wide union gives X 300.
            float x										    = viewRect.Width / 2 + viewRect.X;
            float y											= viewRect.Height / 2 + viewRect.Y;

            x												-= ( objsRect.Width / 2 );
            y												-= ( objsRect.Height / 2 );

            return new PointF( x, y );
		}

		public PointF GetCenterObjectPoint( IGoCollection objs, GoGroup group )
		{
			// Same centring, inside a group's bounds.
			RectangleF viewRect							    = group.Bounds;

			RectangleF objsRect							    = RectangleF.Empty;
			foreach( GoObject obj in objs )
			{
				if( objsRect == RectangleF.Empty )
				{
					objsRect								= obj.Bounds;
				}
				else
				{
					objsRect								= RectangleF.Union( objsRect, obj.Bounds );
				}
			}

            float x										    = viewRect.Width / 2 + viewRect.X;
            float y											= viewRect.Height / 2 + viewRect.Y;

            x												-= ( objsRect.Width / 2 );
            y												-= ( objsRect.Height / 2 );

            return new PointF( x, y );
		}

		public PointF GetCenterObjectPoint( IGoCollection objs, RectangleF rect )
		{
			// Same centring, inside a given rectangle.
			RectangleF viewRect						    = rect;

			RectangleF objsRect						    = RectangleF.Empty;
			foreach( GoObject obj in objs )
			{
				if( objsRect == RectangleF.Empty )
				{
					objsRect							= obj.Bounds;
				}
				else
				{
					objsRect							= RectangleF.Union( objsRect, obj.Bounds );
				}
			}

            float x									    = viewRect.Width / 2 + viewRect.X;
            float y									    = viewRect.Height / 2 + viewRect.Y;

            x											-= ( objsRect.Width / 2 );
            y											-= ( objsRect.Height / 2 );

            return new PointF( x, y );
		}

		public bool SheetContains( PointF location )
		{
			// Without a sheet every point is accepted.
			bool retval									= true;

			if( Sheet != null )
			{
				if( Sheet.Bounds.Contains( location ) == false )
				{
					retval								= false;
				}
			}

			return retval;
		}

		public virtual PointF GetOffsetLocation( Stream ms, PointF resetLocation, GoGroup group = null )
		{
			// Loads the pasted data into a temporary document to measure where its content starts.
			DesignerDocument tempDoc = CreateDocument() as DesignerDocument;
			if( tempDoc == null )
			{
				return PointF.Empty;
			}

			tempDoc.Load( ms );

			//--------
			// check

			if( resetLocation == PointF.Empty )
			{
				// An empty reset point is replaced: in order, the selection's top-left, centring
				// on the visible area, or centring in the group.
				if( group == null )
				{
                    if( 0 < Selection.Count )
				    {
					    resetLocation                  = GetMostLeftTopObjectPointForSelection();
                    }
                    else
                    {
                        resetLocation                  = GetCenterObjectPoint( tempDoc );
                    }
				}
				else
				{
                    resetLocation                       = GetCenterObjectPoint( tempDoc, group );
                }
			}

			// The offset is the pasted content's top-left minus the reset point; with content at
			// (100,100) and reset at (40,60), it is (60,40).
			PointF point = tempDoc.GetMostLeftTopObjectPoint();
			PointF location				= new PointF( point.X - resetLocation.X, point.Y - resetLocation.Y );
			bool isSheetContains = false;
			if( group == null )
			{
				isSheetContains = SheetContains( location );
			}
			else
			{
				isSheetContains = group.Bounds.Contains( location );
			}
			// The result is snapped only when it lies in the sheet or group.
			if( isSheetContains == true )
			{
				location				= FindPoint( location );
			}

			if( 0 < Selection.Count )
			{
				// With a selection, the offset moves back one grid cell on each axis.
				location				= new PointF( location.X - ( int )DNVAL.SHEET_GRID_SIZE.Width, location.Y - ( int )DNVAL.SHEET_GRID_SIZE.Height );
			}

			// The temporary document is emptied before returning.
			tempDoc.Clear();

			return location;
		}

		public virtual bool GetTransmitterSelectLabels( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			// Wraps the label lookup for an external request; the lists are sent as
			// comma-separated strings.
			string newObjectLabel								= "";
			string selectLabels									= "";
			string nonSelectLabels								= "";
			if( GetTransmitterSelectLabels( ref selectLabels, ref nonSelectLabels, ref newObjectLabel ) == false )
			{
				return false;
			}

			Dictionary<string, object> info						= new Dictionary<string, object>();
			info.Add( "tr_select_labels",		selectLabels );
			info.Add( "tr_non_select_labels",	nonSelectLabels );
			vals.Add( info );

			return true;
		}

		protected bool GetTransmitterSelectLabels( ref string selectLabels, ref string nonSelectLabels, ref string newObjectLabel )
		{
			//--------
			// Tansmitter & Receiver

			DBTransmitter dbTrans								= DatabaseInfo.GetSupportedObjectDatabase( Transmitter.DatabaseKey ) as DBTransmitter;
			// Requires a transmitter entry with at least one object type in the sheet's database.
			if( dbTrans == null )
			{
				return false;
			}

			if( dbTrans.ObjectTypeInfoList.Count <= 0 )
			{
				return false;
			}

			//-------- make new object label

			newObjectLabel										= dbTrans.Label;

			// Labels collected over all transmitters and receivers, for the uniqueness check
			// below.
			List<string> allObjectLabelList						= new List<string>();
			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return false;
			}

			//-------- get transmitter

			List<string> transLabel								= new List<string>();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( Transmitter ) ) )
			{
				Transmitter transObj = obj as Transmitter;
				if( transObj != null )
				{
					// Only objects in this view's display mode count, and each label is counted
					// once.
					if( GetObjectDispMode() != transObj.ObjectDispMode )
					{
						continue;
					}
					if( transLabel.Contains( transObj.ObjectLabel ) == true )
					{
						continue;
					}

					transLabel.Add( transObj.ObjectLabel );
					if( allObjectLabelList.Contains( transObj.ObjectLabel ) == false )
					{
						allObjectLabelList.Add( transObj.ObjectLabel );
					}
				}
			}

			List<string> recvLabel								= new List<string>();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( Receiver ) ) )
			{
				Receiver recvObj = obj as Receiver;
				if( recvObj != null )
				{
					if( GetObjectDispMode() != recvObj.ObjectDispMode )
					{
						continue;
					}
					if( recvLabel.Contains( recvObj.ObjectLabel ) == true )
					{
						continue;
					}

					recvLabel.Add( recvObj.ObjectLabel );
					if( allObjectLabelList.Contains( recvObj.ObjectLabel ) == false )
					{
						allObjectLabelList.Add( recvObj.ObjectLabel );
					}
				}
			}

			if( 0 < allObjectLabelList.Count )
			{
				// With existing labels, the default is made unique by LabelMaker with a
				// parenthesised suffix.
				newObjectLabel									= LabelMaker.GetNameNoDup( dbTrans.Label, allObjectLabelList, LabelMaker.Delimiter.Parentheses, 2 );
			}

			// Receiver labels that also have a transmitter are dropped.
			foreach( string label in transLabel )
			{
				if( recvLabel.Contains( label ) == true )
				{
					recvLabel.Remove( label );
				}
			}

			// With transmitters A, B and receivers B, C, the first list is "C" and the second
			// "A,B".
			selectLabels										= string.Join( ",", recvLabel );
			nonSelectLabels										= string.Join( ",", transLabel );

			return true;
		}

		public virtual bool GetReceiverSelectLabels( Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
		{
			string newObjectLabel								= "";
			string selectLabels									= "";
			// Only the transmitter labels are reported, as "tr_select_labels".
			if( GetReceiverSelectLabels( ref selectLabels, ref newObjectLabel ) == false )
			{
				return false;
			}

			Dictionary<string, object> info						= new Dictionary<string, object>();
			info.Add( "tr_select_labels", selectLabels );
			vals.Add( info );

			return true;
		}

		protected bool GetReceiverSelectLabels( ref string selectLabels, ref string newObjectLabel )
		{
			//--------
			// Tansmitter & Receiver

			DBReceiver dbRecv									= DatabaseInfo.GetSupportedObjectDatabase( Receiver.DatabaseKey ) as DBReceiver;
			if( dbRecv == null )
			{
				return false;
			}

			if( dbRecv.ObjectTypeInfoList.Count <= 0 )
			{
				return false;
			}

			//-------- make new object label

			newObjectLabel										= dbRecv.Label;

			List<string> allObjectLabelList						= new List<string>();
			DesignerDocument sheetDoc							= Document as DesignerDocument;
			if( sheetDoc == null )
			{
				return	false;
			}

			//-------- get transmitter

			List<string> transLabel								= new List<string>();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( Transmitter ) ) )
			{
				Transmitter transObj							= obj as Transmitter;
				if( transObj != null )
				{
					if( GetObjectDispMode() != transObj.ObjectDispMode )
					{
						continue;
					}
					if( transLabel.Contains( transObj.ObjectLabel ) == true )
					{
						continue;
					}

					transLabel.Add( transObj.ObjectLabel );
					if( allObjectLabelList.Contains( transObj.ObjectLabel ) == false )
					{
						allObjectLabelList.Add( transObj.ObjectLabel );
					}
				}
			}

			List<string> recvLabel								= new List<string>();
			foreach( GoObject obj in sheetDoc.GetTypeMatchObjects( sheetDoc, typeof( Receiver ) ) )
			{
				Receiver recvObj								= obj as Receiver;
				if( recvObj != null )
				{
					if( GetObjectDispMode() != recvObj.ObjectDispMode )
					{
						continue;
					}
					if( recvLabel.Contains( recvObj.ObjectLabel ) == true )
					{
						continue;
					}

					recvLabel.Add( recvObj.ObjectLabel );
					if( allObjectLabelList.Contains( recvObj.ObjectLabel ) == false )
					{
						allObjectLabelList.Add( recvObj.ObjectLabel );
					}
				}
			}

			if( 0 < allObjectLabelList.Count )
			{
				newObjectLabel									= LabelMaker.GetNameNoDup( dbRecv.Label, allObjectLabelList, LabelMaker.Delimiter.Parentheses, 2 );
			}

			// Every transmitter label is offered as a receiver's choice.
			selectLabels										= string.Join( ",", transLabel );

			return true;
		}

		public GoObject PickObjectDesignerObject( PointF point, bool ignoreSelection = true )
		{
			// With ignoreSelection, a top-level selection is skipped when picking, so a drag can
			// find what lies under it.
			GoObject	objRet								= null;
			if( ignoreSelection == true )
			{
				if( Selection.First == null )
				{
					objRet									= PickObject( true, false, point, false );
				}
				else if( Selection.First.Parent == null )
				{
					objRet									= PickObjectExcluding( point );
				}
				else
				{
					objRet									= PickObject( true, false, point, false );
				}
				// Walks up to the nearest designer object other than the first selected object.
				while( objRet != null )
				{
					if( objRet is IDesignerObject )
					{
	                    if( Selection.First == objRet )
						{
	                        objRet							= objRet.Parent;
						}
						else
						{
							break;
						}
					}
					else
					{
						objRet								= objRet.Parent;
					}
				}
			}
			else
			{
				// Without ignoreSelection, this returns the nearest designer object at the point,
				// selected or not.
				objRet										= PickObject( true, false, point, false );
				while( objRet != null )
				{
					if( objRet is IDesignerObject == true )
					{
						break;
					}

					objRet									= objRet.Parent;
				}
			}

			return objRet;
		}

		public GoObject PickObjectGroup( PointF point, bool ignoreSelection = true )
		{
			// Walks further up to the enclosing DesignerGroup, or returns null when there is none.
			GoObject obj								    = PickObjectDesignerObject( point, ignoreSelection );
			while( obj != null )
			{
				if( obj is DesignerGroup == true )
				{
					break;
				}

				obj										    = obj.Parent;
			}

			return obj;
		}

		public GoObject PickObjectExcluding( PointF point )
		{
            GoObject retGo                                  = null;

            GoCollection col                                = new GoCollection();
            // Layers are scanned front to back, and only layers that belong to the document.
            foreach (GoLayer lay in this.Layers.Backwards)
            {
				if( lay.IsInDocument == true )
				{
					col.Clear();
					// Every object at the point is collected.
					lay.PickObjects( point, false, col, 999999 );

					foreach( GoObject obj in col )
					{
						bool found                              = false;
						foreach( GoObject skip in Selection )
						{
							// Selected objects and their children are skipped; the first other
							// object wins.
							if( ( obj == skip ) || obj.IsChildOf( skip ) )
							{
								found                           = true;
								break;
							}
						}

						if( found == false )
						{
							retGo                               = obj;
							break;
						}
					}

					if( retGo != null )
					{
						break;
					}
				}
            }

            return retGo;
		}

		protected bool OpenTransmitterReceiverSelectDialog( string dbKey, string selectLabels, string nonSelectLabels, ref string objectTypeName, ref string objectLabel )
		{
			// Request for the object select dialog; the type name is sent only when non-empty.
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
			Dictionary<string, object> info = new Dictionary<string, object>();
			info.Add( "object_db_key", dbKey );
			if( objectTypeName != string.Empty )
			{
				info.Add( "object_type_name", objectTypeName );
			}
			info.Add( "object_label", objectLabel );
			info.Add( "tr_select_labels", selectLabels );
			info.Add( "tr_non_select_labels", nonSelectLabels );
			// The sheet's current layer comes from the document cast to DeviceDocument.
			info.Add( "sheet_layer", ( Document as DeviceDocument ).SheetLayer );
			vals.Add( info );

			// The main window answers synchronously by rewriting vals.
			bool extRetval										= ConnectorInterface.get( "main_window_show_object_select_dialog", new Dictionary<string, object>(), ref vals );
			if( extRetval == false )
			{
				return false;
			}
			if( vals.Count <= 0 )
			{
				return false;
			}

			info												= vals[ 0 ];
			if( info.ContainsKey( "dialog_result" ) == false ||
				info.ContainsKey( "object_type_name" ) == false ||
				info.ContainsKey( "object_label" ) == false )
			{
				return false;
			}

			int valInt											= 0;
			if( int.TryParse( info[ "dialog_result" ].ToString(), out valInt ) == false )
			{
				return false;
			}

			// A dialog_result of 0 means the user did not confirm, and nothing changes.
			if( valInt == 0 )
			{
				return false;
			}

			// The chosen type name and label are written back only on success; an empty type name
			// is treated as failure.
			objectTypeName										= info[ "object_type_name" ].ToString();
			if( objectTypeName == string.Empty )
			{
				return false;
			}
			objectLabel											= info[ "object_label" ].ToString();

			return true;
		}

		public virtual bool SendDeviceIdentify( string devUID, string ch = "" )
		{
			bool retval											= true;
			Dictionary<string, object> info						= new Dictionary<string, object>();
			// Without a channel the whole device is identified; with one, that channel, each
			// request under a fresh GUID.
			if( ch == string.Empty )
			{
				info.Add( "deviceGUID", devUID );
				retval											= ConnectorInterface.request( GuidCreator.NewGuid(), "set_identify", info, new List<Dictionary<string, object>>() );
			}
			else
			{
				info.Add( "deviceGUID", devUID );
				info.Add( "ch", ch );
				retval											= ConnectorInterface.request( GuidCreator.NewGuid(), "set_ch_identify", info, new List<Dictionary<string, object>>() );
			}

			return retval;
		}

		public virtual void NotifyUpdateMenu()
		{
			// The selected sheet image sends no menu update.
			if( ImageNode != null && Selection.Primary == ImageNode )
			{
				return;
			}

			IDesignerObject targetObj							= Selection.Primary as IDesignerObject;
			if( targetObj == null )
			{
				GoObject temp									= Selection.Primary;
				while( temp != null )
				{
					temp										= temp.Parent;
					if( temp is IDesignerObject == true )
					{
						targetObj								= temp as IDesignerObject;
						break;
					}
				}
			}

			Dictionary<string, object> key						= new Dictionary<string, object>();
			List<Dictionary<string, object>> vals				= new List<Dictionary<string, object>>();
			if( targetObj == null )
			{
				key												= new Dictionary<string, object>() {
																	{ "sheet_uniq_id", UniqueID },
																	{ "sheet_type", GetSheetType() },
																	{ "object_uniq_id", string.Empty },
																	{ "object_type", string.Empty },
																};
				vals.Add( GetNotifyInfo() );
			}
			else
			{
				targetObj.GetNotifyKey( ref key );
				targetObj.GetProperties( ref vals );
			}

			// Unlike SendSelectInfo, this always sends, even for an unchanged selection.
			ConnectorInterface.notify( "designer_notify_update_menu", key, vals );
		}

		public override bool SelectNextNode( char c )
		{
			// Type-ahead selection: search starts after the current primary and wraps to the
			// start.
			if( CanSelectObjects() == false )
			{
				return false;
			}

			IGoLabeledPart lastobj								= null;
			GoObject targetObject								= Selection.Primary;
			if( targetObject != null )
			{
				if( targetObject is IGoLabeledPart )
				{
					lastobj										= ( IGoLabeledPart ) targetObject;
				}
			}

			GoLayerCollectionObjectEnumerator e					= Document.GetEnumerator();
			// Advances the enumerator past the current object.
			if( lastobj != null )
			{
				while( e.MoveNext() == true )
				{
					if( e.Current.Visible == false )
					{
						continue;
					}

					if( e.Current as IGoLabeledPart == lastobj )
					{
						break;
					}
				}
			}

			// The first visible labelled object matching the character is selected, scrolled into
			// view and reported.
			while( e.MoveNext() == true )
			{
				GoObject obj									= e.Current;

				if( obj.Visible == false )
				{
					continue;
				}

				IGoLabeledPart lab								= obj as IGoLabeledPart;
				if( lab != null )
				{
					if( MatchesNodeLabel( lab, c ) == true )
					{
						Selection.Select( obj );
						ScrollRectangleToVisible( obj.Bounds );

						SendSelectInfo();

						return true;
					}
				}
			}

			// Wrap-around pass, stopping at the current object.
			e													= Document.GetEnumerator();
			while( e.MoveNext() == true )
			{
				GoObject obj									= e.Current;

				if( obj.Visible == false )
				{
					continue;
				}
				if( obj as IGoLabeledPart == lastobj )
				{
					break;
				}

				IGoLabeledPart lab								= obj as IGoLabeledPart;
				if( lab != null )
				{
					if( MatchesNodeLabel( lab, c ) == true )
					{
						Selection.Select( obj );
						ScrollRectangleToVisible( obj.Bounds );

						SendSelectInfo();

						return true;
					}
				}
			}

			return false;
		}

		public virtual bool SelectObject()
		{
			// Every selection change reports to the app, and the visible audio-flow overlay
			// follows the primary.
			NotifySelectObject();

			if( AudioFlowViewController != null )
			{
				if( AudioFlowViewController.Visible == true )
				{
					AudioFlowViewController.SelectObject( Selection.Primary );
				}
			}

			return true;
		}

		public virtual bool SelectObject( GoObject obj, bool isAppend = false )
		{
			// By default the selection is replaced; isAppend adds to it.
			if( isAppend == false )
			{
				Selection.Clear();
			}

			Selection.Add( obj );

			SelectObject();

			return true;
		}

		public virtual bool SelectObject( GoCollection objs, bool isAppend = false )
		{
			if( isAppend == false )
			{
				Selection.Clear();
			}

			Selection.AddRange( objs );

			SelectObject();

			return true;
		}


		public void NotifySelectObject()
		{
			// Leaving the image node ends image-editing mode and reports the mode change.
			if( ImageNode != null )
			{
				if( Selection.Contains( ImageNode ) == false )
				{
					if( m_imageEditing == true )
					{
						m_imageEditing						= false;
						ImageNode.Selectable				= false;

						//--------------------------------
						// notify
						Dictionary<string, object> key2		= new Dictionary<string, object>();
						key2.Add( "sheet_uniq_id", UniqueID );
						ConnectorInterface.notify(
							"designer_notify_set_sheet_mode",
							key2,
							new List<Dictionary<string, object>>() {
								GetNotifyInfo(),
							}
						);
					}
				}
			}

			SendSelectInfo();
		}

		private bool SendSelectInfo()
		{
			// The selected sheet image reports nothing.
			if( ImageNode != null && Selection.Primary == ImageNode )
			{
				return true;
			}

			IDesignerObject targetObj							= Selection.Primary as IDesignerObject;
			if( targetObj == null )
			{
				GoObject temp									= Selection.Primary;
				while( temp != null )
				{
					temp										= temp.Parent;
					if( temp is IDesignerObject == true )
					{
						targetObj								= temp as IDesignerObject;
						break;
					}
				}
			}

			Dictionary<string, object> key						= new Dictionary<string, object>();
			List<Dictionary<string, object>> vals				= new List<Dictionary<string, object>>();
			string selectObjUID									= "";
			if( targetObj == null )
			{
				key												= new Dictionary<string, object>() {
																	{ "sheet_uniq_id", UniqueID },
																	{ "sheet_type", GetSheetType() },
																	{ "object_uniq_id", string.Empty },
																	{ "object_type", string.Empty },
																};
				vals.Add( GetNotifyInfo() );
			}
			else
			{
				selectObjUID									= targetObj.UniqueID;
				targetObj.GetNotifyKey( ref key );
				targetObj.GetProperties( ref vals );
			}

			// Sent only when the selected object id changes, globally across sheets; reselecting
			// the same object sends nothing.
			if( GlobalTemporaryInstance.instance().SheetData.LastSelectObjectUID != selectObjUID )
			{
				ConnectorInterface.notify( "designer_notify_select_object", key, vals );
				GlobalTemporaryInstance.instance().SheetData.LastSelectObjectUID = selectObjUID;
			}

			return true;
		}

		//--------
		// change value
		public void UndoRedoChangeValue( GoChangedEventArgs e, bool undo )
		{
			// Undo and redo of sheet properties are routed by their change hint.
			string cmd											= string.Empty;
			List<Dictionary<string, object>> val				= new List<Dictionary<string, object>>();
			Dictionary<string, object> info						= new Dictionary<string, object>();
			// sheet
			if( e.Hint == CHANGED_HINT_SCENE_CHANGED_BACKGROUND_COLOR )
			{
				ChangedValueForSheetColor( ref cmd, ref info, e, undo );
			}
			else if( e.Hint == CHANGED_HINT_SHEET_LABEL_CHANGED )
			{
				ChangedValueForSheetLabel( ref cmd, ref info, e, undo );
			}
			else if( e.Hint == CHANGED_HINT_SCENE_CHANGED_IMAGE )
			{
				ChangedValueForSheetImage( ref cmd, ref info, e, undo );
			}
			else if( e.Hint == CHANGED_HINT_SHEET_LAYER_CHANGED )
			{
				ChangedValueForSheetLayer( ref cmd, ref info, e, undo );
			}

			//--------
			// post notify
			if( cmd != string.Empty && 0 < info.Count )
			{
				// Sent with the sheet id only when a handler filled in a payload.
				val.Add( info );
				Dictionary<string, object> key					= new Dictionary<string, object>();
				key.Add( "sheet_uniq_id", UniqueID );
				ConnectorInterface.notify(
					cmd,
					key,
					val
				);
			}
		}

		private bool ChangedValueForSheetColor( ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo )
		{
			Color old											= Color.Empty;
			Color val_new										= Color.Empty;
			// On redo the values swap, so old always holds the value to apply now.
			if( undo == true )
			{
				old												= ( Color ) e.OldValue;
				val_new											= ( Color ) e.NewValue;
			}
			else
			{
				old												= ( Color ) e.NewValue;
				val_new											= ( Color ) e.OldValue;
			}

			cmd													= "designer_notify_set_sheet_background_color";
			if( DesignerColor.SimpleString( old ) != DesignerColor.SimpleString( val_new ) )
			{
				Color temp_old = Color.Empty;
				// Round-tripped through the string form so the applied colour matches how it is
				// stored.
				temp_old										= DesignerColor.SimpleStringParse( temp_old, DesignerColor.SimpleString( old ) );

				BackColor										= temp_old;
				Document.PaperColor								= temp_old;

				UpdateSheet();

				val												= GetNotifyInfo();
			}

			return true;
		}

		private bool ChangedValueForSheetLabel( ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo )
		{
			string old									        = string.Empty;
			string val_new								        = string.Empty;
			if( undo == true )
			{
				old										        = ( string ) e.OldValue;
				val_new									        = ( string ) e.NewValue;
			}
			else
			{
				old										        = ( string ) e.NewValue;
				val_new									        = ( string ) e.OldValue;
			}

			cmd											        = "designer_notify_set_sheet_label";
			if( old != val_new )
			{
				// The Label setter sends its own label notification, and UndoRedoChangeValue then
				// sends one more with this payload.
				Label									        = old;
				val										        = GetNotifyInfo();
			}

			return true;
		}

		private bool ChangedValueForSheetImage( ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo )
		{
			Dictionary<string,Object> old                       = null;
			Dictionary<string,Object> val_new                   = null;
			if( undo == true )
			{
				old									            = ( Dictionary<string, object> ) e.OldValue;
				val_new								            = ( Dictionary<string, object> ) e.NewValue;
			}
			else
			{
				old									            = ( Dictionary<string, object> ) e.NewValue;
				val_new								            = ( Dictionary<string, object> ) e.OldValue;
			}

			cmd										            = "designer_notify_set_sheet_image";
			if( old != val_new )
			{
				// Restores the image and path stored by SetSheetImage, then repeats its layer
				// ordering and visibility rule.
				ImageNode.Image						            = old[ "image" ] as Image;
				ImageNode.ImagePath					            = old[ "name" ].ToString();
				ImageNode.Layer.MoveBefore( null, ImageNode );
				ImageNode.Visible					            = ( ImageNode.Image == null ? false : true );

				val									            = GetNotifyInfo();
			}

			return true;
		}

		private bool ChangedValueForSheetLayer( ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo )
		{
			string old									        = string.Empty;
			string val_new								        = string.Empty;
			if( undo == true )
			{
				old										        = ( string ) e.OldValue;
				val_new									        = ( string ) e.NewValue;
			}
			else
			{
				old										        = ( string ) e.NewValue;
				val_new									        = ( string ) e.OldValue;
			}

			cmd											        = "designer_notify_set_sheet_layer";
			if( old != val_new )
			{
				DesignerDocument sheetDoc				        = Document as DesignerDocument;
				if( sheetDoc == null )
				{
					return	false;
				}

				// Set on the document directly; no selection clearing as in SetSheetLayer.
				sheetDoc.SheetLayer						        = old;

				val										        = GetNotifyInfo();
			}

			return true;
		}

		//--------

		public virtual void OnLinkChanged()
		{
		}

		protected override void OnGotFocus( EventArgs evt )
		{
			// Focus always sends designer_notify_focus_sheet; active-sheet is sent only when
			// another sheet had focus last.
			base.OnGotFocus( evt );

            //--------
            // notify
            ConnectorInterface.notify(
                "designer_notify_focus_sheet",
                new Dictionary<string, object>(),
                new List<Dictionary<string, object>>() {
                    GetNotifyInfo(),
                }
            );

			if( GlobalTemporaryInstance.instance().SheetData.LastFocusSheetUID != UniqueID )
			{
				//--------
				// replace last notified sheet to sheet of this

				ConnectorInterface.notify(
					"designer_notify_active_sheet",
					new Dictionary<string, object>(),
					new List<Dictionary<string, object>>() {
						GetNotifyInfo(),
					}
				);
				GlobalTemporaryInstance.instance().SheetData.LastFocusSheetUID = UniqueID;
			}
		}

		protected override void OnLostFocus( EventArgs evt )
		{
			base.OnLostFocus( evt );

			// Drawing tools end when focus leaves.
			if( Tool is PolygonDrawingTool || Tool is LineDrawingTool )
			{
				Tool										= DefaultTool;
			}
		}

		public PointF FindPoint( PointF point )
		{
			// Snaps to the nearest grid point only when snapping is on.
			if( SheetSnapToGrid == true )
			{
				point										= FindNearestGridPoint( point );
			}

			return point;
		}

		public override PointF LimitDocPosition( PointF p )
		{
			// Visible width and height in document units, using the real base scale.
			float width = DisplayRectangle.Width / base.DocScale;
			float height = DisplayRectangle.Height / base.DocScale; 
			// Keeps the view inside the document: with 800 pixels at scale 2, 400 units show, so a
			// bottom-right X of 1000 limits p.X to 601; the top-left test runs second and wins.
			if( p.X + width >= DocumentBottomRight.X )
			{
				p.X = DocumentBottomRight.X - width + 1;
			}
			if( p.X <= DocumentTopLeft.X )
			{
				p.X = DocumentTopLeft.X;
			}
			if( p.Y + height >= DocumentBottomRight.Y )
			{
				p.Y = DocumentBottomRight.Y - height + 1;
			}
			if( p.Y <= DocumentTopLeft.Y )
			{
				p.Y = DocumentTopLeft.Y;
			}

			return p;
		}

		public override void RequestFocus()
		{
			// Focus is taken on the next timer tick, not inside the caller.
			PostRequestInfo								info	        = new PostRequestInfo();
			info.Tag							                        = POST_REQ_TAG_FOCUS;
			PostRequest( info );
		}

		#endregion
	}
}
