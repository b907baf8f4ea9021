/*
 * Shows three color slots, each a caption label beside a small filled square, and accepts a
 * dragged Color onto one of the squares. SetColors decides which slots are on, the Paint handler
 * applies that to the child controls and draws the border, and the drag handlers reveal every slot
 * while a Color is being dragged. A drop on a square sends the color and a slot code to the
 * parent, which must be a PalletViewControl.
 */
using System;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

namespace ColorPick.ViewForm
{
	class ChangeColorViewer : UserControl
	{
		/// <summary>
		/// The three arrays are parallel: one index names the same slot in labels, rects and ons.
		/// </summary>
		Label[] labels = new Label[3];
		ColorRect[] rects = new ColorRect[3];
		bool[] ons = new bool[3];
		public ChangeColorViewer()
			: base()
		{

			string[] st = new string[] {
				"緑","赤","青",
			};
			// Each slot takes a 20-pixel label, a 15-pixel square and a 10-pixel gap, so from x =
			// 4 the labels land at 4, 49 and 94 and the squares at 24, 69 and 114.
			int hi = 4;
			int yoko = hi;
			int masu = 15;
			for (int i = 0; i < st.Length; i++)
			{
				Label lb = new Label();
				labels[i] = lb;
				lb.Parent = this;
				lb.Text = st[i];
				lb.Top = hi;
				lb.Left = yoko;
				lb.Size = new Size(masu + 5, masu);
				yoko += lb.Width;

				ColorRect rc = new ColorRect();
				rects[i] = rc;
				rc.Parent = this;
				rc.Top = hi;
				rc.Left = yoko;
				rc.Size = new Size(masu, masu);
				yoko += rc.Width + 10;
			}
			this.Paint += ChangeColorViewer_Paint;
			this.AllowDrop = true;
			this.DragEnter += ChangeColorViewer_DragEnter;
			this.DragLeave += ChangeColorViewer_DragLeave;
			this.DragOver += ChangeColorViewer_DragOver;
			this.DragDrop += ChangeColorViewer_DragDrop;
		}

		public void SetColors(Color G, Color R, Color B)
		{
			Color[] cs = new Color[] {
				G,R,B,
			};

			for (int i = 0; i < cs.Length; i++)
			{
				// A fully transparent color turns the slot off, and its square keeps its previous
				// color.
				ons[i] = cs[i].A != 0;
				if (ons[i])
				{
					rects[i].MyColor = cs[i];
				}
			}
			this.Refresh();
		}

		void ChangeColorViewer_Paint(object sender, PaintEventArgs e)
		{
			Graphics G = e.Graphics;
			for (int i = 0; i < ons.Length; i++)
			{
				// Visibility is applied only here, which is why SetColors and DropMode call
				// Refresh after changing ons.
				labels[i].Visible = ons[i];
				rects[i].Visible = ons[i];
			}

			if (ons.FirstOrDefault(b => b) == true)
			{
				G.DrawRectangle(GeneralO.DrawTool.GrayPen, 0, 0, Width - 1, Height - 1);
			}
			else
			{
				G.DrawRectangle(GeneralO.DrawTool.LightGrayPen, 0, 0, Width - 1, Height - 1);
			}
		}

		#region ドラッグ強調

		bool dropMode = false;
		bool DropMode
		{
			set
			{
				// Entering drop mode shows every slot and blanks formerly hidden squares with
				// Color.Empty, whose alpha is zero. Leaving it hides only the slots whose square
				// still has alpha zero, so a slot given a visible color in the meantime stays
				// shown.
				for (int i = 0; i < ons.Length; i++)
				{
					if (value)
					{
						if (!ons[i])
						{
							rects[i].MyColor = Color.Empty;
						}
						ons[i] = true;
					}
					else
					{
						Color c = rects[i].MyColor;
						if (c.A == 0)
						{
							ons[i] = false;
						}
					}
				}
				this.dropMode = value;
				this.Refresh();
			}
		}
		void ChangeColorViewer_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(Color)))
			{
				DropMode = true;
			}
		}
		void ChangeColorViewer_DragLeave(object sender, EventArgs e)
		{
			DropMode = false;
		}
		#endregion

		void ChangeColorViewer_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(Color)))
			{
				// e.X and e.Y are screen coordinates, so each square converts them to its own
				// client coordinates before the hit test.
				ColorRect target = rects.FirstOrDefault(r => r.ClientRectangle.Contains(r.PointToClient(new Point(e.X, e.Y))));
				if (target != null)
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
		}

		private class ColorRect : UserControl
		{
			public Color MyColor = Color.Black;
			public ColorRect()
				: base()
			{
				this.Paint += ColorRect_Paint;
			}
			void ColorRect_Paint(object sender, PaintEventArgs e)
			{
				Graphics G = e.Graphics;
				using (Brush b = new SolidBrush(MyColor))
				{
					G.FillRectangle(b, 0, 0, Width, Height);
				}

				G.DrawRectangle(GeneralO.DrawTool.Pen, 0, 0, Width - 1, Height - 1);
			}
		}

		void ChangeColorViewer_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(Color)))
			{
				ColorRect target = rects.FirstOrDefault(r => r.ClientRectangle.Contains(r.PointToClient(new Point(e.X, e.Y))));
				if (target != null)
				{
					Color c = (Color)e.Data.GetData(typeof(Color));
					rect_ColorSelected(target, c);
				}
			}
		}

		/// <summary> 色が決定されると呼ばれる </summary>
		void rect_ColorSelected(object sender, Color c)
		{
			// Slot index 0, 1 or 2 becomes -1, -2 or -3, so a drop on the third square passes -3.
			int ind = Array.IndexOf(rects, sender);
			if (-1 < ind)
			{
				int i = -(ind + 1);
				MyPrnt.ChangeColorSet(c, i);
			}
		}
		PalletViewControl MyPrnt
		{
			get
			{
				// Throws unless the direct parent is a PalletViewControl.
				PalletViewControl box = Parent as PalletViewControl;
				if (box == null)
				{
					throw new Exception();
				}
				return box;
			}
		}
	}
	internal class CustomPanel : Panel
	{
		// 内部処理を上書き
		protected override Point ScrollToControl(Control activeControl)
		{
			// The result is an AutoScrollPosition, which WinForms gives as negated scroll values.
			// Returning -Value keeps the current offset. The field is fixed at 1, so only the
			// vertical position follows the base behaviour.
			switch (autoScrollControlIntoView)
			{
				case 0:
					// デフォルト
					return base.ScrollToControl(activeControl);
				case 1:
					// 縦方向のスクロールをしない
					return new Point(-this.HorizontalScroll.Value, base.ScrollToControl(activeControl).Y);
				default:
					// スクロールしない
					return new Point(-this.HorizontalScroll.Value, -this.VerticalScroll.Value);
			}
		}
		private int autoScrollControlIntoView = 1;
	}
}
