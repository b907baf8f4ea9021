/*
 * Groups several RawBar rows under one head row, kept at index 0 of datas. Every added row and the
 * head forward their LenHeightChanged events to this object's LenHeightChange, so any size change
 * in a child re-lays-out the group. Drawing and flattening walk the same datas list in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using IceTray.Files;

namespace IceTray.Raws.OldLines
{
    internal class OpenLine : OldRaw
    {
        #region メンバ変数&プロパティ

        //ラインの主人
        private OldLine top;
        /// <summary>
        /// Length always comes from the head row; assigning it has no effect.
        /// </summary>
        public override int Len { get { return top.Len; } set { /*何もしない*/ } }
        public RawBar TopLine { get { return top; } }
        /// <summary>
        /// The old head is removed before the new one is put at index 0, so datas holds at most one
        /// head, and it is always first.
        /// </summary>
        public void TopSet(OldLine ln)
        {
            if (top != null && datas.Contains(top))
                datas.Remove(top);

            this.top = ln;
            datas.Insert(0, top);
            ln.oParent = this;
            top.LenHeightChanged += (a, b) => { LenHeightChange(this); };
            LenHeightChange(this);
        }

        public override string HeadName { get { return "OpenLine"; } }
        /// <summary>
        /// open starts as true, so this reads "Close" until open changes.
        /// </summary>
        public override string TopName { get { return open ? "Close" : "Open"; } }

        //自身描写ラインの参照 Rawの送信側で生成する
        public List<RawBar> datas = new List<RawBar>();
        //ラインの開閉状態
        protected bool open = true;

        public List<RawBar> ViewLines { get { return ViewRaws; } }
        public List<RawBar> FullLines { get { return FullRaws; } }
        /// <summary>
        /// Returns a new list copied from datas, so callers can change the result without changing
        /// datas.
        /// </summary>
        public override List<RawBar> FullRaws
        {
            get
            {
                List<RawBar> lns = new List<RawBar>();
                foreach (var item in datas)
                    lns.Add(item);
                return lns;
            }
        }
        /// <summary>
        /// The getter always returns true; setting any value only triggers a relayout.
        /// </summary>
        public override bool Open { get { return true; } set { LenHeightChange(this); } }

        /// <summary>
        /// With Open fixed at true, the visible rows are the full rows, head included.
        /// </summary>
        public override List<RawBar> ViewRaws
        {
            get { return FullRaws; }
        }
        #endregion
        #region コンストラクタとレイアウト調整

        public OpenLine()
        {
            // Wraps a freshly created OldLine in a TopOnLine, which copies its name and cube
            // frames, and uses that as the head.
            var top = new TopOnLine(new OldLine());
            TopSet(top);
        }
        public OpenLine(OldLine ln)
        {
            TopSet(ln);
        }
        public void RawAdd(RawBar rw)
        {
            // FullRaws.Count equals datas.Count, so this appends at the end.
            RawAdd(rw, FullRaws.Count);
        }
        public virtual void RawAdd(RawBar rw, int r)
        {
            // r must lie between 0 and datas.Count, or List.Insert throws
            // ArgumentOutOfRangeException. Index 0 would place the row above the head.
            datas.Insert(r, rw);
            rw.LenHeightChanged += (a, b) => { LenHeightChange(this); };
            LenHeightChange(this);
        }
        #endregion

        public override void ContentDraw(Graphics g, Rectangle map, Size sp)
        {
            foreach (RawBar item in ViewRaws)
            {
                item.ContentDraw(g, map, sp);
            }
        }

        /// <summary>
        /// Concatenates each child's own flattened list in datas order, head first.
        /// </summary>
        public override List<RawBar> GetAllRaws()
        {
            List<RawBar> rawss = new List<RawBar>();
            List<RawBar> raws = FullRaws;
            foreach (var item in raws)
            {
                List<RawBar> raw = item.GetAllRaws();
                rawss.AddRange(raw);
            }
            return rawss;
        }
    }
}
