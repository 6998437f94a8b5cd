/*
 * Draws a button by hand: a background chosen from the enabled, hover, press and toggle state, a
 * border, centred text cut short with "..." when it does not fit, and an icon placed after the
 * text. The mouse overrides only set the press, hover and toggle flags, which OnPaint reads on
 * each paint. A click flips m_on when Toggle is true and repaints at once through CreateGraphics,
 * and the On setter repaints the same way. Dispose releases the three icon images the control
 * holds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Designer.Widget
{
	#region -- Class Summary --
	/// <summary>
	/// Button on the drawing tool tip.
	/// </summary>
	#endregion -- Class Summary --
	internal class DrawButton
		: Button
	{
		#region -- Const --
		private readonly Color BACK_COLOR				= Color.FromArgb(204,204,204);	//Color of Panel surface during normal display
		private readonly Color FOCUS_COLOR				= Color.FromArgb(224,224,224);	//Color of Panel surface while focus is active
		private readonly Color PRESS_COLOR				= Color.FromArgb(31,158,158);	//Color of Panel surface while pressed
		private readonly Color TOGGLE_ON_COLOR			= Color.FromArgb(51,178,178);	//Color of Panel surface during the state Toggle ON
		private readonly Color OFF_COLOR				= Color.FromArgb(51,51,51);		//Color of Panel surface during Toggle OFF right to focus state
		private readonly Color ON_COLOR					= Color.FromArgb(53,53,53);		//Color of Panel surface during Toggle ON
		private readonly Color ON_TEXT_COLOR			= Color.FromArgb(224,224,224);	//Color of Panel surface during Toggle ON white characters
		private readonly Color DISABLE_OFF_COLOR		= Color.FromArgb(153,153,153);	//Control Disable state time
		/// <summary>
		/// Fixed Y of the text. The text is not centred vertically, but the icons are.
		/// </summary>
		private const int STR_TOP_MARGIN				= 3;							//A letter of the top and bottom of the margin
		#endregion -- Const --
		#region -- Fields --
		private bool							m_press;						//Is being pressed Panel
		/// <summary>
		/// Set and cleared by mouse enter and leave only, not by keyboard focus.
		/// </summary>
		private bool							m_focus;						//Pointer is being over Panel
		/// <summary>
		/// When true, each mouse click flips m_on. When false, m_on changes only through the On
		/// setter.
		/// </summary>
		private bool							m_toggle;						//Toggle effect
		private bool							m_on;							//Toggle state
		private System.Drawing.Image			m_iconOffImage;					//ToggleOffの時のIcon
		private System.Drawing.Image			m_iconOnImage;					//ToggleOnの時のIcon
		private System.Drawing.Image			m_iconDisImage;					//Disable state時のIcon
		private bool							m_disposed;						//Already disposed


		#endregion -- Fields --

		#region -- Properties --
		#region -- Press --
		/// <summary>
		/// True from MouseDown until MouseUp or MouseLeave. It has no setter.
		/// </summary>
		public bool Press {
			get { return m_press; }
		}
		#endregion -- Press --

		#region -- Toggle --
		public bool Toggle {
			get { return m_toggle; }

			set { m_toggle = value; }
		}
		#endregion -- Toggle --

		#region -- On --
		public bool On {
			get { return m_on; }

			// Paints at once on a graphics object from CreateGraphics. The rectangle passed is
			// never read, because OnPaint lays out from DisplayRectangle.
			set {
				m_on = value;
				using( Graphics g = CreateGraphics() ) {
					OnPaint( new PaintEventArgs( g , Bounds ) );
				}
			}
		}
		#endregion -- On --

		#region -- IconOffImage --
		/// <summary>
		/// The icon setters neither resize nor repaint, so a new icon shows only at the next paint.
		/// </summary>
		public Image IconOffImage {
			get { return m_iconOffImage; }

			set { m_iconOffImage = value; }
		}
		#endregion -- IconOffImage --

		#region -- IconOnImage --
		public Image IconOnImage {
			get { return m_iconOnImage; }

			set { m_iconOnImage = value; }
		}
		#endregion -- IconOnImage --

		#region -- IconDisImage --
		public Image IconDisImage {
			get { return m_iconDisImage; }

			set { m_iconDisImage = value; }
		}
		#endregion -- IconDisImage --
		#endregion -- Property --


		#region -- Methods --

		#region -- DISPOSE --
		#region -- Dispose --
		#region -- Summary --
		/// <summary>
		///Disposing internal resources.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "disposing">Is the release of managed resources explicitly?</param>
		#endregion -- parameters --
		protected override void Dispose( bool disposing )
		{
			// Stops a second Dispose call from disposing the icon images again.
			if ( m_disposed) {
				return;
			}
			#region --  Releases the internal management resource --
			if( disposing ) {

				// Each icon is set to null after it is disposed, so the null checks here and in
				// OnPaint skip it later.
				if( IconOnImage != null ) {
					IconOnImage.Dispose();
					IconOnImage = null;
				}
				if( IconOffImage != null ) {
					IconOffImage.Dispose();
					IconOffImage = null;
				}
				if( IconDisImage != null ) {
					IconDisImage.Dispose();
					IconDisImage = null;
				}
				GC.SuppressFinalize( this );
			}
			#endregion -- Release internal management resources --

			base.Dispose( disposing );

			m_disposed = true;
		}
		#endregion -- Dispose --
		#endregion -- DISPOSE --

		#region -- event --
		#region -- OnPaint --
		#region -- Summary --
		/// <summary>
		///  OnPaint .
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "pevent">PaintEventArgsイベント</param>
		#endregion -- parameters --
		protected override void OnPaint( PaintEventArgs pevent )
		{
			Graphics g = pevent.Graphics;
			Font m_drawFont;

			#region  -- Convert Point font to Pix font --
			// If the conversion helper returns false, the control's own Font is used as it is.
			if( !Utility.ConvertFontUnitPt2Pix( this.Font , out m_drawFont) ) {
				m_drawFont = this.Font;
			}
			#endregion  -- Convert Point font to Pix font --

			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			#region -- The drawing area --
			// One pixel smaller than the client area, because DrawRectangle draws its outline one
			// pixel past the given width and height. For a 100x24 control the rectangle is 99x23
			// and the outline covers pixels 0 to 99 across.
			Rectangle drawingArea = new Rectangle( DisplayRectangle.Location , new Size( DisplayRectangle.Width - 1 , DisplayRectangle.Height - 1 ) );
			#endregion -- The drawing area --
			#region -- Size of the original text --
			SizeF oriStrSize = g.MeasureString( this.Text , m_drawFont );
			#endregion -- The length of the original text --

			#region -- Image size --
			// The width kept for the icon comes from the first non-null icon in the order On, Off,
			// Disabled. This holds whichever icon the current state draws.
			SizeF icosize = SizeF.Empty;
			if( IconOnImage != null ) {
				icosize = IconOnImage.Size;
			} else if( IconOffImage != null ) {
				icosize = IconOffImage.Size;
			} else if( IconDisImage != null ) {
				icosize = IconDisImage.Size;
			}
			#endregion -- Image size --

			#region -- Preparing a string -- the image width is included in the calculation
			// strSize includes the icon width and is used to centre the text. strSize2 is the text
			// width alone and is used to place the icon just after the text.
			SizeF strSize = SizeF.Empty;				//The length of the replacement string (search)
			SizeF strSize2 = SizeF.Empty;				//The length of the replacement string (actual)
			string strTrancate = string.Empty;			//String

			// Shortens the text once text plus icon is as wide as the drawing area or wider. The
			// widths of "..." and the icon are counted first, so the "..." added at the cut still
			// fits. Example: area 99, "..." 12 and icon 16 start the total at 28. Characters are
			// added while the total stays at or under 99, then "..." is appended.
			if( drawingArea.Width <= oriStrSize.Width + icosize.Width ) {
				string replce = "...";					//"..." String
				strSize = g.MeasureString( replce , m_drawFont );
				strSize2 = g.MeasureString( replce , m_drawFont );
				strSize.Width += icosize.Width;			//Plus length of image
				// Each character is measured alone and the widths are added up, so the sum can
				// differ from measuring the whole string.
				foreach( char chr in Text ) {			//Letter
					string str = chr.ToString();
					SizeF chrSize; 						//Size of the letter
					chrSize = g.MeasureString( str , m_drawFont );
					if( strSize.Width + chrSize.Width <= drawingArea.Width ) {  //If the text of the original, but appropriate
						strTrancate += str;
						strSize.Width += chrSize.Width;
						strSize2.Width += chrSize.Width;
					} else {
						strTrancate += replce;          //If it is longer than the original text, would you give a "..."
						break;
					}
				}
			} else {
				strTrancate = this.Text;
				strSize = oriStrSize;
				strSize.Width += icosize.Width;			//Plus length of image
				strSize2 = oriStrSize;
			}
			#endregion -- Preparing a string --

			#region -- Drawing the text position --
			// X = half the area width minus half of strSize, rounded. Example: area 99 and strSize
			// 60 give 49 - 30 = 19. If strSize is wider than the area, X goes negative.
			Point drawPos = new Point( drawingArea.Width / 2 - (int)( strSize.Width / 2.0f + 0.5f ) , STR_TOP_MARGIN );
			#endregion -- Drawing the text position --

			#region -- Determine the state of the button and the color setting --
			// Paint order: base fill, then any press or toggle fill over it, then the border, the
			// text and last the icon.
			if( Enabled ) {
				#region -- When Control is Enabled --
				// The hover colour shows only when the button is not pressed. In the press or on
				// branch below, this fill is painted over anyway.
				if( m_focus && !m_press ) {
					#region -- focus --
					using( SolidBrush b = new SolidBrush( FOCUS_COLOR ) ) {
						g.FillRectangle( b ,DisplayRectangle);
					}
					#endregion -- Focus --
				} else {
					#region -- Default --
					using( SolidBrush b = new SolidBrush( BACK_COLOR ) ) {
						g.FillRectangle( b,DisplayRectangle);
					}
					#endregion -- Default --
				}
				#region -- pressed or ON --
				if( m_press ||m_on ) {
					#region -- Press -- Toggle On --

					Color backColor;
					// Press wins over toggle-on. A pressed button that is also on gets
					// PRESS_COLOR.
					if( m_on && !m_press ) {
						// Toggle ON
						backColor = TOGGLE_ON_COLOR;
					}
					else {
						// Press
						backColor = PRESS_COLOR;
					}
					using( SolidBrush b = new SolidBrush( backColor ) ) {
						g.FillRectangle( b,DisplayRectangle);
					}
					using( SolidBrush b = new SolidBrush( ON_COLOR ) ) {
						using( Pen p = new Pen( b ) ) {
							g.DrawRectangle( p , drawingArea );
						}
					}
					using( SolidBrush b = new SolidBrush( ON_TEXT_COLOR ) ) {
						// A bold copy of the font is made on each paint. All widths above were
						// measured with the regular font.
						using( Font normalTextColor = new Font( m_drawFont , FontStyle.Bold ) ) {
							g.DrawString( strTrancate , normalTextColor , b , drawPos );
						}
					}
					#region -- ToggleOnの時のIcon--
					if( IconOnImage != null ) {
						// The icon starts right after the text width, which leaves out the icon.
						// It is centred vertically: a height of 24 and an icon of 16 give Y = 4.
						drawPos.X += (int)( strSize2.Width + 0.5f );
						drawPos.Y = (int)( ( DisplayRectangle.Height - IconOnImage.Size.Height ) / 2.0f + 0.5f );
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
						g.DrawImage( IconOnImage , drawPos.X , drawPos.Y , IconOnImage.Size.Width , IconOnImage.Size.Height );
					}
					#endregion -- ToggleOnの時のIcon--
					#endregion -- pressed or ON --
				} else {
					#region -- Toggle Off Flat --
					using( SolidBrush b = new SolidBrush( OFF_COLOR ) ) {
						using( Pen p = new Pen( b ) ) {
							g.DrawRectangle( p , drawingArea );
							// The text uses the same OFF_COLOR brush as the border.
							g.DrawString( strTrancate , m_drawFont , b , drawPos );
						}
					}
                    #region -- ToggleOffの時のIcon--
					if( IconOffImage != null ) {
						drawPos.X += (int)( strSize2.Width + 0.5f );
						drawPos.Y = (int)( ( DisplayRectangle.Height - IconOffImage.Size.Height ) / 2.0f + 0.5f );
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
						g.DrawImage( IconOffImage , drawPos.X , drawPos.Y , IconOffImage.Size.Width , IconOffImage.Size.Height );
					}
					#endregion -- ToggleOffの時のIcon--
					#endregion -- ToggleOff Flat --
				}
				#endregion -- pressed or ON --
				#endregion -- When Control is Enabled --
			} else {
				#region -- When Control is Disabled --
				// When disabled, the press, hover and toggle flags are ignored. Only the disabled
				// colours and the disabled icon are drawn.
				using( SolidBrush b = new SolidBrush( BACK_COLOR ) ) {
					g.FillRectangle( b,DisplayRectangle);
				}
				using( SolidBrush b = new SolidBrush( DISABLE_OFF_COLOR ) ) {
					using( Pen p = new Pen( b ) ) {
						g.DrawRectangle( p , drawingArea );
						g.DrawString( strTrancate , m_drawFont , b , drawPos );
					}
				}
				#region -- Disable state time of Icon--
				if( IconDisImage != null ) {
					drawPos.X += (int)( strSize2.Width + 0.5f );
					drawPos.Y = (int)( ( DisplayRectangle.Height - IconDisImage.Size.Height ) / 2.0f + 0.5f );
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
					g.DrawImage( IconDisImage , drawPos.X , drawPos.Y , IconDisImage.Size.Width , IconDisImage.Size.Height );
				}
				#endregion -- Disable state time of Icon--
				#endregion -- When Control is Disabled --
			}
			#endregion -- Determine the state of the button and the color setting --
		}
		#endregion -- OnPaint --

		#region -- OnMouseDown --
		#region -- Summary --
		/// <summary>
		/// OnMouseDown.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "mevent">EventArgs that contains the event data</param>
		#endregion -- parameters --
		protected override void OnMouseDown( MouseEventArgs mevent )
		{
			m_press = true;
			base.OnMouseDown(mevent);
		}
		#endregion -- OnMouseDown --

		#region -- OnMouseClick --
		#region -- Summary --
		/// <summary>
		/// OnMouseClick.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "mevent">EventArgs that contains the event data</param>
		#endregion -- parameters --
		protected override void OnMouseClick( MouseEventArgs mevent ) {
			// The flip happens before base.OnMouseClick, so MouseClick subscribers already see the
			// new On state.
			if( m_toggle ) {
				m_on = !m_on;
			}
			base.OnMouseClick(mevent);
			// Repaints at once, so the toggle change shows without waiting for an invalidate.
			using( Graphics g = CreateGraphics() ) {
				OnPaint( new PaintEventArgs( g , new Rectangle( 0 , 0 , Bounds.Width , Bounds.Height ) ) );
			}
		}
		#endregion -- OnMouseClick --

		#region -- OnMouseUp --
		#region -- Summary --
		/// <summary>
		/// OnMouseUp.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "mevent">EventArgs that contains the event data</param>
		#endregion -- parameters --
		protected override void OnMouseUp( MouseEventArgs mevent )
		{
			m_press = false;
			base.OnMouseUp( mevent );
		}
		#endregion -- OnMouseUp --

		#region -- OnMouseEnter --
		#region -- Summary --
		/// <summary>
		/// OnMouseEnter.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "e">EventArgs that contains the event data</param>
		#endregion -- parameters --
		protected override void OnMouseEnter( EventArgs e )
		{
			m_focus = true;
			base.OnMouseEnter(e);
		}
		#endregion -- OnMouseEnter --

		#region -- OnMouseLeave --
		#region -- Summary --
		/// <summary>
		/// OnMouseLeave.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name = "e">EventArgs that contains the event data</param>
		#endregion -- parameters --
		protected override void OnMouseLeave( System.EventArgs e )
		{
			// Leaving the control clears the press flag, so letting go outside the control leaves
			// no pressed look.
			m_press = false;
			m_focus = false;
			base.OnMouseLeave( e );
		}
		#endregion -- OnMouseLeave --
		#endregion -- event --
		#endregion -- Methods --
	}
}
