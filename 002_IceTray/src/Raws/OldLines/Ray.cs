/*
 * An old-format background band built from an optional background color and position markers keyed
 * by frame. It draws a fill, a selection overlay, top and bottom lines and each marker when its
 * rectangle is visible. The stream constructor reads color, markers and output data until its end
 * marker. LinePos turns the markers into a position for any frame by choosing or interpolating
 * between the nearest ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using IceTray.Files;
using IceDatas;

namespace IceTray.Raws.OldLines
{
    /// <summary>何もなければ束を生成する</summary>
    internal class Ray : OldRaw
    {
        //集合体
        private Color? BGColor = null;
        /// <summary>
        /// Frame number to marker, so each frame holds at most one marker; loading the same frame
        /// twice makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, PosMarker> poses = new Dictionary<int, PosMarker>();

        protected int len = 5;

        public Ray() {
            CubeH = 20;
        }
        public override void ContentDraw(Graphics g, Rectangle map, Size sp)
        {
            //描画チェック
            if (map.IntersectsWith(ContRect))
            {
                //ブラシに詳細用の色指定形容更新必要
                Brush b = DrawBrush();
                Pen bp = new Pen(Color.Black);
                g.FillRectangle(b, ContRect);
                if (Selected) { g.FillRectangle(new SolidBrush(CCDraw.SelectedColor), ContRect); }
                //後で黒に出来る
                g.DrawLine(bp, ContRect.X, ContRect.Y, ContRect.Right, ContRect.Y);
                g.DrawLine(bp, ContRect.X, ContRect.Bottom, ContRect.Right, ContRect.Bottom);
                foreach (PosMarker pm in poses.Values)
                {
                    pm.ContentDraw(g);
                }
            }
            if (ThisSource != null && map.IntersectsWith(ContRect)) { ThisSource.CubeDraw(g, ContRect); }
        }

        protected Brush DrawBrush()
        {
            Color bg = Color.FromArgb(200, 200, 250);
            // The pale default color is used unless the stream supplied one.
            if (BGColor != null) { bg = (Color)BGColor; }
            return new SolidBrush(bg);
        }


        /// <summary>BG色情報の読み出し</summary>
        public Ray(StreamReader sr, string path)
        {
            poses.Clear();
            for (string data = sr.ReadLine(); data != null; data = sr.ReadLine())
            {
                if (data == "Color")
                {
                    try
                    {
                        // The line after "Color" is parsed as a packed ARGB integer; if parsing
                        // fails, continue moves on to the following line, so the bad value line is
                        // consumed.
                        data = sr.ReadLine();
                        BGColor = Color.FromArgb(int.Parse(data));
                    }
                    catch { continue; }
                }
                if (data == "Mark---")
                {
                    // The line after "Mark---" holds the frame number, and the marker data follows
                    // it.
                    int frame = int.Parse(sr.ReadLine());
                    PosMarker mk = SaveLoad.Marker_Read(sr);
                    poses.Add(frame, mk);
                }
                if (data == "OutPut---") { OutData = new Datas.OutPutData(sr, path); }
                // Stops at "BGEnd------", leaving the reader positioned for whatever reads next.
                if (data == "BGEnd------") { return; }
            }
        }

        public override String HeadName { get { return "Ray"; } }

        public override int Len
        {
            get { return len; }
            // Len is clamped to at least 1 and starts at 5.
            set { if (value < 1) { value = 1; } len = value; }
        }


        /// <summary>Markのみから座標を導出3</summary>
        protected Pos LinePos(int f)
        {
            // An exact marker wins; after that f cannot be a key, so f itself can serve as the
            // "none found" value for both neighbors.
            if (poses.ContainsKey(f)) { return poses[f].Pos; }
            int befFrame = f;
            int latFrame = f;
            //各フレームの検査
            foreach (int i in poses.Keys)
            {
                // Keeps the largest key below f and the smallest key above f.
                if (i < f)
                {
                    if (befFrame == f) { befFrame = i; }
                    else { if (befFrame < i) { befFrame = i; } }
                }
                if (f < i)
                {
                    if (latFrame == f) { latFrame = i; }
                    else { if (i < latFrame) { latFrame = i; } }
                }
            }
            //実線の検査
            if (befFrame == f && latFrame == f) { return Pos.Default; }
            if (befFrame == f) { return poses[latFrame].Pos; }
            if (latFrame == f) { return poses[befFrame].Pos; }
            //補正の計算
            int x1 = f - befFrame;
            int x2 = latFrame - f;
            int x3 = x1 + x2;
            return Pos.InSide(poses[befFrame].Pos, poses[latFrame].Pos, (float)x1 / (float)x3);
        }
    }
}
