/*
 * An old-format cube kept in a line. Its flags are bits of the CubeState byte, and its view state
 * is the low two bits of the inherited StateFlag. The length and block setters clamp to at least 1
 * and call LenHeightChange to resize the cube. Drawing happens only when the cube's rectangle
 * meets the visible map, with overlays added in a fixed order. The stream constructor reads
 * key/value line pairs until its end marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;

using IceDatas;

namespace IceTray.Raws.OldLines
{
    /// <summary>昔UT箱! まだフラグクリアしてない</summary>
    internal class OldCube : OldRaw
    {
        //シークレット：実装済み
        //密度： 正直分からないけど一つずつオブジェクトに持たせるまで辛いと思う
        //タイム：実装済み FrameTimeで参照
        //色

        //bool check component
        /// <summary>キューブの状態2</summary>
        protected byte CubeState = 0;

        //BitFlags
        public bool IsRefCube
        {
            // IsRefCube is bit 32 of CubeState, G bit 8 and Mark bit 4; clearing ANDs with the
            // inverted bit and casts back to byte.
            get { return ((int)CubeState & 32) > 0; }
            set
            {
                if (value == true) { CubeState |= 32; }
                else { CubeState = (byte)(CubeState & (~32)); }
            }
        }
        public bool G
        {
            get { return ((int)CubeState & 8) > 0; }
            set
            {
                if (value == true) { CubeState |= 8; }
                else { CubeState = (byte)(CubeState & (~8)); }
            }
        }
        public bool Mark
        {
            get { return ((int)CubeState & 4) > 0; }
            set
            {
                if (value == true) { CubeState |= 4; }
                else { CubeState = (byte)(CubeState & (~4)); }
            }
        }

        //mask description
        /// <summary>キューブのマズレ状態 (CubeState丸々)</summary>
        public int ViewState
        {
            // Returns the low two bits of StateFlag plus one, so the range is 1 to 4.
            get { int data = StateFlag & 3; return data + 1; }
            set
            {
                //１にビットすると０になるアホ
                int v = Math.Max(value - 1, 0);
                // Stores value-1 in the low two bits and keeps the other bits; e.g. 3 stores 2 and
                // reads back 3, 0 and 1 both store 0 and read back 1, and 6 wraps to 1 and reads
                // back 2.
                StateFlag = (byte)(StateFlag & (~3) | (v & 3));
            }
        }

        public bool IsCrossCube
        {
            // This is bit 2 of StateFlag, the upper bit of ViewState's two bits, so setting it
            // makes ViewState 3 or 4 and clearing it makes ViewState 1 or 2.
            get { return ((int)StateFlag & 2) > 1; }
            set
            {
                if (value == true) { StateFlag |= 2; }
                else { StateFlag = (byte)(StateFlag & (~2)); }
            }
        }

        /// <summary>キューブのプレフレーム（ * 全般）</summary>
        public int Frame { get { return Len; } set { Len = value; } }

        /// <summary>キューブのブロック間隔</summary>
        public int Block
        {
            get { return block; }
            set
            {
                // Values below 1 become 1; the cube is then resized through LenHeightChange.
                if (value < 1) { block = 1; }
                else { block = value; }
                LenHeightChange(this);
            }
        }
        private int block = 1;

        /// <summary>これもフレーム長</summary>
        public override int Len
        {
            get { return len; }
            set
            {
                // Len is clamped to at least 1 and resizes the cube on every set, including when
                // Frame is set.
                if (value < 1) { value = 1; }
                len = value;
                LenHeightChange(this);
            }
        }
        private int len = 2;

        public override Datas.SourceData ThisSource { get { return source; } set { source = value; } }
        protected Datas.SourceData source;

        public OldCube(OldLine ln) { oParent = ln; }
        public OldCube(bool empty, OldLine ln) { oParent = ln; }


        public void StateMenusAdd(System.Windows.Forms.ContextMenuStrip cms)
        {
            System.Windows.Forms.ToolStripMenuItem tsi1 = new System.Windows.Forms.ToolStripMenuItem("Ｇラベル");
            // Each item toggles its flag and invalidates IceForm.Free so the change is redrawn;
            // the Active item's text is chosen from the state at the time the menu is built.
            tsi1.Click += (a, b) => { G = !G; IceForm.Free.Invalidate(); };
            System.Windows.Forms.ToolStripMenuItem tsi2 = new System.Windows.Forms.ToolStripMenuItem("アクティブ");
            if (Active) { tsi2.Text = "非アクティブ"; }
            tsi2.Click += (a, b) => { Active = !Active; IceForm.Free.Invalidate(); };
            System.Windows.Forms.ToolStripMenuItem tsi3 = new System.Windows.Forms.ToolStripMenuItem("マーカー");
            tsi3.Click += (a, b) => { Mark = !Mark; IceForm.Free.Invalidate(); };

            System.Windows.Forms.ToolStripMenuItem tsiT = new System.Windows.Forms.ToolStripMenuItem("状態");
            tsiT.DropDownItems.AddRange(new System.Windows.Forms.ToolStripMenuItem[] { tsi1, tsi2, tsi3 });
            cms.Items.Add(tsiT);
        }

        public override void ContentDraw(Graphics g, Rectangle map, Size sp)
        {
            // Skips all drawing when the cube's rectangle is outside the visible map.
            if (map.IntersectsWith(ContRect))
            {
                OldCCDraw.CloneCube(g, ContRect, ViewState, "other");
                Content_SubDraw(g);
            }
        }
        public void TopOnDraw(Graphics g, Rectangle map)
        {
            if (map.IntersectsWith(ContRect))
            {
                OldCCDraw.TopCube(g, ContRect, ViewState, ReadCount);
                Content_SubDraw(g);
            }
        }

        /// <summary>ソース/アクティブ/選択/状態(CloneOnly)  ViewState</summary>
        protected void Content_SubDraw(Graphics g)
        {
            //色い
            if (Active) { CCDraw.ActiveFill(g, this.ContRect); }
            // The order is active fill, then selection overlay, then source, then labels, so each
            // layer paints over the previous one.
            if (Selected)
            {
                Brush b = new SolidBrush(CCDraw.SelectedColor);
                g.FillRectangle(b, ContRect);
            }
            if (ThisSource != null) { ThisSource.CubeDraw(g, ContRect); }
            // The G label and the mark dot are drawn only when the rectangle is wider than 20 and
            // taller than 10 pixels.
            if (ContRect.Width > 20 && ContRect.Height > 10)
            {
                //ラベリング
                if (G) { g.DrawString("G", DrawToolI.Font, new SolidBrush(Color.Black), ContRect.Location); }
                if (Mark) { g.FillEllipse(new SolidBrush(Color.Green), ContRect.X, ContRect.Y, 10, 10); }
            }
        }

        //file over
        public OldCube(StreamReader sr, string path, OldLine ln)
        {
            oParent = ln;
            // Reads until the "CubeEnd------" line, leaving the reader just past it for the next
            // reader; without that line it reads to the end, and a value line that is not an
            // integer makes int.Parse throw.
            for (string data = sr.ReadLine(); data != null; data = sr.ReadLine())
            {
                if (data == "Block") { data = sr.ReadLine(); Block = int.Parse(data); }
                // Len is written to the field, so it skips the clamp and LenHeightChange, while
                // Block goes through its property.
                if (data == "Len") { data = sr.ReadLine(); len = int.Parse(data); }
                if (data == "CubeEnd------") { return; }
            }
        }
    }
}
