/*
 * Fixed pixel sizes for the Freeze view's layout. The gaps between frames shrink to zero in
 * timeline mode, and ContentPoint gives the top-left corner of the content area.
 */
using IceTray.Raws;
using System.Drawing;
using System.Windows.Forms;

namespace IceTray.Freeze
{
    /// <summary>
    /// Freeze側安定寸法
    /// </summary>
    static class FreezeSize
    {
        public readonly static int DrawX = 25;
        public readonly static int DrawY = 23;
        public readonly static int HeadW = 80;
        public readonly static int MapCompoH = 17;
        public readonly static int FrameW = 50;
        public readonly static int MarkH = 17;
        public readonly static int CubeH = 30;
        public readonly static int CompoH = 20;
        public readonly static int NormalSpaceW = 10;
        public readonly static int NormalSpaceH = 8;
        public static int SpaceW //プレイリスト操作時に再生切り替わる場合のスペース（はみだし幅の計算にのみ用いる）
        {
            get { return IceParam.IsTimeLine ? 0 : NormalSpaceW; }
        }
        public static int SpaceH
        {
            get { return IceParam.IsTimeLine ? 0 : NormalSpaceH; }
        }
        public static Size Space { get { return new Size(SpaceW, SpaceH); } }
        public static Point ContentPoint
        {
            get
            {
                // Uses the normal gaps rather than Space, so the origin does not move when
                // timeline mode toggles: x = 25 + 80 + 5 = 110 and y = 23 + 17 + 4 = 44.
                int zeroX = DrawX + HeadW + NormalSpaceW / 2;
                int zeroY = DrawY + MapCompoH + NormalSpaceH / 2;
                return new Point(zeroX, zeroY);
            }
        }
    }
}
