using System;
using System.Drawing;
using System.Windows.Forms;


namespace Designer.Widget
{
	/// <summary>
	/// BaseToolStripButton Floor button
	/// </summary>
	internal class BaseToolStripButton
         : Panel
	{
		#region -- Field --
		private  bool					m_isOn;					//The toggle is On 
		private  bool					m_isPress;				//Panel is pressed
		private  bool					m_isEnter;				//The mouse pointer is on the panel
		private  Image					OFF_IMAGE = null;		//Clip is the image in the Off state.
		private  Image					ON_IMAGE = null;		//It is an image on state On of Clip.
		private  bool					m_disposed;				//Already disposed
		#endregion -- Field --

		#region -- Property --
		/// <summary>
		/// Toggle state
		/// </summary>
		public  bool  On {
			get { return m_isOn; }

			set {
				m_isOn = value;
				this.Refresh();
			}
		}


		/// <summary>
		///OFF images in color area
		/// </summary>
		public virtual Image OffImage
		{
			// Setting an image resizes the panel to it; a null image keeps the current size. The
			// last image assigned decides the size.
			get { return OFF_IMAGE; }
			set
			{
				OFF_IMAGE = value;
				if(OFF_IMAGE != null) {
					Size = OFF_IMAGE.Size;
				}
			}
		}


		/// <summary>
		///ON Clip images in color area
		/// </summary>
		public virtual Image OnImage
		{
			get { return ON_IMAGE; }
			set {
				ON_IMAGE = value;
				if(ON_IMAGE != null) {
					Size = ON_IMAGE.Size;
				}
			}
		}
		#endregion -- Property --


		#region --Constant--
		private readonly Color ENTER_COLOR = Color.FromArgb(133,133,133);		//変更色
		private readonly Color PRESS_COLOR = Color.FromArgb(53,53,53);			//押された時の色
		private readonly Color BACK_COLOR  = Color.FromArgb(102,102,102);		//通常の色
		#endregion --Constant--


		/// <summary>
		/// Constructor
		/// </summary>
		public  BaseToolStripButton()
		{
			// Double buffering avoids flicker, because Refresh is called on every mouse move.
			SetStyle( ControlStyles.OptimizedDoubleBuffer , true );
			AutoSize = false;
		}


		#region -- Method --

		#region -- DISPOSE --
		/// <summary>
		/// Disposing of internal resources used
		/// </summary>
		/// <param name = "disposing">
		/// Whether or not the managed state explicitly discard resources
		/// </param>
		protected override void Dispose( bool disposing )
		{
			// The guard stops a repeated Dispose from disposing the images a second time.
			if ( m_disposed) {
				return;
			}
			#region --  Releases the internal management resource --
			if( disposing ) {

				// Both images are disposed with the panel, so callers should give it images that
				// no one else uses.
				if( OnImage != null ) {
					OnImage.Dispose();
					OnImage = null;
				}
				if( OffImage != null ) {
					OffImage.Dispose();
					OffImage = null;
				}
				GC.SuppressFinalize( this );
			}
			#endregion -- Release internal management resources --

			base.Dispose( disposing );

			m_disposed = true;
		}
		#endregion -- DISPOSE --


		#region -- Event --

		/// <summary>
		/// OnMouseDown
		/// </summary>
		/// <param name = "e">
		/// EventArgs that contains the event data
		/// </param>
		protected override void OnMouseDown( MouseEventArgs e )
		{
			m_isPress = true;
			base.OnMouseDown( e );
			this.Refresh();
		}


		/// <summary>
		/// OnMouseEnter
		/// </summary>
		/// <param name = "e">
		/// EventArgs that contains the event data
		/// </param>
		protected override void OnMouseEnter( EventArgs e )
		{
			m_isEnter = true;
			base.OnMouseEnter( e );
		}


		/// <summary>
		/// OnMouseLeave
		/// </summary>
		/// <param name = "e">
		/// EventArgs that contains the event data
		/// </param>
		protected override void OnMouseLeave( EventArgs e )
		{
			m_isPress = false;
			m_isEnter = false;
			base.OnMouseLeave( e );
			this.Refresh();
		}


		/// <summary>
		/// OnMouseMove
		/// </summary>
		/// <param name = "e">
		/// EventArgs that contains the event data
		/// </param>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			// Once the pointer is dragged outside while the button is held, press and hover are
			// dropped, so releasing there does not switch the button on.
			if(! DisplayRectangle.Contains(e.Location)) {
				m_isPress = false;
				m_isEnter = false;
			}
			base.OnMouseMove( e );
			this.Refresh();
		}


		/// <summary>
		/// OnMouseUp
		/// </summary>
		/// <param name = "e">
		/// EventArgs that contains the event data
		/// </param>
		protected override void OnMouseUp( MouseEventArgs e )
		{
			// Only a press that began on this panel and was not cancelled by leaving turns the
			// toggle on; mouse up never turns it off, so only the On setter can clear it.
			if( m_isPress ) {
				m_isOn = true;
				m_isPress = false;
			}
			base.OnMouseUp( e );
			this.Refresh();
		}


		/// <summary>
		/// OnPaint
		/// </summary>
		/// <param name = "e">
		/// PaintEventArgs Event
		/// </param>
		protected override void OnPaint( PaintEventArgs e )
		{
			// Press wins over hover, and hover wins over the normal colour; BackColor is set
			// before the image is drawn over it.
			if( m_isPress ) {
				this.BackColor = PRESS_COLOR;
			} else {
				if( m_isEnter ) {
					this.BackColor = ENTER_COLOR;
				} else {
					this.BackColor = BACK_COLOR;
				}
			}
			// While pressed, the ON picture is shown as a preview before the toggle takes effect.
			if( m_isOn || m_isPress ) {
				if( OnImage != null ) {
					e.Graphics.DrawImage( OnImage ,  0 , 0 , Width , Height );
				}
			} else {
				if( OffImage != null ) {
					e.Graphics.DrawImage( OffImage , 0 , 0 , Width , Height );
				}
			}
		}


		#endregion -- Event --

		#endregion -- Method --
	}
}
