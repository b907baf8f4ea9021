/*
 * A free-layout container places each joint child at its own frame (X) and row (Y), lays out their
 * pixel rectangles, and draws each child with a head cell. It routes hit tests, context menus and
 * image collection to whichever child covers a point. SearchRelative turns a data point into a
 * child's relative frame and row and reports whether it falls in that child's content or head;
 * GetOperateRaw, ContMenusAdd and DataCollect all rely on it. ToDataHeadRect places each head cell
 * beside its child, avoiding the data rectangles of children read earlier in GetPreReadRaws order.
 * _DubblingCheck moves children vertically so their data rectangles do not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

//コントローラー

//描画基礎
using System.Drawing;
using System.Windows.Forms;

//アクション
using IceTray.Act;

//補助
using GeneralO;

using IceTray.Freeze;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;
using IceTray.OnView;
using IceDatas;
using IceTray.Rawser;
using IceTray.Datas;



namespace IceTray.Raws.Test
{
	class FreeLine : JointPrime
	{
		public override string HeadName { get { return "Free"; } }
		
		private bool LineModeOn = false;

		/// <summary>
		/// The last row is 20 pixels tall and every other row 30, before zoom.
		/// </summary>
		private int _GetRowHeight(int row)
		{
			byte rowCount = RowCount;
			if (row == rowCount - 1) { return 20; }
			else { return 30; }
		}

		/// <summary>
		/// This gives the pixel offset of a row's top: the heights of the rows above it plus
		/// spacing, counting at most RowCount rows. With RowCount 3 and space 5, row 2 gives 70 and
		/// row 3 or higher gives 95.
		/// </summary>
		private int _GetOverRowHeight(int row, int space)
		{
			int height = 0;
			byte rowCount = RowCount;

			for(int i=0; i<row && i < rowCount; i++)
			{
				height += _GetRowHeight(i) + space;
			}

			return height;
		}

		public override RawBar GetOperateRaw(MapPoint p)
		{
			if (p.Map == MapName.Content)
			{
				// Children are tested in JoinRaws order and the first whose head or content
				// contains the point wins; content hits are passed down with the child's relative
				// point.
				foreach(RawBar rw in JoinRaws)
				{
					MapPoint dp = this.SearchRelative(rw, p.Frame, p.Row);
					if (dp.Map == MapName.Head)
					{ return rw; }
					else if (dp.Map == MapName.Content)
					{
						return rw.GetOperateRaw(dp);
					}
				}
			}
			else
			{
				//リーフを持ってる場合
				if (p.Map == MapName.Head) { return this; }

				//フリーズ時にトップをクリックするとヘッドに判定される
				if (p.Map == MapName.Top && IsFreezeItem(this)) { return this; }
			}

			return null;
		}

		public FreeLine() { }

		/// <summary>
		/// Only the argument "debug" is accepted; it builds a sample with one NewLine at frame 3,
		/// row 1.
		/// </summary>
		public FreeLine(string st)
		{
			//ライン化サンプル
			if (st != "debug") { throw new Exception(); }

			//サンプル
			NewLine newLine = new NewLine();
			newLine.PreFrame = 3;
			newLine.HFrame = 1;
			this.AddJoinn(newLine);
		}

		/// <summary>
		/// A raw is accepted only if it is a JointRaw; anything else is rejected.
		/// </summary>
		protected override bool RawCheck(RawBar rw)
		{
			//テーブルは置けない
			if (rw is JointRaw) { return true; }
			return false;
		}

		//ヘッダの情報を決める
		public override void ContenterSet(PointF draw, Size hole, Size sp, PointF zoom, int frame)
		{
			//フリー自身の設定りょーいき
			//次のノードが重ならないように移動
			int nHeight = OldThisHeight(sp.Height);
			// The base layout gets its height from OldThisHeight; the cover rectangle then grows
			// the content rectangle by half the zoomed spacing on every side.
			base.ContenterSet(draw, new Size(hole.Width, nHeight), sp, zoom, frame);
			Rectangle cover = this.ContRect;
			cover.Inflate((int)(sp.Width * zoom.X / 2), (int)(sp.Height * zoom.Y / 2));
			this.CoverRect = cover;

			foreach (RawBar rw in this.ViewRaws)
			{
				int rn = GetXYPoint(rw, Para.X);
				int ln = GetXYPoint(rw, Para.Y);
				// Each child starts at the pixel offset of its row, and its X frame is passed as
				// the frame argument.
				float h = _GetOverRowHeight(ln, sp.Height) * zoom.Y;
				PointF drawSet = new PointF(draw.X, draw.Y + h);
				rw.ContenterSet(drawSet, hole, sp, zoom, rn);


				// The head cell is worked out in data coordinates first, then converted using its
				// own row's offset and that row's height.
				Rectangle headRect = ToDataHeadRect(rw);
				h = _GetOverRowHeight(headRect.Y, sp.Height) * zoom.Y;
				drawSet = new PointF(draw.X, draw.Y + h);

				int H = _GetRowHeight(headRect.Y);

				rw.HeadRect = SetRect.GetContRectData(drawSet.X, drawSet.Y,
					 hole.Width, H, sp.Width, zoom,
					 headRect.X, headRect.Width);



				// Joint children get a move handle equal to their head rectangle only while
				// IceForm.MoveSystemOn is set; otherwise the handle is emptied.
				if (rw is JointRaw jr)
				{
					//移動用の矩形設定
					//ステートの制限
					if (IceForm.MoveSystemOn) { jr.MoveRect = jr.HeadRect; }
					else { jr.MoveRect = Rectangle.Empty; }
				}
			}
		}

		//コンテントの情報を描写する
		public override void ContentDraw(Graphics g, Rectangle map, Size sp)
		{
			foreach (RawBar rw in this.ViewRaws)
			{

				// Each head is drawn before its child's content, and the cover outline is drawn
				// over all of them.
				DrawRect.OneHead(g, rw.HeadRect, rw);
				rw.ContentDraw(g, map, sp);
			}

			//カバー線
			g.DrawRectangle(DrawToolI.FreeCoverPen, this.CoverRect);
		}


		public override void ContMenusAdd(ContextMenuStrip cms,
			Point p, MenuOption mode)
		{
			// p is in data coordinates; only the first child hit on its head or content adds
			// items, and then the loop stops.
			foreach (RawBar rw in this.ViewRaws)
			{
				MapPoint mp = this.SearchRelative(rw, p.X, p.Y);
				if (mp.Map == MapName.Head)
				{
					rw.HeadMenusAdd(cms, 0, mode);
					break;
				}
				else if (mp.Map == MapName.Content)
				{
					rw.ContMenusAdd(cms, mp.ToPoint, mode);
					break;
				}
			}
		}

		public override void DataCollect(int f, int row, List<IceData> Bank, IceImage Data, CollectMode mode)
		{
			// SetUnder and SetViewTop bracket whatever the children add to Bank.
			Bank.Add(new SetUnder());


			if (mode.AllGet)
			{
				this.__AllGet_Free(f, Bank, mode);
			}
			else
			{
				// Unlike the menu lookup, every child whose content contains the point
				// contributes, in ViewRaws order.
				foreach (RawBar rw in this.ViewRaws)
				{
					MapPoint mp = this.SearchRelative(rw, f, row);
					if (mp.Map == MapName.Content)
					{
						rw.DataCollect(mp.Frame, mp.Row, Bank, Data, mode);
					}
				}
			}

			Bank.Add(new SetViewTop());
		}

		void __AllGet_Free(int f, List<IceData> Bank, CollectMode mode)
		{
			// AllGetBlock cancels collection; otherwise AllGet is set so the flag reaches the
			// children through mode.
			if (mode.AllGetBlock) { return; }
			mode.AllGet = true;

			var rws = FullRaws;
			// FullRaws are walked from last to first at row 0, and only children whose relative
			// map point reports SideIn add data.
			for (int i = 0; i < rws.Count; i++)
			{
				int j = rws.Count - 1 - i; // 逆ループ
				RawBar rw = rws[j];
				MapPoint mp = this.SearchRelative(rw, f, 0);
				if (mp.SideIn)
				{
					rw.DataCollect(mp.Frame, 0, Bank, null, mode);
				}
			}
		}

		//重複チェック
		//縦を弄る
		public void _DubblingCheck()
		{
			var items = JoinRaws
				.Where(rw => rw is JointRaw)
				.Select(rw => (JointRaw)rw)
				.ToList();

			Rectangle[] rects = new Rectangle[items.Count];

			// A candidate passes if it overlaps no rectangle placed so far; the first empty slot
			// marks where the placed ones end.
			Predicate<Rectangle> rule = r =>
			{
				foreach (Rectangle rect in rects)
				{
					if (rect == Rectangle.Empty) { return true; }
					if (rect.IntersectsWith(r)) { return false; }
				}
				return true;
			};

			for (int i = 0; i < items.Count; i++)
			{
				JointRaw rw = items[i];
				Rectangle headRect = ToDataRect(rw);
				
				//交わらない座標を算出する
				int h = headRect.Y;
				// Rows are tried from the current one down toward 0, then upward past the start;
				// with h 2 the order is 2, 1, 0, 3, 4 and so on.
				for(int j=0; ; j++)
				{
					int y = h - j;
					if (y < 0) { y = h - y; }
					headRect.Y = y;

					if (rule(headRect)) { break; }
				}

				rects[i] = headRect;
				// The free row found becomes the child's HFrame, and LenHeightChange runs once
				// after all children are placed.
				rw.HFrame = headRect.Y;
			}

			LenHeightChange(this);
		}

		//左右縦横でDATAを見る
		protected override int GetXYPoint(RawBar rw, Para para)
		{
			// In line mode children sit side by side: X is the summed Len of the children before
			// this one and Y is 0. For example, lengths 4 and 3 put the third child at X 7.
			if (LineModeOn)
			{
				if (para == Para.X)
				{
					int LeftLen = 0;
					int idx = JoinRaws.FindIndex(r => r == rw);
					//左側の長さの合計を返す
					for (int i = 0; i < idx; i++) { LeftLen += JoinRaws[i].Len; }
					return LeftLen;
				}
				else if (para == Para.Y) { return 0; }
				else { throw new Exception(); }
			}

			// Otherwise X is PreFrame and Y is HFrame for joint children, and any other raw sits
			// at 0, 0.
			if (rw is JointRaw jr)
			{
				if (para == Para.X) { return jr.PreFrame; }
				else if (para == Para.Y) { return jr.HFrame; }
			}		

			return 0;
		}




		//相対位置を求める
		protected MapPoint SearchRelative(RawBar rw, int x, int y)
		{
			MapPoint mp = new MapPoint(MapName.None);
			//枠の大きさは下で調べる
			int pre = GetXYPoint(rw, Para.X);
			int height = GetXYPoint(rw, Para.Y);

			//区間の中に入っているか
			int frame = x - pre;
			int row = y - height;

			mp.SetSideIn(frame, rw.Len, true);
			mp.SetSideIn(row, rw.RowCount, false);

			//シーンに入っている場合(ヘッド意外
			if (mp.IsSideAndRowIn)
			{
				mp.Map = MapName.Content;
			}
			else
			{
				//ヘッダの位置を調べる
				Rectangle HeadRect = ToDataHeadRect(rw);
				// Outside the content, the point is treated as a 1x1 cell and tested against the
				// child's head cell; if there is no hit, the map stays None.
				Rectangle cr = new Rectangle(x, y, 1, 1);

				if (HeadRect.IntersectsWith(cr)) { mp.Map = MapName.Head; }
			}

			mp.Frame = frame;
			mp.Row = row;

			return mp;
		}

		//ヘッダの座標をデータの座標にして返す
		private Rectangle ToDataRect(RawBar rw)
		{
			// The data rectangle spans the child's Len frames and RowCount rows from its X and Y.
			int x = GetXYPoint(rw, Para.X);
			int y = GetXYPoint(rw, Para.Y);
			int w = rw.Len;
			int h = rw.RowCount;

			Rectangle rect = new Rectangle(x, y, w, h);
			return rect;
		}


		//ヘッドの座標を設定
		//座標がかぶっている場合ここでもとす
		private Rectangle ToDataHeadRect(RawBar target)
		{
			//ここで 前から準備
			var CheckRects = GetPreReadRaws();
			// target must be one of JoinRaws, since an index of -1 would make the array allocation
			// throw; its position in pre-read order decides which earlier children its head must
			// avoid.
			int index = CheckRects.FindIndex(r => r == target);
			Rectangle[] rects = new Rectangle[index];

			//ルール
			Predicate<Rectangle> rule = r =>
			{
				foreach (Rectangle rect in rects)
				{
					if (rect == Rectangle.Empty) { return true; }
					if (rect.IntersectsWith(r)) { return false; }
				}
				return true;
			};



			//アイテムの座標作成
			for (int i = 0; i < index; i++)
			{
				RawBar rw = CheckRects[i];
				Rectangle data = this.ToDataRect(rw);
				rects[i] = data;
			}

			//対象アイテムの座標
			int x = GetXYPoint(target, Para.X);
			int y = GetXYPoint(target, Para.Y);

			//step 0
			for (int i = 0; i < 100; i++)
			{
				// Candidates are tried left of the child, then one row below, then one row above;
				// the first that overlaps no earlier child's data rectangle is used.
				Rectangle rect = __ToDataHeadRect(i, x, y);
				if (rule(rect)) { return rect; }
			}

			//何かしらおかしな領域に入っている
			throw new Exception();
		}

		/// <summary>
		/// w is the head width in frames, and the left candidate ends just before x; patterns
		/// beyond 2 give Rectangle.Empty.
		/// </summary>
		private Rectangle __ToDataHeadRect(int pattern, int x, int y, int w = 1)
		{
			switch(pattern)
			{
				case 0:
					return new Rectangle(x - w, y, w, 1);
				case 1:
					return new Rectangle(x, y + 1, w, 1);
				case 2:
					return new Rectangle(x, y - 1, w, 1);
				default:
					return Rectangle.Empty;
			}
		}

		//位置の読み込み用に
		//見やすい場所を先に読む
		protected override List<RawBar> GetPreReadRaws()
		{
			// The key x*50+y orders by frame and then by row while rows stay below 50: (1,3)
			// scores 53 and comes before (2,0) at 100.
			var OrderRaws = JoinRaws.OrderBy(rw =>
			{
				int x = GetXYPoint(rw, Para.X);
				int y = GetXYPoint(rw, Para.Y);
				int r = x * 50 + y;
				return r;
			}).ToList();

			return OrderRaws;
		}
	}
}
