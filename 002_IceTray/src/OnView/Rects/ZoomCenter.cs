/*
 * Zooms the view around the center point stored under RawsData.ViewCenter for the operated item.
 * ZoomoveReady must run first. It converts that center into unzoomed coordinates from the current
 * position plus the RawsData.AddPos offset, caches the result and sets ZoomoveActive.
 * ZoomoveChange then rewrites a position from the center, the offset, the cached point and the new
 * zoom. It returns false and leaves the position untouched when any of these is missing.
 */
using System.Windows.Forms;
using System.Drawing;

using GeneralO;
using IceTray.Freeze;
using IceTray.Raws;
using IceTray.Rawser;

namespace IceTray.OnView.Rects {
    internal static class ZoomCenter {

        private static Point mCenter;

        internal static void CenterStateShow() {
            Freezer fr = IceForm.Free;
            object res = fr.GetOperateData(RawsData.ViewCenter);
            if(res is Point) {
                Point pt = (Point)res;
                // A stored center is shown with its Y reversed; when there is none, a fixed
                // not-set text is shown.
                IceForm.State.Text = pt.YReverse().ToString();
            } else {
                IceForm.State.Text = "Center 未設定";
            }
        }

        internal static bool ZoomoveActive = false;
        internal static void ZoomoveReady() {
            Freezer fr = IceForm.Free;
            object res = fr.GetOperateData(RawsData.ViewCenter);
            if(!(res is Point)) {
                return;
            }
            if(fr.GetOperate(Para.Operate) == null) {
                return;
            }

            Point ce = (Point)res;
            IceDatas.Pos xyPos = (IceDatas.Pos)fr.GetOperateData(RawsData.AddPos);
            IceDatas.Pos mapPos = fr.CurrentPos;
            IceDatas.Pos sumPos = mapPos.Plus(xyPos);

            // The summed offset is subtracted and the result divided by the summed zoom, then
            // truncated to int: center X 100, offset X 20 and zoom 2 give 40.
            float x = (ce.X - sumPos.PointX) / sumPos.PrimeZoom;
            float y = (ce.Y - sumPos.PointY) / sumPos.PrimeZoom;
            mCenter = new Point((int)x, (int)y);
            ZoomoveActive = true;
        }

        internal static bool ZoomoveChange(ref IceDatas.Pos pos, float difZ) {

            Freezer fr = IceForm.Free;
            if(!ViewState.IsRawMode) {
                return false;
            }
            if(!ZoomoveActive) {
                return false;
            }
            if(fr.GetOperate(Para.Operate) == null) {
                return false;
            }
            object res = fr.GetOperateData(RawsData.ViewCenter);
            if(!(res is Point)) {
                return false;
            }

            Point ce = (Point)res;
            IceDatas.Pos xyPos = (IceDatas.Pos)fr.GetOperateData(RawsData.AddPos);

            float moveX = xyPos.PointX;
            float moveY = xyPos.PointY;
            float moveZ = xyPos.PrimeZoom;

            float primeZ = pos.PrimeZoom;
            // The new zoom is the current zoom minus difZ.
            float changeZ = primeZ - difZ;

            float plusX = (ce.X - moveX) / moveZ;
            float plusY = (ce.Y - moveY) / moveZ;

            float decX = mCenter.X * changeZ;
            float decY = mCenter.Y * changeZ;

            // Worked example: center X 100, offset X 0, offset zoom 1, cached X 40, zoom 2 and
            // difZ 0.5 give zoom 1.5 and X = 100 - 40 * 1.5 = 40.
            float setX = plusX - decX;
            float setY = plusY - decY;

            pos.PointX = setX;
            pos.PointY = setY;
            pos.PrimeZoom = changeZ;
            return true;
        }
    }
}
