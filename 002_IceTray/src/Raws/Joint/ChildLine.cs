/*
 * Builds a line of MainCube children from a run of old cubes and keeps its total length spread
 * across them. The building constructor advances the caller's index so one old line can be split
 * into several ChildLines. Setting Len redistributes through SecretLen, then calls
 * LenHeightChange. While HeadView is on, frame 0 acts as a head area for drawing, hit lookup and
 * menus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using IceTray.Freeze;

namespace IceTray.Raws.Joint
{
	internal class ChildLine : NewLine
	{
		bool HeadView = true;

		public ChildLine() : base(0) { }

		#region[コンストラクタ　作成用]

		/// <summary>
		/// On return, i points at the first cube not taken. A cube with a SourcePath is taken only
		/// when it is the first; for example, with paths at indexes 0 and 3, starting at 0 takes
		/// cubes 0 to 2 and returns with i = 3.
		/// </summary>
		public ChildLine(OldLines.OldLine ln, ref int i)
		{
			int i1 = i;

			while (i < ln.Cubes.Count)
			{
				OldLines.OldCube cb = ln.Cubes[i];

				if (cb.SourcePath != null)
				{
					if (i == i1)
					{

						this.SourcePath = cb.SourcePath;
					}
					else
					{
						return;
					}
				}

				RawBar rw = new MainCube();


				rw.Len = cb.Len;
				rw.Invisible = cb.Invisible;
				rw.IsCross = cb.IsCrossCube;
				rw.Selected = cb.Selected;
				rw.IsEmpty = !cb.ReadCount;
				rw.Pos = cb.Pos;
				AddJoinn(rw);

				i++;
			}
		}
		#endregion


		public override int Len
		{
			get
			{
				return base.Len;
			}

			set
			{
				SecretLen = value;
				LenHeightChange(this);
			}
		}



		public override int SecretLen
		{
			set
			{
				// Children are kept whole while the remainder covers them, the first longer one is
				// shortened and the rest are dropped, and any surplus is added to the last child.
				// For example, 3,4,5 with value 6 becomes 3,3, and with value 15 becomes 3,4,8.
				if (value == 0) throw new Exception();

				for (int i = 0; i < JoinRaws.Count; i++)
				{

					if (value == 0)
					{
						JoinRaws.RemoveRange(i, JoinRaws.Count - i);
						break;
					}

					int i1 = JoinRaws[i].Len;
					if (i1 <= value)
					{
						value -= i1;
					}
					else
					{
						JoinRaws[i].SecretLen = value;
						value = 0;
					}
				}
				if (value > 0)
				{
					RawBar rw = JoinRaws[JoinRaws.Count - 1];
					rw.SecretLen = rw.Len + value;
				}
			}
		}

		protected override bool RawCheck(RawBar rw)
		{
			if (rw.GetType() == typeof(MainCube)) return true;

			if (rw.GetType() == typeof(SpritCube)) return true;

			return false;
		}

		#region[描画関連]

		public override void ContenterSet(PointF draw, Size hole, Size sp, PointF zoom, int frame)
		{
			base.ContenterSet(draw, hole, sp, zoom, frame);
			int Creat_W = (int)((float)hole.Width * zoom.X);
			int Creat_H = (int)((float)hole.Height * zoom.Y);
			// The head box is one frame wide and seven eighths of the zoomed height; height 40 at
			// zoom 1 gives 35.
			Creat_H -= Creat_H / 8;
			float cx = draw.X + ((float)hole.Width + sp.Width) * zoom.X * frame;
			HeadRect = new Rectangle((int)cx, (int)draw.Y, (int)Creat_W, Creat_H);
		}
		public override void ContentDraw(Graphics g, Rectangle map, Size sp)
		{
			base.ContentDraw(g, map, sp);
			if (HeadView) DrawRect.OneHead(g, HeadRect, this);
			CCDraw.Draw_Empty(g, CoverRect, false, Color.Red, 255);
		}
		#endregion

		public override RawBar GetOperateRaw(MapPoint p)
		{
			// With the head shown, a frame 0 point is redirected to the head map before the base
			// lookup.
			if (HeadView)
				if (p.Frame == 0) p.Map = MapName.Head;

			return base.GetOperateRaw(p);
		}

		#region[イベント関連]

		public override void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode)
		{
			if (p.X == 0)
			{
				ToolStripMenuItem tsm = new ToolStripMenuItem("ヘッド表示");
				tsm.Click += (a, b) =>
					{
						HeadView = !HeadView;
						IceForm.ReFree(OnView.ViewReflect.Freeze);
					};

				if (HeadView) tsm.Checked = true;
				cms.Items.Add(tsm);
			}

			// Head items are added only for column 0 with the head shown, and NotOption is then
			// set on mode before the base menus.
			if (HeadView)
				if (p.X == 0)
				{
					HeadMenusAdd(cms, 0, mode);
					MenuRM.ActiveOn(cms, this);
					cms.Items.Add(new ToolStripSeparator());
					mode.NotOption = true;
				}

			base.ContMenusAdd(cms, p, mode);
		}
		#endregion
	}
}
