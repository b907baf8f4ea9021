/*
 * Moves a freezer's view point through frames, cube starts and rows, and plays it back on a form
 * timer. The form supplies the timer through TimerSet and connects its Tick to timerShow_Tick, so
 * TimerSwitch needs a timer to be set first. Each move normalizes the point, wraps the frame into
 * the play length and then refreshes the freeze view. Playback remembers the point where it
 * started, so ViewPointReset can jump back to it while playback runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using IceTray.OnView;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser.Analyze;

namespace IceTray.Freeze
{
    /// <summary>
    /// ビューポイントの送りと再生
    /// 再生範囲はトレイの長さと余韻フレーム、端まで行くと頭へ戻る
    /// </summary>
    internal static class Preview
    {
        /// <summary>
        /// This is the form's timer, and it stays null until TimerSet is called.
        /// </summary>
        static Timer timer;
        /// <summary>
        /// The stopwatch measures real time between ticks, which frame skipping uses.
        /// </summary>
        static Stopwatch watch = new Stopwatch();
        //まだ送っていない経過時間(ms)
        static double rest;

        //再生を始めた位置
        static Freezer startFreezer;
        static MapPoint startPoint;

        /// <summary>
        /// 再生中か
        /// </summary>
        internal static bool IsPreview
        {
            get { return timer != null && timer.Enabled; }
        }

        /// <summary>
        /// 再生用タイマーの登録、Tickはフォーム側でつなぐ
        /// </summary>
        internal static void TimerSet(Timer timer)
        {
            // The previous timer is stopped so it cannot keep firing after it is replaced.
            if (Preview.timer != null) { Preview.timer.Stop(); }
            Preview.timer = timer;
        }

        /// <summary>
        /// 再生の切り替え
        /// </summary>
        internal static void TimerSwitch()
        {
            TimerSwitch(!IsPreview);
        }
        internal static void TimerSwitch(bool on)
        {
            if (on)
            {
                // Leftover time is cleared so a restart does not jump ahead by time left over from
                // the last run.
                rest = 0;
                watch.Restart();
                // The interval is recomputed from the current fps and speed at each start.
                timer.Interval = Interval;
                timer.Start();
            }
            else
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// 再生位置の設定、flagがfalseなら再生中は始めた位置へ戻す
        /// </summary>
        internal static void ViewPointReset(Freezer fr, MapPoint point, bool flag)
        {
            // While playing, a reset of the same freezer without flag goes back to the start point
            // instead of the given point. A different freezer, or a reset with playback off, uses
            // the given point.
            if (!flag && IsPreview && fr == startFreezer) { point = startPoint; }

            startFreezer = fr;
            // The start point is normalized first, so it always has a valid map and a wrapped
            // frame.
            startPoint = Playable(fr, point);
            fr.ViewPoint = startPoint;
            IceForm.ReFree(ViewReflect.Freeze);
        }

        /// <summary>
        /// 再生のコマ送り、フレームスキップ中は経過時間の分だけ送る
        /// </summary>
        internal static void timerShow_Tick(object sender, EventArgs e)
        {
            // Without frame skip, every tick moves exactly one frame, however late it fires.
            int step = 1;
            if (IceParam.FrameSkip)
            {
                rest += watch.Elapsed.TotalMilliseconds;
                watch.Restart();

                double ft = FrameTime;
                // For example, at 30 fps and 100% speed FrameTime is 33.33 ms. A rest of 80 ms
                // then gives step 2 and leaves about 13.33 ms for the next tick.
                step = (int)(rest / ft);
                rest -= step * ft;
                // A tick that comes too early sends no frame, and its time stays in rest.
                if (step < 1) { return; }
            }
            //速度の変更を反映
            timer.Interval = Interval;

            // The freezer advanced here is IceForm.Free, and it moves by step frames.
            NextFrame(IceForm.Free, step);
        }

        /// <summary>
        /// フレーム送り
        /// </summary>
        internal static void NextFrame(Freezer fr, int step)
        {
            MapPoint p = Playable(fr, fr.ViewPoint);
            // Wrap makes playback loop. With a play length of 100, frame 99 plus step 3 gives
            // frame 2.
            p.Frame = Wrap(p.Frame + step, PlayLen(fr.Raw));

            fr.ViewPoint = p;
            IceForm.ReFree(ViewReflect.Freeze);
        }

        /// <summary>
        /// キューブの頭へ送る、コンポでは全行のキューブが対象
        /// </summary>
        internal static void NextCube(Freezer fr, bool forward)
        {
            MapPoint p = Playable(fr, fr.ViewPoint);
            // This holds the cube start frames within the play length. It is empty for items that
            // are not joints, and then the point is only normalized.
            List<int> starts = CubeStarts(fr.Raw, p);

            if (starts.Count > 0)
            {
                int f = p.Frame;
                // The sentinels mean no candidate has been found yet. Forward looks for the
                // smallest start after f, and backward for the largest start before f.
                int to = forward ? int.MaxValue : int.MinValue;
                foreach (int s in starts)
                {
                    if (forward && f < s && s < to) { to = s; }
                    if (!forward && s < f && to < s) { to = s; }
                }
                //端を越えたら反対の端へ
                if (to == int.MaxValue) { to = starts[0]; }
                // For example, with starts 0, 40 and 80, moving forward from frame 90 wraps to 0,
                // and moving backward from frame 0 wraps to 80.
                if (to == int.MinValue) { to = starts[starts.Count - 1]; }
                p.Frame = to;
            }

            fr.ViewPoint = p;
            IceForm.ReFree(ViewReflect.Freeze);
        }

        /// <summary>
        /// 行の移動、downで下の行へ。一番上の行の上はコンポ
        /// </summary>
        internal static void UpDownFrame(Freezer fr, bool down)
        {
            // From the top, the order is Compo and then rows 0 to RowCount-1. Moving down from the
            // last row, or up from Compo, leaves the point unchanged.
            MapPoint p = Playable(fr, fr.ViewPoint);
            MapPoint neo = p;

            if (p.Map == MapName.Compo)
            {
                if (down)
                {
                    // Entering the rows keeps the current frame and starts at row 0.
                    neo = new MapPoint(MapName.Content);
                    neo.Frame = p.Frame;
                    neo.Row = 0;
                }
            }
            else if (down)
            {
                if (p.Row < fr.Raw.RowCount - 1) { neo.Row = p.Row + 1; }
            }
            else if (0 < p.Row)
            {
                neo.Row = p.Row - 1;
            }
            else
            {
                neo = new MapPoint(MapName.Compo);
                neo.Frame = p.Frame;
            }

            fr.ViewPoint = neo;
            IceForm.ReFree(ViewReflect.Freeze);
        }

        #region sub

        /// <summary>
        /// 1フレームの時間(ms)、プロジェクトのfpsにViewSpeed(%)を掛ける
        /// </summary>
        static double FrameTime
        {
            // For example, FPS 24 and ViewSpeed 200 give 1000*100/4800, about 20.8 ms per frame.
            get { return 1000.0 * 100 / (IceForm.MyProj.FPS * IceParam.ViewSpeed); }
        }
        static int Interval
        {
            // The interval is in whole ms and is at least 1. For example, 120 fps at 1000% gives
            // 0.83 ms, which becomes 1.
            get { return Math.Max(1, (int)FrameTime); }
        }

        static int PlayLen(RawBar raw)
        {
            // The play length is the tray length plus the trailing frames after it.
            return raw.Len + raw.RevFrame;
        }

        static int Wrap(int f, int len)
        {
            // Adding len before the second modulo keeps negative frames in range, so f = -1 with
            // len 10 gives 9. len must be greater than 0.
            return ((f % len) + len) % len;
        }

        /// <summary>
        /// 欄外のポイントはコンポの頭にする
        /// </summary>
        static MapPoint Playable(Freezer fr, MapPoint point)
        {
            // A point that is not on a valid map is replaced with a new Compo point before its
            // frame is wrapped.
            if (!point.IsRightMap) { point = new MapPoint(MapName.Compo); }
            point.Frame = Wrap(point.Frame, PlayLen(fr.Raw));
            return point;
        }

        /// <summary>
        /// キューブの頭のフレーム、小さい順
        /// </summary>
        static List<int> CubeStarts(RawBar raw, MapPoint p)
        {
            List<int> starts = new List<int>();
            JointRaw jr = raw as JointRaw;
            if (jr == null) { return starts; }

            int first = 0;
            int last = raw.RowCount - 1;
            // From Compo every row is scanned; from a content row, only that row.
            if (p.Map == MapName.Content) { first = last = p.Row; }

            int len = PlayLen(raw);
            for (int r = first; r <= last; r++)
            {
                // pre starts at 0 and is passed by ref, and each length returned moves it to the
                // next cube's start. Starts at or past the play length are dropped, and so are
                // duplicates across rows.
                int pre = 0;
                foreach (int l in RawSrch2.CubeLength(jr, r, ref pre))
                {
                    if (pre < len && !starts.Contains(pre)) { starts.Add(pre); }
                    pre += l;
                }
            }
            // The list is sorted ascending so NextCube can wrap to its first and last entries.
            starts.Sort();
            return starts;
        }

        #endregion
    }
}
