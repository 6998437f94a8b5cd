/*
 * A GoImage that paints its picture as a mask over the parent node's icon, filling every opaque
 * pixel with the inverted colour of the icon beneath it. Setting Image caches its pixels and
 * resizes the bounds to the picture. Paint renders the parent's GoRectangle icon into an offscreen
 * bitmap, picks an offset that depends on whether the parent is a Transmitter or Receiver, and
 * builds the inverted bitmap from that region. When there is no image, no DesignerNode parent, no
 * rectangle icon, or the picture would not fit inside the icon, it falls back to normal image
 * painting.
 */
using System;
using System.Drawing;
using Northwoods.Go;
namespace Designer.Diagram
{
    [Serializable]
	//-----------------------------------------------
	// 色を反転したイメージを表示するイメージクラス
	//-----------------------------------------------
	class InvertImage : GoImage
	{
		/// <summary>
		/// Pixel colours of the current Image indexed [x, y], filled in the Image setter and read
		/// in CreateColorReplaceImage for their alpha only.
		/// </summary>
		Color[,] m_imageColorArray;

		public override System.Drawing.Image Image {
			get { return base.Image; }
			set {
				base.Image = value;
				if (this.Image != null) {

                    // Copies into a Bitmap so GetPixel can read the colours, whatever Image type
                    // was assigned.
                    Bitmap bitmap_image = new Bitmap(this.Image);

					int width = bitmap_image.Width;
					int height = bitmap_image.Height;
					m_imageColorArray = new Color[width, height]; // Image[x,y]

					for (int x = 0; x < width; x++)
					{
						for (int y = 0; y < height; y++)
						{
							m_imageColorArray[x,y] = bitmap_image.GetPixel(x,y);
						}
					}
					// Keeps the location but makes the bounds match the image's pixel size, so
					// Paint draws the result at 1:1.
					this.Bounds = new System.Drawing.RectangleF(this.Bounds.Location, this.Image.Size);
				}
			}
		}

		public override void Paint(System.Drawing.Graphics g, GoView view) {
			if (this.Image == null) {
				base.Paint(g, view);
				return;
			}

			DesignerNode myParent = this.Parent as DesignerNode;
			if (myParent == null) {
				base.Paint(g, view);
				return;
			}

			GoRectangle node = myParent.Icon as GoRectangle;
			if (node == null) {
				base.Paint(g, view);
				return;
			}

			// ノードのイメージを背景として作成
			using (Bitmap backImg = this.CreateBackgroundImage((int)this.Image.Width, (int)this.Image.Height, node, view))
			{
				// Offset of the picture inside the icon; both stay 0 for parents other than
				// Transmitter and Receiver. Example: icon width 40, image width 30 leaves 10, so a
				// Transmitter gets sx = (int)(40-30-3+0.5) = 7 and a Receiver gets 3; with icon
				// width 34 the gap 4 is under 6, so sx = (int)(4/2+0.5) = 2.
				int sx = 0;
				int sy = 0;
				if (myParent is Transmitter) {
					if (node.Width - Image.Width < 6f) 
						sx = (int)((node.Width - Image.Width) / 2.0f + 0.5f); //Xは中心に書けない場合の逃げ
					else
						sx = (int)(node.Width - Image.Width - 3f + 0.5f); //Xは1Grid分のマージンを取る
					sy = 3; //Yは1ポートの長さ分のマージンを取る
				} else if (myParent is Receiver) {
					if (node.Width - Image.Width < 6f) 
						sx = (int)((node.Width - Image.Width) / 2.0f + 0.5f); //Xは中心に書けない場合の逃げ
					else
						sx = 3; //Xは1ポートの長さ分のマージンを取る
					sy = 3; //Yは1ポートの長さ分のマージンを取る
				}

				// Falls back when the picture at the offset would run outside the icon bitmap,
				// because GetPixel outside it would throw.
				if (backImg != null && (sx < 0 || sy < 0 || sx + this.Image.Width > backImg.Width || sy + this.Image.Height > backImg.Height)) {
					base.Paint(g, view);
					return;
				}

				// ノードのイメージと画像の色の反転
				using (Image replacedImg = this.CreateColorReplaceImage(this.Image, backImg, sx, sy, view))
				{
					if (replacedImg != null) {
						g.DrawImage(replacedImg, this.Bounds);
					}
				}
			}
		}

		// ノードのイメージを作成
		private Bitmap CreateBackgroundImage(int imgW, int imgH, GoRectangle rect, GoView view)
		{
			// Renders the icon rectangle at the origin of a new bitmap of the icon's size; the
			// caller owns and disposes the result.
			if (view == null || rect == null) {
				return null;
			}

			int w = (int)rect.Width;
			int h = (int)rect.Height;
			int x = 0;
			int y = 0;

			Bitmap bitmap_rect = new Bitmap(w, h);
			using (Graphics gback = Graphics.FromImage(bitmap_rect))
			{
				gback.PageUnit = GraphicsUnit.Pixel;
				gback.SmoothingMode = view.SmoothingMode;
				gback.TextRenderingHint = view.TextRenderingHint;
				gback.InterpolationMode = view.InterpolationMode;
				gback.CompositingQuality = view.CompositingQuality;
				gback.PixelOffsetMode = view.PixelOffsetMode;

				Brush b = null;
				if (rect.Brush != null) {
					// The brush is cloned so the translation below does not change the icon's own
					// brush, and the clone is disposed after drawing.
					b = rect.Brush.Clone() as Brush;
					if (b is System.Drawing.Drawing2D.PathGradientBrush) {
						System.Drawing.Drawing2D.PathGradientBrush pbrush = b as System.Drawing.Drawing2D.PathGradientBrush;
						// Shifts the gradient so its origin lines up with the rectangle drawn at
						// 0,0 rather than at the icon's document position.
						pbrush.TranslateTransform(-pbrush.Rectangle.X, -pbrush.Rectangle.Y);
						b = pbrush;
					}
				}
				GoRectangle.DrawRectangle(gback, view, rect.Pen, b, x, y, w, h);
				if (b != null) {
					b.Dispose();
				}
			}
			
			return bitmap_rect;
		}

		// ノードのイメージと画像の色の反転
		private Image CreateColorReplaceImage(Image img, Bitmap iconback, int sx, int sy, GoView view)
		{
			// Returns a new bitmap the size of img, owned by the caller, or null when either input
			// is missing.
			if (img == null || iconback == null) {
				return null;
			}

			int w = (int)img.Width;
			int h = (int)img.Height;

			Bitmap bitmap_image = new Bitmap(w, h);
			using (Graphics gback = Graphics.FromImage(bitmap_image))
			{
				gback.PageUnit = GraphicsUnit.Pixel;
				gback.SmoothingMode = view.SmoothingMode;
				gback.TextRenderingHint = view.TextRenderingHint;
				gback.InterpolationMode = view.InterpolationMode;
				gback.CompositingQuality = view.CompositingQuality;
				gback.PixelOffsetMode = view.PixelOffsetMode;

				Color[,] backclrary = new Color[w, h]; // Image[x,y]
				int x, y;

				// 先にテキストのノードのイメージを画像用Bitmapにコピーしておく
				for (x = 0; x < w; x++)
				{
					for (y = 0; y < h; y++)
					{
						// Reads the icon pixels lying under the picture, starting at the offset
						// chosen in Paint.
						backclrary[x, y] = iconback.GetPixel(sx + x, sy + y);
					}
				}

				// contentの画像とノードの画像の色を反転
				for (x = 0; x < m_imageColorArray.GetLength(0); x++)
				{
					for (y = 0; y < m_imageColorArray.GetLength(1); y++)
					{
						Color imgcolor = m_imageColorArray[x,y];
						Color backcolor = backclrary[x,y];

						// Only the image pixel's alpha is used; its colour is replaced by the
						// inverse of the background, e.g. background (200,100,0) becomes
						// (55,155,255). Pixels with alpha 0 keep the new bitmap's initial zero
						// value, so they stay transparent.
						if (imgcolor.A != 0) {	// imgcolor.A == 255の青い場合と、imgcolor.A==0の透明の場合があるが・・・
							bitmap_image.SetPixel(x, y, Color.FromArgb((int)imgcolor.A, 255 - backcolor.R, 255 - backcolor.G, 255 - backcolor.B));
						}
					}
				}

				// Graphicsを使って Color[][] から Bitmap を作成する
				Rectangle destRect = new Rectangle(0, 0, w, h);

				gback.DrawImage(bitmap_image, destRect, 0, 0, w, h, GraphicsUnit.Pixel);
			}

			return bitmap_image;
		}

	}
}
