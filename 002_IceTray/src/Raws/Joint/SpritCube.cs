/*
 * A line that can be opened, accepts only MainCube children, and spreads its length over them in
 * order. When open, it draws a red line between two corners of CoverRect and then the base
 * content. When closed, it draws its children through _Draw_ChildConts, a selection fill, and a
 * blue cube on ContRect. The menu offers open/close when open or IsNormal, and a 変換 submenu only
 * while closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using GeneralO;
using IceTray.Freeze;

namespace IceTray.Raws.Joint
{
	internal class SpritCube : NewLine
	{

		public override bool Openable { get { return true; } }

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
				// Zero throws. Children are kept, cut or dropped in order, and the leftover goes
				// to the last one; for example, 2,2 with value 7 becomes 2,5.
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

			return false;
		}
		public SpritCube() : base(0) { }

		public override void ContentDraw(Graphics g, Rectangle map, Size sp)
		{
			if (Open)
			{
				Point p1 = CoverRect.CornerPoint(true, false);
				Point p2 = CoverRect.CornerPoint(false, false);
				g.DrawLine(DrawToolI.RedPen, p1, p2);
				base.ContentDraw(g, map, sp);
			}
			else
			{
				_Draw_ChildConts(g, map, 80);

				if (Selected)
				{
					Brush bs = new SolidBrush(CCDraw.SelectedColor);
					g.FillRectangle(bs, ContRect);
					bs.Dispose();
				}

				CCDraw.CubeDraw(g, ContRect, this, Color.Blue, 255);
			}
		}

		#region[イベント関連]

		public override void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode)
		{

			if (Open || IsNormal)
				MenuRM.Open(cms, this, "オープン", "クローズ");

			// Open lines return after the base menus, so they never get the 変換 submenu.
			if (Open)
			{
				base.ContMenusAdd(cms, p, mode);
				return;
			}
			ToolStripMenuItem tm = new ToolStripMenuItem("変換");


			MenuRM.StatesChange(tm.DropDownItems, this);

			cms.Items.Add(tm);
		}
		#endregion
	}
}
