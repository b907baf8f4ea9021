/*
 * A UserControl that paints as a named, bordered tab (red and tinted while On) and also serves
 * views of one bitmap. The main view scales the image by its fit ratio times UserZoom and pans it
 * by UserPoint. The sub view shows the whole image at 80% of its fit, with a red rectangle marking
 * what the main view shows. Picking converts canvas pixels to image coordinates centered on the
 * image with Y pointing up, then reads RGBA from bt. Only the constructor taking a bitmap fills
 * img and bt; the protected one leaves them for a subclass to supply.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ImageConvert;

namespace ColorPick.ViewForm.Picker {
    public class ImagePanel : UserControl {
        //image:画像・バイト

        protected Bitmap img;
        /// <summary>
        /// Byte copy of img at four bytes per pixel, alpha at offset 3; it must be kept in step
        /// with img.
        /// </summary>
        protected byte[] bt;

        //Zoom:状態
        private Point? cPoint = null;
        /// <summary>
        /// Fit ratio of the image into the main canvas; SubZoom is the same ratio for the sub area.
        /// </summary>
        private float MainZoom = 1f;
        private float SubZoom = 1f;
        /// <summary>
        /// Shrinks the sub view to 80% of its fit, leaving a margin so the view rectangle can sit
        /// partly outside the image.
        /// </summary>
        private readonly float correct = 0.8f;

        //On:表示中
        public bool On;

        /// <summary>ユーザーが指定する拡大率</summary>
        public virtual float UserZoom {
            get { return _userZoom; }
            set { _userZoom = value; }
        }
        private float _userZoom = 1f;
        /// <summary>ユーザーが動かした描画点</summary>
        public virtual Point UserPoint {
            get { return _userPoint; }
            set { _userPoint = value; }
        }
        private Point _userPoint = Point.Empty;

        /// <summary>エリア相対に変換された拡大率</summary>
        public float FinalZoom {
            // Example: a 400-wide image in a 200-wide canvas gives MainZoom 0.5; with UserZoom 2
            // the final zoom is 1.
            get { return MainZoom * UserZoom; }
        }
        public float DifConvertZoom {
            // Inverse of the sub view scale: SubZoom 0.5 gives 1 / 0.5 / 0.8 = 2.5 image units per
            // sub pixel.
            get { return 1f / SubZoom / correct; }
        }

        //pen
        readonly Pen FreePen = new Pen(Color.Red);
        readonly Pen Red2Pen = new Pen(Color.Red, 2);
        readonly Font NameFont = new Font(FontFamily.GenericSerif, 10);

        protected ImagePanel(string st) {
            Size = new Size(100, 35);

            Name = st;
            Paint += Panel_Paint;
        }
        public ImagePanel(string st, Bitmap prime, Size cunvas, Size sub)
        :this(st) {
            // A null bitmap throws a plain Exception.
            if(prime == null) { throw new Exception(); }

            img = prime;
            bt = BitmapConvert.ToByteData(img);

            // Both ratios keep the aspect ratio and are computed once, so later canvas resizes do
            // not update them.
            MainZoom = GetRatio(img.Size, cunvas);
            SubZoom = GetRatio(img.Size, sub);
        }

        private void Panel_Paint(object sender, PaintEventArgs e) {
            Graphics g = e.Graphics;

            Color C = Color.Black;
            if(On) { C = Color.Red; }

            //背面の表示
            if(On) {
                // An alpha of 20 gives a faint red tint behind the name.
                Brush FillB = new SolidBrush(Color.FromArgb(20, C));
                g.FillRectangle(FillB, 0, 0, Width, Height);
                FillB.Dispose();
            }
            //FONT
            Brush NamePen = new SolidBrush(C);
            g.DrawString(Name, NameFont, NamePen, Point.Empty);
            NamePen.Dispose();

            // One shared pen is recolored on each paint instead of creating a new pen.
            FreePen.Color = C;
            g.DrawRectangle(FreePen, 0, 0, Width - 1, Height - 1);
        }
        #region 外へのイメージ配布
        public virtual Bitmap GraphicImage(Size size) {
            Bitmap result = new Bitmap(size.Width, size.Height);
            float zoom = FinalZoom;
            __ImageDraw(result, size, zoom, UserPoint);
            return result;
        }
        /// <summary>イメージをサイズで分割して取る</summary>
        private void __ImageDraw(Bitmap result, Size size, float zoom, Point p) {
            // x = W - w * zoom puts the image center at the canvas center. The pan is then applied
            // in screen units, with Y reversed because UserPoint.Y counts upward. Example: canvas
            // 200, image 100, zoom 2, pan 0 gives x = 100 - 100 = 0 and the image fills the
            // canvas. With p.X = 10, x = -20, so the point 10 right of center lands at the canvas
            // center.
            int W = (size.Width + 1) / 2;
            int H = (size.Height + 1) / 2;
            int w = (img.Width + 1) / 2;
            int h = (img.Height + 1) / 2;

            float x = (W - w * zoom) - p.X * zoom;
            float y = (H - h * zoom) + p.Y * zoom;
            float sw = img.Width * zoom;
            float sh = img.Height * zoom;

            Graphics g = Graphics.FromImage(result);
            g.DrawImage(img, x, y, sw, sh);
            g.Dispose();
        }
        /// <summary>イメージをサイズで分割して補助エリアに使用する</summary>
        public virtual Bitmap ForSubImage(Size size, Size mainSize) {
            Bitmap result = new Bitmap(size.Width, size.Height);
            float zoom = SubZoom * correct;
            __ImageDraw(result, size, zoom, Point.Empty);
            __SubDraw(result, size, mainSize);

            return result;
        }
        private void __SubDraw(Bitmap result, Size size, Size mainSize) {
            // The visible image area is mainSize / (MainZoom * UserZoom) image pixels, and
            // multiplying by SubZoom * correct gives its size in the sub view. Example: mainSize
            // 200, MainZoom 0.5, UserZoom 2, SubZoom 0.25 gives 200 * 0.25 * 0.8 = 40.
            float zoom = SubZoom / MainZoom / UserZoom;

            int W = (size.Width + 1) / 2;
            int H = (size.Height + 1) / 2;

            float sw = mainSize.Width * zoom * correct;
            float sh = mainSize.Height * zoom * correct;
            // The rectangle is centered in the sub area, then shifted by the pan in sub view
            // scale, with Y reversed as in __ImageDraw.
            float sx = W - sw / 2 + UserPoint.X * SubZoom * correct;
            float sy = H - sh / 2 - UserPoint.Y * SubZoom * correct;

            Graphics g = Graphics.FromImage(result);
            g.DrawRectangle(Red2Pen, sx, sy, sw, sh);
            g.Dispose();
        }

        #endregion
        #region 色取りツール

        /// <summary>データから色を取る</summary>
        public virtual Color ColorSearch(int x, int y, Size canvus) {
            int newX, newY; __ToCenTerPoint(x, y, canvus, out newX, out newY);
            Color c = __GetColor(newX, newY);
            return c;
        }
        /// <summary>より共通した検索ポイント方式</summary>
        private void __ToCenTerPoint(int x, int y, Size canvus, out int newX, out int newY) {
            int w = (canvus.Width + 1) / 2;
            int h = (canvus.Height + 1) / 2;
            float zoom = FinalZoom;
            // Screen to image-centered coordinates, with Y flipped. Example: a canvas 201 wide
            // gives w = 101; x = 111 at zoom 2 gives newX 5. X rounds down and Y rounds up, so the
            // result is the pixel under the cursor.
            newX = (int)Math.Floor((x - w) / zoom + UserPoint.X);
            newY = (int)Math.Ceiling((h - y) / zoom + _userPoint.Y);
        }
        /// <summary>色取りの処理</summary>
        private Color __GetColor(int x, int y) {
            //画像サイズの内部か
            int w = (img.Width + 1) / 2;
            int h = (img.Height + 1) / 2;
            int sx = w + x;
            int sy = h - y;
            //XYの色
            if(-1 < sx && sx < img.Width && -1 < sy && sy < img.Height) {
                // Row-major pixel index; the alpha byte sits at n * 4 + 3.
                int n = sy * img.Width + sx;

                //透明の場合は無しの値
                byte a = bt[(n << 2) + 3];
                if(a == 0) { return Color.Empty; }

                Color c = ColorBit.GetColor(bt, n);
                return c;
            }
            return Color.Empty;
        }
        /// <summary>色取りのクリック</summary>
        public virtual void SetClickPoint(int x, int y, Size canvus) {
            int newX, newY; __ToCenTerPoint(x, y, canvus, out newX, out newY);
            // The point is kept in image coordinates, so the marker stays on the same pixel when
            // zoom or pan changes later.
            cPoint = new Point(newX, newY);
        }
        public virtual Point? GetClickPoint(Size canvus) {
            if(cPoint.HasValue) {
                Point p = cPoint.Value;
                int px = p.X, py = p.Y;

                int w = (canvus.Width + 1) / 2;
                int h = (canvus.Height + 1) / 2;
                // Example: w = 100, px = 5, UserPoint.X = 0 and ZM = 2 give X = 110, which is 10
                // screen pixels right of center.
                float ZM = FinalZoom;

                int X = (int)(w + (px - UserPoint.X) * ZM); //中央点 + (カーソル点 - 動いたポイント) * 拡大率;
                int Y = (int)(h + (UserPoint.Y - py) * ZM); //中央点 + (動いたポイント - カーソル点) * 拡大率;

                Point res = new Point(X, Y);
                return res;
            }
            return null;
        }
        #endregion
        #region 内部処理
        /// <summary>
        /// Fits prime inside current without distortion: a relatively wider image fits its width,
        /// otherwise its height. Example: 400x200 (ratio 2) into 300x300 (ratio 1) gives 300 / 400
        /// = 0.75.
        /// </summary>
        static float GetRatio(Size prime, Size current) {
            float zoom;
            float pri = (float)prime.Width / prime.Height;
            float cori = (float)current.Width / current.Height;
            if(pri >= cori) {
                zoom = (float)current.Width / prime.Width;

            } else {
                zoom = (float)current.Height / prime.Height;
            }
            return zoom;
        }
        #endregion
    }
}
