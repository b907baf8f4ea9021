/*
 * A background line that holds a single ChildCube and can carry its own fixed length instead of
 * taking its parent's. The MyLenUse flag switches Len, PreFrame, IsParentLenUse and the header
 * text between the line's own values and the inherited ones. It is toggled from the head menu,
 * saved as a "MyLen" record and restored on load. The stored length is kept when the flag is
 * switched off, so switching it back on reuses it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GeneralO;
using ImageConvert.PalletRuns;
using IceDatas;
using IceTray.Datas;
using IceTray.Freeze;
using IceTray.Images;
using IceTray.OnView;
using IceTray.Rawser;


namespace IceTray.Raws.Joint
{
    class WrapBGLine : JointRaw_Line
    {
        /// <summary>
        /// The default constructor starts with one ChildCube.
        /// </summary>
        public WrapBGLine()
        {
            AddJoinn(new ChildCube());
        }

        public WrapBGLine(RawBar raw)
        {
            // A null raw leaves the line with no children at all.
            if (raw == null) return;
            AddJoinn(raw);
            // If raw was not added, a fresh ChildCube takes its place so the line still has a
            // child.
            if (JoinRaws.Count < 1) AddJoinn(new ChildCube());
        }

        public override string HeadName
        {
            get
            {
                string text = "BG";
                // A fixed length of 12, for example, shows as "BG(12)".
                if (MyLenUse) text += string.Format("({0})", Len);
                return text;
            }
        }

        #region 固有の長さ

        private bool myLenUse = false;
        private int len;

        public override bool IsParentLenUse
        {
            get
            {
                if (this.MyLenUse) return false;            //自分に長さがある時はfalse
                return true;
            }
        }
        
        public override bool OneCubePakkage
        {
            get
            {
                return true;
            }
        }

        public override bool IsNotNumberringOutput
        {
            get
            {
                return true;
            }
        }

        protected override bool RawCheck(RawBar rw)
        {
            // Once one child is held, every further raw is refused, and the first child accepted
            // must be a ChildCube.
            if (JoinRaws.Count == 1) return false;
            if (rw is ChildCube) return true;
            else return false;
        }

        private bool MyLenUse
        {
            get
            {
                return myLenUse;
            }
            set
            {
                if (value)
                {
                    // On enabling, a stored length below 1 is seeded from Len, which still returns
                    // the inherited value because myLenUse is not yet true; if that is also below
                    // 1, it throws.
                    if (len < 1)
                    {
                        len = Len;
                        if (len < 1) throw new Exception();
                    }
                    myLenUse = true;
                }
                else
                {
                    myLenUse = false;   //長さは残す
                }
            }
        }

        public override int Len
        {
            get
            {
                if (this.MyLenUse) return this.len;
                else return base.Len;
            }
            set
            {
                // The own length is clamped to at least 1, so 0 or -5 become 1, and the height is
                // then recalculated.
                if (MyLenUse)
                {
                    len = value;
                    if (len < 1) len = 1;
                    LenHeightChange(this);
                }
                else base.Len = value;
            }
        }

        public override int PreFrame
        {
            get
            {
                // With no own length, PreFrame reads as 0; the setter always writes to base.
                if (!MyLenUse) return 0;
                else return base.PreFrame;
            }
            set
            {
                base.PreFrame = value;
            }
        }

        public override void HeadMenusAdd(ContextMenuStrip cms, int row, MenuOption mode)
        {
            ToolStripMenuItem menu;

            //長さ固定
            menu = new ToolStripMenuItem("長さを固定");
            if (MyLenUse) menu.Checked = true;
            menu.Click += (a, b) =>
            {
                MyLenUse = !MyLenUse;
                LenHeightChange(this);
            };
            cms.Items.Add(menu);
            cms.Items.Add(new ToolStripSeparator());
            
            base.HeadMenusAdd(cms, row, mode);
        }

        public override void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode)
        {
            // The length-change item is offered only while the line has its own length.
            if (this.MyLenUse) MenuRM.LenChange(cms, this);
        }
        #endregion

        #region Save
        protected override void Raw_Save_Each(StreamWriter sw, string path)
        {
            // Writes two lines, "MyLen" and then the number; nothing is written when the length is
            // inherited.
            if (MyLenUse)
            {
                sw.WriteLine("MyLen");
                sw.WriteLine(Len.ToString());
            }
        }
        #endregion

        #region Load
        protected override void Raw_Load_Each(string st, StreamReader sr)
        {
            if (st == "MyLen")
            {
                // Sets the field directly, bypassing the MyLenUse setter, so the Len setter below
                // stores into len with the clamp to 1. A parse failure is ignored and len keeps
                // its previous value.
                myLenUse = true;
                try
                {
                    Len = int.Parse(sr.ReadLine());
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
