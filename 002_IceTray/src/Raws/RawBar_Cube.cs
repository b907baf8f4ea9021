/*
 * Provides the cube leaves of the raw tree. CubePrime supplies the convert menu and drawing. Its
 * DataCollect passes the parent bank image through a Recipe, together with the parent's palette
 * info, before the base collection. ChildCube keeps its own source, output and palette info and
 * takes its parent's length, while MainCube keeps its own frame count, default 2 and never below
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IceDatas;
using ImageConvert.PalletRuns;
using IceTray.Images;
using IceTray.Datas;

namespace IceTray.Raws
{
    #region キューブの固定
    /// <summary>
    /// キューブの固定の~（固定長ではない）
    /// </summary>
    abstract class CubePrime : RawBar
    {
        /// <summary>
        /// One Recipe per cube, reused on every DataCollect.
        /// </summary>
        private readonly Recipe Recipe = new Recipe();

        public override void ContMenusAdd(ContextMenuStrip cms, System.Drawing.Point p, MenuOption mode)
        {
            // Clicks whose X is outside 0 to Len-1 get no menu; with Len 3, only X values 0, 1 and
            // 2 get one.
            if (p.X < 0 || this.Len <= p.X) return;
            this.MenuAdd_State(cms);
        }

        public void MenuAdd_State(ContextMenuStrip cms)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem("変換");
            MenuRM.StatesChange(menu.DropDownItems, this);
            cms.Items.Add(menu);
        }

        public override void ContenterSet(System.Drawing.PointF draw, System.Drawing.Size hole, System.Drawing.Size sp, System.Drawing.PointF zoom, int frame)
        {
            base.ContenterSet(draw, hole, sp, zoom, frame);
        }

        public override void ContentDraw(System.Drawing.Graphics g, System.Drawing.Rectangle map, System.Drawing.Size sp)
        {
            // The three-argument overload draws fully opaque, with alpha 255.
            ContentDraw(g, map, sp, 255);
        }

        public void ContentDraw(System.Drawing.Graphics g, System.Drawing.Rectangle map, System.Drawing.Size sp, byte alpha)
        {
            // Drawn only when the content rect overlaps the visible map rect; selected cubes get a
            // fill drawn over them.
            if (map.IntersectsWith(this.ContRect))
            {
                CCDraw.CubeDraw(g, this.ContRect, this, System.Drawing.Color.Black, alpha);
                if (this.Selected) CCDraw.SelectedFill(g, this.ContRect);
            }
        }

        public override void DataCollect(int i, int row, List<IceDatas.IceData> Bank, IceImage dummy, CollectMode mode)
        {
            IceImage orige = base.GetParentBank(null);

            PalletInfo palinfo = this.GetParent_PalletInfo();

            // Computed as true when IceParam.NotPallarelCompo is set or when collecting for
            // output, and passed on to DataThrough.
            bool not_nessesary = IceParam.NotPallarelCompo || mode.IsOutPut;
            IceImage image = Recipe.DataThrough(orige, palinfo, not_nessesary);

            base.DataCollect(i, row, Bank, image, mode);
        }

        protected CubePrime()
        {
        }
    }
    #endregion

    class ChildCube : CubePrime
    {
        public override string HeadName
        {
            get
            {
                return "BGCube";
            }
        }

        public override bool IsParentLenUse
        {
            get
            {
                return true;
            }
        }

        public ChildCube()
            : base()
        {
        }

        public override void ContentDraw(System.Drawing.Graphics g, System.Drawing.Rectangle map, System.Drawing.Size sp)
        {
            base.ContentDraw(g, map, sp);
            // The number is drawn only when it is not zero.
            if (map.IntersectsWith(this.ContRect))
                if (this.Number != 0) CCDraw.NumberDraw(g, this.ContRect, this.Number, System.Drawing.Color.Black);
        }

        protected SourceData source;
        public override SourceData ThisSource
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }

        protected OutPutData outData;
        public override OutPutData OutData
        {
            get
            {
                return this.outData;
            }
            set
            {
                this.outData = value;
            }
        }

        protected ImageConvert.PalletRuns.PalletInfo palletInfo = new PalletInfo();
        public override ImageConvert.PalletRuns.PalletInfo ThisPalletInfo
        {
            get
            {
                return this.palletInfo;
            }
            set
            {
                // PalletActive becomes false only when both the old and new info are empty, so
                // setting empty info over non-empty info leaves it true.
                if (this.palletInfo.IsEmpty && value.IsEmpty)
                {
                    this.PalletActive = false;
                }
                else
                {
                    this.PalletActive = true;
                }
                this.palletInfo = value;
            }
        }
    }

    class MainCube : CubePrime
    {
        public override int Len
        {
            get
            {
                return this.frame;
            }
            set
            {
                // Clamped to at least 1, so setting 0 stores 1.
                this.frame = Math.Max(1, value);
            }
        }
        /// <summary>
        /// A set-only path that applies the same clamp to the same frame field.
        /// </summary>
        public override int SecretLen
        {
            set
            {
                this.frame = Math.Max(1, value);
            }
        }
        /// <summary>
        /// New cubes start with 2 frames.
        /// </summary>
        protected int frame = 2;

        #region 通常
        public MainCube()
            : base()
        {
        }

        /// <summary>
        /// Ignores p and mode and always offers length change and convert, without CubePrime's
        /// range check.
        /// </summary>
        public override void ContMenusAdd(ContextMenuStrip cms, System.Drawing.Point p, MenuOption mode)
        {
            MenuRM.LenChange(cms, this);
            cms.Items.Add(new ToolStripSeparator());
            MenuAdd_State(cms);
            cms.Items.Add(new ToolStripSeparator());
        }
        #endregion
    }
}
