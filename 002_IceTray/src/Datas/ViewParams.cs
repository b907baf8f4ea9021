/*
 * Holds the size settings of a view: a core width and height clamped to 1–10000, a frame rate, and
 * two extra margins, one for the view and one for output. The margins are kept in pixels but can
 * also be read and set as a percentage of the core size. It also keeps a center point in tenths
 * and a selection rectangle. The static part keeps one saved default, read from and written to
 * Files.ProjectPath.DefaultViewPath through Files.SaveLoad. Default hands out a fresh copy of it,
 * so callers can change their copy without touching the stored one.
 */
using System.Windows.Forms;
using System.Drawing;


namespace IceTray.Datas
{
    public class ViewParams
    {
        private int _w;
        /// <summary>
        /// Core width; every assignment is clamped, so -5 becomes 1 and 20000 becomes 10000. The
        /// backing field is 0 until the setter first runs, and the percentage properties divide by
        /// W.
        /// </summary>
        public int W
        {
            get { return _w; }
            set
            {
                _w = value;
                if (_w < 1)
                {
                    _w = 1;
                }
                if (10000 < _w)
                {
                    _w = 10000;
                }
            }
        }

        private int _h;
        public int H
        {
            get { return _h; }
            set
            {
                _h = value;
                if (_h < 1)
                {
                    _h = 1;
                }
                if (10000 < _h)
                {
                    _h = 10000;
                }
            }
        }

        public float FPS;

        public Size CoreSize
        {
            get { return new Size(W, H); }
        }

        private int blankW;
        /// <summary>
        /// View margin in pixels added to W; clamped to 0–10000 when set through this property.
        /// </summary>
        public int BlankW
        {
            get { return blankW; }
            set
            {
                blankW = value;
                if (blankW < 0)
                {
                    blankW = 0;
                }
                if (10000 < blankW)
                {
                    blankW = 10000;
                }
            }
        }

        private int blankH;

        public int BlankH
        {
            get {return blankH;}
            set
            {
                blankH = value;
                if (blankH < 0)
                {
                    blankH = 0;
                }
                if (10000 < blankH)
                {
                    blankH = 10000;
                }
            }
        }

        /// <summary>
        /// Sets both view margins from one percentage of the core size; values of 100 or below are
        /// ignored. With W=640, H=480 and 125, blankW becomes 25*640/100 = 160 and blankH becomes
        /// 120. It writes the fields directly, so the BlankW/BlankH clamp is not applied, and W and
        /// H must already be set.
        /// </summary>
        public float Blank
        {
            set
            {
                if (value > 100)
                {
                    blankW = (int)((value - 100) * W / 100);
                    blankH = (int)((value - 100) * H / 100);
                }
            }
        }
        /// <summary>
        /// Reads back the total width as a percentage of W: 640 plus 160 gives 800/640*100 = 125.
        /// The setter changes only the width margin.
        /// </summary>
        public float WBlankPer
        {
            get
            {
                return ((float)(W + blankW) / (float)W) * 100;
            }
            set
            {
                if (value > 100)
                {
                    blankW = (int)((value - 100) * W / 100);
                }
            }
        }
        public float HBlankPer
        {
            get
            {
                return ((float)(H + blankH) / (float)H) * 100;
            }
            set
            {
                if (value > 100)
                {
                    blankH = (int)((value - 100) * H / 100);
                }
            }
        }



        private int outblankW;
        /// <summary>
        /// Output margins follow the same rules as the view margins, but FullOutWidth,
        /// FullOutHeight and OutSize use them instead of blankW/blankH.
        /// </summary>
        public int OutBlankW
        {
            get { return outblankW; }
            set
            {
                outblankW = value;
                if (outblankW < 0)
                {
                    outblankW = 0;
                }
                if (10000 < outblankW)
                {
                    outblankW = 10000;
                }
            }
        }
        private int outblankH;

        public int OutBlankH
        {
            get { return outblankH; }
            set
            {
                outblankH = value;
                if (outblankH < 0)
                {
                    outblankH = 0;
                }
                if (10000 < outblankH)
                {
                    outblankH = 10000;
                }
            }
        }

        public float OutBlank
        {
            set
            {
                if (value > 100)
                {
                    outblankW = (int)((value - 100) * W / 100);
                    outblankH = (int)((value - 100) * H / 100);
                }
            }
        }
        public float WOutBlankPer
        {
            get
            {
                return ((float)(W + outblankW) / (float)W) * 100;
            }
            set
            {
                if (value > 100)
                {
                    outblankW = (int)((value - 100) * W / 100);
                }
            }
        }
        public float HOutBlankPer
        {
            get
            {
                return ((float)(H + outblankH) / (float)H) * 100;
            }
            set
            {
                if (value > 100)
                {
                    outblankH = (int)((value - 100) * H / 100);
                }
            }
        }


        /// <summary>
        /// Saved default, null until DefaultView_Load finds the file.
        /// </summary>
        static ViewParams _project;
        public static ViewParams Default
        {
            get
            {

                // A new instance is built on every call, so the returned object is never _project
                // itself.
                ViewParams pro = new ViewParams();
                if (_project == null)
                {
                    // With no saved default, this gives 640x480 at 24 fps with both margins at
                    // 125%, which is 160x120 pixels. W and H are set before Blank and OutBlank
                    // because those derive pixels from them.
                    pro.W = 640;
                    pro.H = 480;
                    pro.FPS = 24;
                    pro.Blank = 125;
                    pro.OutBlank = 125;
                }
                else
                {
                    pro.FPS = _project.FPS;

                    // Only size, frame rate and margins are copied; center, selection rectangle
                    // and OverTopPos keep their defaults.
                    pro.W = _project.W;
                    pro.H = _project.H;
                    pro.BlankW = _project.BlankW;
                    pro.BlankH = _project.BlankH;
                    pro.outblankW = _project.OutBlankW;
                    pro.outblankH = _project.OutBlankH;
                }
                return pro;
            }
        }

        public static void DefaultView_Save(ViewParams pro)
        {
            string path = Files.ProjectPath.DefaultViewPath;
            // FileMode.Create replaces any existing file; closing the writer also closes the
            // stream.
            System.IO.FileStream fs = new System.IO.FileStream(
                path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);

            Files.SaveLoad.ViewParam_Write(sw, pro);
            sw.Close();

            // Reloading after writing makes _project hold what was read back, so later Default
            // calls return the new values.
            DefaultView_Load();
        }

        public static void DefaultView_Load()
        {
            string path = Files.ProjectPath.DefaultViewPath;
            // If the file is absent, _project keeps its current value, and Default goes on using
            // it or the built-in values.
            if (System.IO.File.Exists(path))
            {
                System.IO.FileStream fs = new System.IO.FileStream(
                    path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.IO.StreamReader sr = new System.IO.StreamReader(fs);

                _project = Files.SaveLoad.ViewParam_Read(sr);
                sr.Close();
            }
        }


        public int FullWidth
        {
            get { return W + blankW; }
        }
        public int FullHeight
        {
            get { return H + blankH; }
        }

        public int FullOutWidth
        {
            get { return W + outblankW; }
        }
        public int FullOutHeight
        {
            get { return H + outblankH; }
        }

        public Size ViewSize
        {
            get { return new Size(FullWidth, FullHeight); }
        }
        public Size OutSize
        {
            get { return new Size(FullOutWidth, FullOutHeight); }
        }

        /// <summary>
        /// Removes the view margin from a full size by dividing by the percentage. With WBlankPer
        /// 125, a width of 800 gives 800/1.25 = 640. Results are truncated toward zero.
        /// </summary>
        public Size ToCoreSize(int w, int h)
        {
            int cw = (int)((float)w / (WBlankPer / 100));
            int ch = (int)((float)h / (HBlankPer / 100));
            return new Size(cw, ch);
        }


        /// <summary>
        /// Scales the core size and both margins by per percent. For example, 50 turns 640x480 with
        /// 160x120 margins into 320x240 with 80x60. Each result is truncated and then clamped by
        /// the property setters, so W and H never drop below 1.
        /// </summary>
        public void ZoomChange(int per)
        {
            float nper = per / 100f;


            W = (int)((float)_w * nper);
            H = (int)((float)_h * nper);

            BlankW = (int)((float)blankW * (float)nper);
            BlankH = (int)((float)blankH * (float)nper);
            OutBlankW = (int)((float)outblankW * (float)nper);
            OutBlankH = (int)((float)outblankH * (float)nper);
        }




        /// <summary>
        /// Center coordinates are stored as integers in tenths, so 12.37 is kept as 123 and read
        /// back as 12.3.
        /// </summary>
        int cX;
        public float CenterX
        {
            get { return cX / 10f; }
            set { cX = (int)(value * 10); }
        }

        int cY;
        public float CenterY
        {
            get { return cY / 10f; }
            set { cY = (int)(value * 10); }
        }

        /// <summary>
        /// Setting the point also turns UseCenter on; reading truncates the tenths to whole pixels.
        /// </summary>
        public Point CenterPoint
        {
            get { return new Point((int)CenterX, (int)CenterY); }
            set
            {
                CenterX = value.X;
                CenterY = value.Y;
                UseCenter = true;
            }
        }

        public Point? CenterPointN
        {
            get
            {
                if (!UseCenter)
                {
                    return null;
                }
                else
                {
                    return new Point((int)CenterX, (int)CenterY);
                }
            }
        }


        private bool _useCenter;
        public bool UseCenter
        {
            get { return _useCenter; }
            set
            {
                // Resetting the center goes through CenterPoint, whose setter sets UseCenter to
                // true again; assigning _useCenter after that call is what leaves it false.
                if (!value)
                {
                    CenterPoint = Point.Empty;
                }
                _useCenter = value;
            }
        }


        Rectangle serect;

        public Rectangle Serect
        {
            get { return serect; }
            set { serect = value; }
        }

        public Rectangle? SerectN
        {
            get
            {
                // An all-zero rectangle counts as no selection and is reported as null.
                if (serect == Rectangle.Empty)
                {
                    return null;
                }
                else
                {
                    return serect;
                }
            }
        }

        internal void CutOut(Raws.RawBar target, Raws.RawBar parent)
        {
            Rectangle r = serect;
            // A selection with no positive width or height leaves nothing to cut, so the method
            // returns early.
            if (r.Width < 1)
            {
                return;
            }
            if (r.Height < 1)
            {
                return;
            }

            // Center of the selection using integer halves: X=10 and Width=5 give 12.
            int cx = r.X + r.Width / 2;
            int cy = r.Y + r.Height / 2;

            //フレーム分割オフセット
            int fCenterX = cx;
            int fCenterY = cy;
            int fW = r.Width;
            int fH = r.Height;

            //レンダリング
            ViewParams rvp = new ViewParams();
            rvp.W = fW;
            rvp.H = fH;
            rvp.FPS = FPS;

            IceDatas.Pos p2 = IceDatas.Pos.Default;
            p2.PointX = fCenterX;
            p2.PointY = fCenterY;

            rvp.OverTopPos = p2;
        }

        IceDatas.Pos _otPos = IceDatas.Pos.Default;

        //元画像のセンター
        public IceDatas.Pos OverTopPos
        {
            get
            {
                return _otPos;
            }
            set
            {
                _otPos = value;
            }
        }





    }
}
