/*
 * Renders a grid of color samples around CoreColor instead of a loaded picture, and lets the user
 * click one cell. SampleMap.SideMapDraw draws the grid into a bitmap. The bitmap and its byte copy
 * are cached until HsvPtn, UserZoom or the core color changes. Clicks snap to a cell stored as an
 * offset from the center cell, and GetClickPoint turns that offset back into the cell's center
 * pixel. Panning is disabled and the sub area is blank.
 */
using System.Drawing;
using ImageConvert;

namespace ColorPick.ViewForm.Picker {
    public class AdvancePanel:ImagePanel{
        public override Point UserPoint {
            get { return Point.Empty; }
            set { }
        }
        /// <summary>
        /// Click math splits the canvas into herfCount * 2 + 1 = 11 cells per axis, so stored
        /// offsets run from -5 to 5.
        /// </summary>
        readonly int herfCount = 5;
        public Color CoreColor = Color.White;

        public AdvancePanel(string st)
        :base(st) { }
        
        private int hsvPtn = 0;
        public int HsvPtn {
            get { return hsvPtn; }
            set {
                hsvPtn = value;
                // Dropping the cached image makes the next GraphicImage call redraw with the new
                // pattern.
                __ImageReset(); }
        }
        public override float UserZoom {
            get { return base.UserZoom; }
            set {
                base.UserZoom = value;
                __ImageReset(); }
        }

        /// <summary>
        /// Border width grows with zoom and is truncated: 10 at zoom 1, 15 at zoom 1.5.
        /// </summary>
        private int sideWidth { get { return (int)(10 * UserZoom); } }
        private Point? bPoint = null;

        #region 外へのイメージ配布
        public override Bitmap GraphicImage(Size size) {
            // The image is rebuilt only after __ImageReset clears it, and bt is refreshed with it
            // so ColorSearch reads the same pixels that were handed out.
            if(img == null) {
                Bitmap bm = new Bitmap(size.Width, size.Height);
                SampleMap.SideMapDraw(bm, CoreColor, herfCount, sideWidth, HsvPtn);
                img = bm;
                bt = BitmapConvert.ToByteData(img);
            }
            // A clone is returned so the caller may dispose it without destroying the cache.
            Bitmap result = (Bitmap)img.Clone();
            return result;
        }
        /// <summary>イメージをサイズで分割して補助エリアに使用する</summary>
        public override Bitmap ForSubImage(Size size, Size mainSize) {
            Bitmap result = new Bitmap(size.Width, size.Height);
            return result;
        }
        #endregion
        #region 色取りツール
        /// <summary>データから色を取る</summary>
        public override Color ColorSearch(int x, int y, Size canvus) {
            if(img == null) return Color.Empty;

            // x and y are used directly as bitmap pixel coordinates, with no canvas scaling or
            // centering.
            Color c = __NormalGetColor(x, y);
            return c;
        }
        /// <summary>色取りの処理</summary>
        private Color __NormalGetColor(int X, int Y) {
            // bt holds four bytes per pixel in row-major order, so this pixel's alpha is at n * 4
            // + 3.
            int n = Y * img.Width + X;

            //画像サイズの内部か
            if(-1 < X && X < img.Width && -1 < Y && Y < img.Height) {
                byte a = bt[(n << 2) + 3];
                if(a == 0) { return Color.Empty; }

                Color c = ColorBit.GetColor(bt, n);
                return c;
            }
            return Color.Empty;
        }
        /// <summary>色取りのクリック</summary>
        public override void SetClickPoint(int x, int y, Size canvus) {
            // Example: a canvas 220 wide gives w = 220 / 11 = 20. A click at x = 105 gives 105 /
            // 20 = 5, minus 5 = offset 0, the center cell.
            int hp = herfCount * 2 + 1;
            int w = canvus.Width / hp;
            int h = canvus.Height / hp;

            int X = x / w - herfCount;
            int Y = y / h - herfCount;
            bPoint = new Point(X,Y);
        }
        public override Point? GetClickPoint(Size canvus) {
            if(bPoint.HasValue) {
                Point p = bPoint.Value;
                int hp = herfCount * 2 + 1;

                int w = canvus.Width / hp;
                int h = canvus.Height / hp;

                // Inverse of SetClickPoint: offset 0 becomes column 5, and 5 * 20 + 20 / 2 = 110
                // is that cell's center.
                int X = p.X + herfCount;
                int Y = p.Y + herfCount;
                int x = X * w + w / 2;
                int y = Y * h + h / 2;

                Point res = new Point(x, y);
                return res;
            }
            return null;
        }
        #endregion
        
        #region 内部処理
        public void ColorRelord(Color c) {
            // Fully transparent colors are ignored. Only RGB is compared, so a change in alpha
            // alone does not trigger a redraw.
            if(c.A == 0) { return ; }
            if(!__ColorCheck(c, CoreColor)) {
                CoreColor = c;
                // The selection goes back to offset (0,0), the center cell.
                bPoint = Point.Empty;
                __ImageReset();
            }
        }
        bool __ColorCheck(Color cat, Color dog) {
            if(cat.R != dog.R) { return false; }
            if(cat.G != dog.G) { return false; }
            if(cat.B != dog.B) { return false; }
            return true;
        }
        void __ImageReset() {
            // The field is cleared before disposal so nothing can pick up the disposed bitmap.
            Bitmap old = img;
            img = null;
            if(old != null) old.Dispose();
        }
        #endregion
    }
}
