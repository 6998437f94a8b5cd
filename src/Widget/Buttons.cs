using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Designer.Widget
{
	/// <summary>
	/// Button control.
	/// </summary>
	internal class Buttons
         : Button
	{
		#region -- Field --
		private bool m_press;							//Panelが押されている

		private Image OFF_IMAGE = null;					//Offになっているイメージ
		private Image OFF_PRESS_IMAGE = null;			//Offになっているイメージで押されている時のイメージ

		private bool m_disposed;						//Already disposed

		#endregion -- Field --


		#region -- Property --

		/// <summary>
		/// Whether the button is being pressed
		/// </summary>
		public bool Press {
			get { return m_press; }
		}


		/// <summary>
		/// OFFClip images in color area
		/// </summary>
		public Image OffImage
		{
			get { return OFF_IMAGE; }
			set
			{
				OFF_IMAGE = value;
				AdjustImgSize();
			}
		}


		/// <summary>
		///This will color images in Clip area when pressed
		/// </summary>
		public Image OffPressImage
		{
			get { return OFF_PRESS_IMAGE; }
			set
			{
				OFF_PRESS_IMAGE = value;
				AdjustImgSize();
			}
		}
		#endregion -- Property --




		/// <summary>
		/// Constructor
		/// </summary>
		public Buttons()
		{
		}

		#region -- Method --

		#region -- DISPOSE --
		/// <summary>
		///// Disposing of internal resources used.
		/// </summary>
		/// <param name="disposing">
		/// Whether or not to explicitly delete the managed resource
		/// </param>
		protected override void Dispose( bool disposing )
		{
			// The guard keeps a second Dispose call from disposing the images or the base control
			// twice.
			if ( m_disposed) {
				return;
			}
			#region --  Releases the internal management resource --
			if( disposing ) {

				// The images are disposed here, so an Image passed to OffImage or OffPressImage
				// belongs to this control and must not be shared with another one.
				if( OffImage != null ) {
					OffImage.Dispose();
					OFF_IMAGE = null;
				}
				if( OffPressImage != null ) {
					OffPressImage.Dispose();
					OFF_PRESS_IMAGE = null;
				}
				GC.SuppressFinalize( this );
			}
			#endregion -- Release internal management resources --

			base.Dispose( disposing );

			m_disposed = true;
		}
		#endregion -- DISPOSE --
		#region -- event --
		/// <summary>
		/// OnPaint
		/// </summary>
		/// <param name="pevent">
		/// PaintEventArgs Event.
		/// </param>
		protected override void OnPaint( PaintEventArgs pevent )
		{
			// The pressed or released picture is stretched to the whole client area; with the
			// images assigned, AdjustImgSize has already matched that area to them.
			if( m_press && OFF_PRESS_IMAGE != null ) {
				pevent.Graphics.DrawImage( OFF_PRESS_IMAGE , 0,0,Width,Height);
			} else if( OFF_IMAGE != null ) {
				pevent.Graphics.DrawImage( OFF_IMAGE, 0,0 , Width , Height );
			}
		}


		/// <summary>
		/// MouseDown.
		/// </summary>
		/// <param name="mevent">
		/// EventArgs that contains the event data.
		/// </param>
		protected override void OnMouseDown( MouseEventArgs mevent )
		{
			// The pressed flag is cleared on mouse up or when the pointer leaves, so leaving while
			// the button is held shows the released picture again.
			m_press = true;
			base.OnMouseDown(mevent);
		}


		/// <summary>
		/// MouseUp.
		/// </summary>
		/// <param name="mevent">
		/// EventArgs that contains the event data.
		/// </param>
		protected override void OnMouseUp( MouseEventArgs mevent )
		{
			m_press = false;
			base.OnMouseUp( mevent );
		}

		/// <summary>
		/// OnMouseLeave.
		/// </summary>
		/// <param name="e">
		/// EventArgs that contains the event data.
		/// </param>
		protected override void OnMouseLeave( System.EventArgs e )
		{
			m_press = false;
			base.OnMouseLeave( e );
		}

		#endregion -- Event --

		#region --Image size adjustment--
		/// <summary>
		/// Image size adjustment.
		/// </summary>
		/// <returns>
		/// True : success / False : failer
		/// </returns>
		private bool AdjustImgSize()
		{
			bool ret = true;
			Size tmpgSize = Size.Empty;

			// With neither image set, the control keeps its current size, so clearing both images
			// never shrinks it to zero.
			if( (OFF_IMAGE == null ) && (OFF_PRESS_IMAGE == null) ) {
				tmpgSize = Size;
			}
			else if( (OFF_IMAGE == null ) && (OFF_PRESS_IMAGE != null) ) {
				tmpgSize = OFF_PRESS_IMAGE.Size;
			}
			else if( (OFF_IMAGE!= null ) && (OFF_PRESS_IMAGE == null) ) {
				tmpgSize = OFF_IMAGE.Size;
			}
			else {
				// Both images set: each dimension takes the larger one, e.g. 40x20 and 32x24 give
				// 40x24, so neither picture is cropped.
				if( OFF_IMAGE.Size.Height < OFF_PRESS_IMAGE.Size.Height ) {
					tmpgSize.Height = OFF_PRESS_IMAGE.Size.Height;
				} else {
					tmpgSize.Height = OFF_IMAGE.Size.Height;
				}
				if( OFF_IMAGE.Size.Width < OFF_PRESS_IMAGE.Size.Width ) {
					tmpgSize.Width = OFF_PRESS_IMAGE.Size.Width;
				} else {
					tmpgSize.Width = OFF_IMAGE.Size.Width;
				}
			}
			// Setting Size here also runs on each property set, so the last image assigned decides
			// the layout until both are present.
			this.Size = tmpgSize;
			Refresh();
			return ret;
		}

		#endregion --Image size adjustment--

		#endregion -- Method --
	}
}
