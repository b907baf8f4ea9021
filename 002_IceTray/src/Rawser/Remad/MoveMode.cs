using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Test;
using IceTray.Rawser.Remad;
using IceTray.Freeze;
using IceTray.Act;

namespace IceTray.Rawser.Remad {
    internal static class MoveMode {
        /// <summary>
        /// Two handle rectangles. A press in index 1 starts a length drag, and on a double-click
        /// index 1 lengthens with true while index 0 uses false.
        /// </summary>
        public static Rectangle[] MoveRects = new Rectangle[2];

        public static JointRaw MoveItem {
            get { return mItem as JointRaw; }
            set { mItem = value; }
        }
        public static CubePrime LenItem {
            get { return mItem as CubePrime; }
            set { mItem = value; }
        }
        /// <summary>
        /// One backing item serves both properties; each getter returns null when the stored item
        /// is of the other type.
        /// </summary>
        private static RawBar mItem = null;
        /// <summary>
        /// Row of the moved item at grab time, compared with the drop row.
        /// </summary>
        public static int MemoRow = 0;
        /// <summary>
        /// Offset from the grabbed frame and row to the item's own route position, added back by
        /// GetMovingPoint.
        /// </summary>
        private static Point difPoint = Point.Empty;

        public static MapPoint GetMovingPoint(MapPoint res) {
            res.Frame += difPoint.X;//不必要なマップ座標から０座標へのオ
            res.Row += difPoint.Y;//フセットを足しておく。
            return res;
        }
        public static bool CheckMovingAction(Freezer fr, Point mouse) {
            // A press in either handle is reported as handled even when it starts no drag, as with
            // index 0 or no CubePrime under the point.
            if(MoveRects[1].Contains(mouse) || MoveRects[0].Contains(mouse)) {
                if(MoveRects[1].Contains(mouse)) {
                    fr.MemoPoint = FrClicker.GetFramePoint(fr, mouse);
                    CubePrime res = fr.Raw.GetOperateRaw(fr.MemoPoint) as CubePrime;
                    if(res != null) {
                        LenItem = res;
                        Freezer.ClickMode = CMode.LenChangeDrag;
                    }
                }
                return true;
            }

            // The first JointRaw in GetRaws(All) order whose MoveRect contains the mouse starts
            // the move.
            IEnumerable<JointRaw> rws = fr.Raw.GetRaws(RawsMode.All).
                Where(rw => (rw is JointRaw)).Select(rw => (JointRaw)rw);
            foreach(JointRaw rw in rws) {
                if(_IsMovingCatch(rw, mouse)) {
                    _MovingSet(fr, rw, mouse);
                    Freezer.ClickMode = CMode.Moving;
                    return true;
                }
            }
            return false;
        }
        public static bool _IsMovingCatch(JointRaw rw, Point mouse) {
            if(rw.MoveRect.IsEmpty) {
                return false;
            }
            if(rw.MoveRect.Contains(mouse)) {
                return true;
            }
            return false;
        }

        public static void _MovingSet(Freezer fr, JointRaw rw, Point mouse) {
            MoveItem = rw;
            int realRow = (fr.Raw as MainTray).GetRouteXY(rw, Para.X);
            int realCol = (fr.Raw as MainTray).GetRouteXY(rw, Para.Y);

            MapPoint res = FrClicker.GetFramePoint(fr, mouse);
            fr.MemoPoint = res;
            // The X route value is paired with Frame and the Y route value with Row: a route X of
            // 12 grabbed at frame 15 stores -3.
            difPoint.X = realRow - res.Frame;
            difPoint.Y = realCol - res.Row;

            MemoRow = realCol;
            IceForm.State.Text = "ItemDrag";
        }

        public static void Dragging(Freezer fr, CMode mode) {

            // Returns early when the content is off or the pointer has not moved; if no item of
            // the mode's type is held, the mode is reset.
            if(!fr.IsContentOn) {
                return;
            }
            if(fr.OnPoint == fr.MemoPoint) {
                return;
            }

            RawBar item = null;
            if(mode == CMode.LenChangeDrag) {
                item = LenItem;
            } else if(mode == CMode.Moving) {
                item = MoveItem;
            }
            if(item == null) {
                Freezer.ClickMode = CMode.None;
                return;
            }
            MapPoint from = fr.OnPoint;
            MapPoint to = fr.MemoPoint;
            // The step is measured in frames: a memo frame of 10 and a current frame of 13 give 3.
            int len = from.Frame - to.Frame;

            if(mode == CMode.LenChangeDrag) {
                ActRigger.LenChange(item, len);
            } else if(mode == CMode.Moving) {
                IceAction.PreFrame(item, len);
            }

            // Moving the memo forward means the next call applies only the new step.
            fr.MemoPoint = fr.OnPoint;
        }
        public static void DragEnd(Freezer fr) {
            if(MoveItem != null) {
                _MoveDrop(fr, MoveItem);
            }
            // Only a moved item is dropped; a length drag just releases its item.
            mItem = null;
        }
        private static void _MoveDrop(Freezer fr, JointRaw rw) {

            if(!fr.IsContentOn) {
                return;
            }

            MapPoint res = GetMovingPoint(fr.MemoPoint);
            int row = res.Row;

            // Dropping on the grab row keeps the item in its list and only runs the FreeLine
            // duplicate check.
            if(MemoRow == row) {

                if(rw.Parent is FreeLine) {
                    ((FreeLine)rw.Parent)._DubblingCheck();
                }
                return;
            }

            MainTray top = fr.Raw as MainTray;
            if(top == null) {
                return;
            }
            MoveDrop_Row(rw, row, top);
        }

        public static void MoveDoubleClick(Freezer fr, Point mouse) {
            Action<RawBar> change = null;
            // The handle under the mouse picks the direction, and the change applies only when the
            // item under the mouse is a CubePrime.
            if(MoveRects[1].Contains(mouse)) {
                change = rw => ActRigger.LenChange(rw, true);
            } else if(MoveRects[0].Contains(mouse)) {
                change = rw => ActRigger.LenChange(rw, false);
            }
            if(change != null) {
                RawBar item = fr.GetOperate(Para.MouseOn);
                if(item != null && item is CubePrime) {
                    change(item);
                }
            }
        }

        #region MoveMap
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        private static void MoveDrop_Row(JointRaw target, int row, MainTray top) {

            // Throws when the item's parent is not a JointPrime.
            JointPrime fromP = target.Parent as JointPrime;
            if(fromP == null) {
                throw new Exception();
            }

            int insert;
            JointPrime toTray = GetAcceptTray(top, row, out insert);

            IceAction.MoveRaw(toTray, insert, target, fromP);
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        private static JointPrime GetAcceptTray(TrayPrime tr, int row, out int insert) {

            List<RawBar> lists = tr.GetRaws(RawsMode.Joint);
            int tmp;
            // tmp receives the row inside the hit item, which is used when recursing into it or
            // inserting into it.
            int index = Rawser.Analyze.RawSrch.Row(lists, row, false, out tmp);
            if(index > -1) {
                TrayPrime openTray = lists[index] as TrayPrime;
                // The search goes down into open trays. A FreeLine takes the item at the inner
                // row. Any other hit inserts before that item in this tray.
                if(openTray != null && openTray.Open) {
                    return GetAcceptTray(openTray, tmp, out insert);
                } else if(lists[index] is FreeLine) {
                    insert = tmp;
                    return (JointPrime)lists[index];
                } else {
                    insert = index;
                }
            } else if(index == -1) {
                insert = 0;
            } else {
                insert = lists.Count;
            }
            return tr;
        }

        #endregion
    }
}
