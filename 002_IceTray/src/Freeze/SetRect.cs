/*
 * Computes each RawBar's header rectangle and content layout before DrawRect paints them. Header
 * follows the same joint recursion as DrawRect.Head, so the two stay aligned. Heights scale by
 * zoomY, and each joint child advances y by its height plus the row gap.
 */
using System.Collections.Generic;
using System.Drawing;
using GeneralO;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;


namespace IceTray.Freeze
{
    /// <summary>
    /// FData→RawBarへとセットするレクト（これより前で計算、これより後で描画）
    /// </summary>
    static class SetRect
    {
        /// <summary>
        /// タイル描画のメイン
        /// </summary>
        public static void Header(RawBar rw, float y, float zoomY,bool isTop = true)
        {
            int x = FreezeSize.DrawX;
            int w = FreezeSize.HeadW;
            if (rw is JointRaw && !((JointRaw)rw).SideJoin)
            {
                _TrayHeader((JointRaw)rw, x, y, w, zoomY,isTop);
            }
            else
            {
                List<int> anList = RawRowAnalyze.RowLengths(rw, false);
                // The height is the first row length from RawRowAnalyze, or ThisHeight when that
                // list is empty.
                int h = anList.Count > 0 ? anList[0] : rw.ThisHeight;
                _HeaderSet(rw, x, y, w, h, zoomY);
            }
        }

        static void _TrayHeader(JointRaw jr, int x, float y, int headW, float zoomY, bool isTop)
        {
            foreach (var j in jr.ViewRaws)
            {
                if (isTop)
                {
                    Header(j, y,zoomY,false);
                }
                else
                {
                    // At a nested level, the Compo child's slot holds the joint's own header at
                    // full width. Other children are indented 5 px and narrowed by the same
                    // amount.
                    if (j == jr.Compo)
                    {
                        _HeaderSet(jr, x, y, headW, j.ThisHeight, zoomY);
                    }
                    else
                    {
                        int m = 5;//5pxインデント
                        _HeaderSet(j, x + m, y, headW - m, j.ThisHeight, zoomY);
                    }
                }
                // y advances for every child, so the header rows follow ViewRaws order.
                y += (j.ThisHeight + FreezeSize.SpaceH) * zoomY;
                continue;
            }
            return;
        }
        private static void _HeaderSet(RawBar rw, int x, float y, int w, int h, float zoomY)
        {
            rw.HeadRect = new Rectangle(x, (int)y, w, (int)(h * zoomY));
        }

        /// <summary>
        /// ピクチャのレイヤー
        /// </summary>
        public static void Contenter(RawBar rw, PointF draw, PointF zoom)
        {
            int w = FreezeSize.FrameW;
            Size sp = FreezeSize.Space;
            rw.ContenterSet(draw, w, sp, zoom, 0);
        }

        public static Rectangle GetContRectData(float x, float y, int w, int h, int sp, PointF zoom, int frame, int len)
        {
            // Shifts x by frame cells and spans len cells without a trailing gap. Example: w 20,
            // sp 4, zoom.X 1, frame 2, len 3 gives x+48, width 68.
            x += (w + sp) * zoom.X * frame;
            float wr = ((w + sp) * len - sp) * zoom.X;
            return new Rectangle((int)x, (int)y, (int)wr, (int)(h * zoom.Y));
        }
    }
}
