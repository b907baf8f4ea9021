/*
 * A RawBar line made of OldCube children. OldRaw supplies defaults: empty data, menu and collect
 * hooks, ReadCount fixed at true, and a ViewParams per instance that starts at ViewParams.Default.
 * OldLine keeps an ordered list of cubes whose lengths add up to its Len and forwards each cube's
 * LenHeightChanged to its own LenHeightChange. It passes layout, drawing and middle clicks on to
 * the cubes. A line is built either with five blank cubes or from a text stream of marker lines
 * ending at "LineEnd------".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using IceTray.Datas;
using IceTray.Files;

namespace IceTray.Raws.OldLines
{
    abstract class OldRaw : RawBar
    {
        #region Opsprit
        public OldRaw oParent;
        public virtual bool IsParallel
        {
            get { return false; }
        }
        #endregion

        public override bool ReadCount
        {
            get
            {
                return true;
            }
        }
        public virtual void SetData(IceDatas.IceImage ly)
        {
        }
        public override void DataCollect(int i, int row, List<IceDatas.IceData> Bank, IceDatas.IceImage Data, CollectMode mode)
        {
        }

        #region Preset
        private ViewParams view = ViewParams.Default;
        public override ViewParams ViewSet
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
            }
        }
        #endregion

        #region Menus

        public override void GetMenus(ContextMenuStrip cms, MapPoint map)
        {
        }
        public virtual void HeadMenusAdd(ContextMenuStrip cms, int row)
        {
        }
        public virtual void OldMainMenusAdd(ContextMenuStrip cms, Point p)
        {
        }
        #endregion
    }


    class OldLine : OldRaw
    {
        #region OldRaw

        public override string HeadName
        {
            get
            {
                // The (P) suffix appears only when IsParallel is overridden, since OldRaw returns
                // false.
                if (IsParallel)
                    return "OldLine(P)";
                return "OldLine";
            }
        }

        public override int Len
        {
            get
            {
                // The length is recomputed from the cubes on every read, and any value assigned to
                // it is discarded.
                int len = 0;
                foreach (OldCube cb in Cubes)
                {
                    len += cb.Len;
                }
                return len;
            }
            set
            {
            }
        }
        #endregion
        //Culumn
        private List<OldCube> cubes = new List<OldCube>();
        /// <summary>
        /// A new line starts with five blank cubes. The loading constructor does not chain here, so
        /// it starts with an empty list.
        /// </summary>
        public OldLine()
        {
            for (int i = 0; i < 5; i++)
            {
                OldCube ocb = new OldCube(this);
                CubeAdd(ocb);
            }
        }
        public void CubeAdd(OldCube cb)
        {
            // Inserting at Count appends the cube. Each later length or height change of the cube
            // is raised as a change of this line, and the line raises one change at once for the
            // added cube.
            Cubes.Insert(Cubes.Count, cb);
            cb.LenHeightChanged += delegate
            {
                LenHeightChange(this);
            };
            LenHeightChange(this);
        }


        #region Load&Save
        public OldLine(StreamReader sr, string path)
        {
            //Head->Line
            IceForm.State.Text = "ラインロード";
            IceForm.State.Refresh();
            // The reader is shared with OldCube and with the position and output readers, so lines
            // they consume never reach this loop. Unknown lines are skipped, and the loop also
            // ends at the end of the stream. After "Name" the next line becomes the name, and the
            // remaining checks run against that value line.
            for (string line = sr.ReadLine(); line != null; line = sr.ReadLine())
            {
                if (line == "Name")
                {
                    line = sr.ReadLine();
                    this.Name = line;
                }
                if (line == "Cube------")
                {
                    IceForm.State.Text += "■";
                    IceForm.State.Refresh();
                    OldCube cb = new OldCube(sr, path, this);
                    CubeAdd(cb);
                }
                if (line == "Position---")
                {
                    Pos = SaveLoad.Position_Read(sr);
                }
                if (line == "OutPut---")
                {
                    OutData = new OutPutData(sr, path);
                }
                if (line == "LineEnd------")
                {
                    break;
                }
            }
        }

        #endregion

        public List<OldCube> Cubes
        {
            get
            {
                return cubes;
            }
        }

        #region OnView

        public override void ContenterSet(PointF draw, Size hole, Size sp, PointF zoom, int frame)
        {
            base.ContenterSet(draw, hole, sp, zoom, frame);
            // Cubes are laid out back to back: starting at frame 10 with lengths 3 and 4, they get
            // frames 10 and 13.
            int frame2 = frame;
            foreach (OldCube cube in Cubes)
            {
                cube.ContenterSet(draw, hole, sp, zoom, frame2);
                frame2 += cube.Len;
            }
        }
        public override void ContentDraw(Graphics g, Rectangle map, Size sp)
        {
            ContentDraw(g, map, sp, true, false);
        }
        public void ContentDraw(Graphics g, Rectangle map, Size sp, bool border, bool top)
        {
            // Lines outside the visible map are skipped entirely. The red outline is the content
            // rectangle grown by sp on each side.
            if (map.IntersectsWith(ContRect))
            {
                Rectangle dr = ContRect;
                dr.Inflate(sp);
                g.DrawRectangle(new Pen(Color.FromArgb(160, Color.Red)), dr);
                foreach (OldCube cube in Cubes)
                {
                    // top selects the overlay pass, which calls each cube's TopOnDraw instead of
                    // its normal content drawing.
                    if (top)
                    {
                        cube.TopOnDraw(g, map);
                    }
                    else
                    {
                        cube.ContentDraw(g, map, sp);
                    }
                }
            }
        }

        #endregion

        #region Act
        public override List<RawBar> GetAllRaws()
        {
            // Returns a new list holding only the cubes, not the line itself.
            List<RawBar> rb = new List<RawBar>();
            {
                foreach (OldCube cb in Cubes)
                {
                    rb.Add(cb);
                }
            }
            return rb;
        }

        public override void MiddleClick(Point mouse)
        {
            // A zero-size rectangle at the mouse turns IntersectsWith into a point test that
            // counts only points strictly between the head's edges. A hit toggles Active and is
            // not passed on; any other click goes to every cube.
            Rectangle re = new Rectangle(mouse, Size.Empty);
            if (HeadRect.IntersectsWith(re))
            {
                Active = !Active;
                return;
            }
            foreach (OldCube cb in Cubes)
            {
                cb.MiddleClick(mouse);
            }
        }
        #endregion
    }
}
