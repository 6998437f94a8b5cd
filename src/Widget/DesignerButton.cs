using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Designer.Core;


namespace Designer.Widget
{
    public class DesignerButton
         : Panel
    {
        #region ---Event Key--

        public const string EVENT_KEY_CLICKED = "clicked";

        #endregion ---Event Key--

        #region -- SetEventHandler --
        public event SetEventHandler SetNotify;	// The event that occurs when the button is clicked
        #endregion -- SetEventHandler --


        #region -- Field --

        private Image m_flatImage = null;			//Image to be used in normal display
		private Image m_pressImage = null;			//Image to be used when pressed

		private bool m_press = false;				//Panelが押されている
		private bool m_mouseCursor;					//Panelにマウスポインタが載っている

		#region -- Color --
		private System.Drawing.Color m_pressBackColor = System.Windows.Forms.Control.DefaultBackColor;
		private System.Drawing.Color m_mouseEnterBackColor = System.Windows.Forms.Control.DefaultBackColor;
		private System.Drawing.Color m_mouseLeaveBackColor = System.Windows.Forms.Control.DefaultBackColor;
		#endregion -- Color --


		#endregion -- Field --

		#region -- Property --

		/// <summary>
		/// Get/Set the image to be used when the normal display
		/// </summary>
		public System.Drawing.Image FlatImage {
			get { return m_flatImage; }

			set {
				m_flatImage = value;
				BuildResize( m_flatImage );
			}
		}


		/// <summary>
		/// Get/Set the image to be used when pressed
		/// </summary>
		public Image PressImage
		{
			get { return m_pressImage; }
			set
			{
				m_pressImage = value;
				BuildResize( m_pressImage );
			}
		}

		#region -- Color -- 

        /// <summary>
        /// Get/Set BackColor to be used when pressed
        /// </summary>
        public System.Drawing.Color OnPressBackColor {
			get { return this.m_pressBackColor; }
			set {
				this.m_pressBackColor = value;

				Refresh();
			}
		}
		

		/// <summary>
		/// Get/Set the BackColor to be used when you hover a mouse
		/// </summary>
		public System.Drawing.Color OnMouseEnterBackColor {
			get { return this.m_mouseEnterBackColor; }
			set {
				this.m_mouseEnterBackColor = value;

				Refresh();
			}
		}


		/// <summary>
		/// Get/Set the BackColor to be used when removed the mouse
		/// </summary>
		public System.Drawing.Color OnMouseLeaveBackColor {
			get { return this.m_mouseLeaveBackColor; }
			set {
				this.m_mouseLeaveBackColor = value;

				Refresh();
			}
		}



		#endregion -- Color -- 


		#endregion -- Property --


		#region -- Constructors --
		/// <summary>
		/// Constructor
		/// </summary>
		public DesignerButton() {
     
			InitilizeWidget();
        }


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="container">Pass the container if it has </param>
		public DesignerButton( System.ComponentModel.IContainer container ) {
			// The container must not be null; adding the control to it ties this control's
			// disposal to the container.
			container.Add( this );

			InitilizeWidget();
		}

		#endregion -- Constructors --


		#region -- Method --

		/// <summary>
		/// Initializing process of the widget.
		/// </summary>
		private bool InitilizeWidget() {
			bool ret = true;


			// During normal display and pressed without the color settings, color the BackColor
			m_pressBackColor = BackColor;
			m_mouseEnterBackColor = BackColor;
			m_mouseLeaveBackColor = BackColor;


			return ret;
		}


        #region -- Dispose --
        /// <summary>
        /// Disposing of internal resources used
        /// </summary>
        /// <param name="disposing">
        /// Whether or not the managed state explicitly discard resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The images are disposed with the panel, so an image must not be given to more than
            // one button.
            if (disposing)
            {
				if (m_flatImage != null) {
					m_flatImage.Dispose();
					m_flatImage = null;
				}
				if (m_pressImage != null) {
					m_pressImage.Dispose();
					m_pressImage = null;
				}
            }

            base.Dispose(disposing);
        }
        #endregion -- Dispose --


#region -- MouseEvent --

		#region -- OnMouseDown --
		#region -- Summary --
		/// <summary>
		/// OnMouseDown if [Panel] is pressed .
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="e">EventArgs が発生したイベント</param>
		#endregion -- parameters --
		protected override void OnMouseDown( MouseEventArgs e ) {
			m_press = true;

			base.OnMouseDown( e );


			// To redraw the pressed images
			Refresh();
		}
		#endregion -- OnMouseDown --
			
 
		#region -- OnMouseEnter --
		#region -- Summary --
		/// <summary>
		/// OnMouseEnter 、if [Panel] is hovering over the mouse pointer.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="e">EventArgseventハンドル</param>
		#endregion -- parameters --
		protected override void OnMouseEnter( EventArgs e ) {
			m_mouseCursor = true;

			base.OnMouseEnter( e );


			// To redraw the image in anticipation of
			Refresh();
		}
		#endregion -- OnMouseEnter --


		#region -- OnMouseLeave --
		#region -- Summary --
		/// <summary>
		/// OnMouseLeave、If escape [Panel] pointer mouse pointer.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="e">EventArgseventハンドル</param>
		#endregion -- parameters --
		protected override void OnMouseLeave( EventArgs e ) {
			m_press = false;
			m_mouseCursor = false;

			base.OnMouseLeave( e );


			// To redraw the image in anticipation of
			Refresh();
		}
		#endregion -- OnMouseLeave --


		#region -- OnMouseUp --
		#region -- Summary --
		/// <summary>
		/// OnMouseUp、if [Panel] pointer mouse pointer is off.
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="e">EventArgseventハンドル</param>
		#endregion -- parameters --
		protected override void OnMouseUp( MouseEventArgs e ) {
			// Releasing clears the press, so the flat image is drawn again on the refresh below.
			if( m_press ) {
				m_press = false;
			}

			base.OnMouseUp( e );
			
			
			// To redraw the image in anticipation of
			Refresh();
		}
		#endregion -- OnMouseUp --

#endregion -- MouseEvent --

		#region -- OnPaint --
		#region -- Summary --
		/// <summary>
		/// OnPaint 、The mouse is being pressed , it is hovering over the mouse 、if do not have the power to do that under the State
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="e">PaintEventArgsイベント</param>
		#endregion -- parameters --
		protected override void OnPaint( PaintEventArgs e ) {
			// Panel Backcolorを設定
			SolidBrush sb = null;
			// Press wins over hover: pressed, then hovered, then the leave colour. The image for
			// the state is drawn over the fill, and a missing image leaves just the colour.
			if( m_press ) {
				sb = new SolidBrush( m_pressBackColor );
			} else {
				if( m_mouseCursor ) {
					sb = new SolidBrush( m_mouseEnterBackColor );
				} else {
					sb = new SolidBrush( m_mouseLeaveBackColor );
				}
			}
			e.Graphics.FillRectangle( sb, 0, 0, Width, Height );
			sb.Dispose();
			sb = null;


			// Draw the image for the current state if there is one
			if( m_press ) {
				// While pressed, only the press image is used; if it is null, only the back colour
				// shows and nothing falls back to the flat image.
				if( m_pressImage != null ) {
					e.Graphics.DrawImage( m_pressImage , 0 , 0 , Width , Height );
				}
			} else {
				if( m_flatImage != null ) {
					e.Graphics.DrawImage( m_flatImage , 0 , 0 , Width , Height );
				}
			}
		}
		#endregion -- OnPaint --


		#region -- BuildResize --
		#region -- Summary --
		/// <summary>
		/// Resize Desinger button .
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>True成功、False失敗</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="image">Image当たり判定に利用する画像 </param>
		#endregion -- parameters --
		protected bool BuildResize( Image image ) {
			bool ret = false;

			// If the "image" is not null
			if( image != null ) {
				// Size to be the same size as the original image the size of the control
				Size = image.Size;

				ret = true;
			}
			Refresh();
			return ret;
		}
		#endregion -- BuildResize --


		#region -- OnClick --
		#region -- Summary --
		/// <summary>
		/// OnClick Let's fire events .
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>Nothing</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="e">EventArgs event</param>
		#endregion -- parameters --
		protected override void OnClick( EventArgs e ) {
			base.OnClick( e );

			// Subscribers are told after the base Click handlers have run, with the key "clicked"
			// and this button as Info.
			CallSetNotify( EVENT_KEY_CLICKED );
		}
		#endregion -- OnClick --

		#region -- CallSetNotify --
		#region -- Summary --
		/// <summary>
		/// The event that you have Raise the SetNotify .
		/// </summary>
		#endregion -- Summary --
		#region -- returns --
		/// <returns>True成功、False失敗</returns>
		#endregion -- returns --
		#region -- parameters --
		/// <param name="key">購読者にEventArgsデータで渡すキー</param>
		#endregion -- parameters --
		protected bool CallSetNotify( string key ) {
			bool ret = true;

			// Create the argument
			InfoEventArgs e = new InfoEventArgs();
			e.Info = this;
			e.Key = key;

			// Call only if you have registered [SetEventHandler]
			if( SetNotify != null ) {
				SetNotify( this, e );
			}

			return ret;
		}
		#endregion -- CallSetNotify --

		#endregion -- Method --
	}
}
