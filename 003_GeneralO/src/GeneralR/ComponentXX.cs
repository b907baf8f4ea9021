/*
 * Owner-drawn controls derived from RootRecter override its drawing hooks (BordDraw, FillDraw,
 * TextDraw, CoreDraw) to add edge borders, a pale red fill while the mouse button is held, a
 * toggled blue fill, arrows and a cross. PushRecter keeps the pressed flag that its subclasses
 * read when filling, and each state change calls Invalidate so the new look is painted.
 * NumUpDownBox places two ArrowRecter controls on either side of a number display and routes their
 * clicks through ClickSystem into NumUpDown. It lays the three children out again whenever its
 * size changes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GeneralO;


namespace GeneralR
{
	public class RootRecterBord : RootRecter
	{
		GeneralO.BordPtn ptn;
		public GeneralO.BordPtn Bord { get { return ptn; } set { ptn = value; } }

		/// <summary>
		/// All strokes the whole outline, each single-side value strokes one line between two
		/// CornerPoint results, and None draws nothing.
		/// </summary>
		protected override void BordDraw(Graphics g, Rectangle rect)
		{
			switch(ptn)
			{
				case GeneralO.BordPtn.All:
					g.DrawRectangle(GeneralO.DrawTool.Pen, rect);
					break;
				case GeneralO.BordPtn.Left:
					g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(true, true), rect.CornerPoint(true, false));
					break;
				case GeneralO.BordPtn.Right:
					g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(false, true), rect.CornerPoint(false, false));
					break;
				case GeneralO.BordPtn.Top:
					g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(true, true), rect.CornerPoint(false, true));
					break;
				case GeneralO.BordPtn.Bottom:
					g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(true, false), rect.CornerPoint(false, false));
					break;

				case GeneralO.BordPtn.None:
					break;
			}
		}
	}


	public class PushRecter : RootRecter
	{
		/// <summary>
		/// True from MouseDown until MouseUp on this control; subclasses read it in FillDraw.
		/// </summary>
		protected bool pushing;
		public PushRecter()
		{			
			MouseDown += Push_MouseDown;
			MouseUp += Push_MouseUp;
		}
		#region Change Push
		private void Push_MouseDown(object sender, MouseEventArgs e)
		{
			pushing = true;
			// Invalidate forces a repaint, so FillDraw shows or removes the highlight at once.
			Invalidate();
		}
		private void Push_MouseUp(object sender, MouseEventArgs e)
		{
			pushing = false;
			Invalidate();
		}
		#endregion
		#region Paint
		/// <summary>
		/// Fills only while pressed; otherwise nothing is filled here.
		/// </summary>
		protected override void FillDraw(Graphics g, Rectangle rect)
		{
			if(pushing)
			{
				Brush brush = GeneralO.DrawToolS.PaleRed;
				g.FillRectangle(brush, rect);
			}
		}
		#endregion
	}

	public class SwitchRecter : PushRecter
	{
		public bool On;
		/// <summary>
		/// Flips On, repaints, and returns the new value so a caller can act on it in the same
		/// call.
		/// </summary>
		public bool PushChange()
		{
			On = !On;
			Invalidate();
			return On;
		}
	}


	public class PushRecterText : PushRecter
	{
		StringFormat myFormat;
		protected override void TextDraw(Graphics g, Rectangle rect)
		{
			String text = Text;
			// Null text skips drawing entirely.
			if(text == null) return;
			StringFormat format = GetMyFormat();
			g.DrawString(text, myFont, GeneralO.DrawTool.BlackBrush, rect, format);
		}
		/// <summary>
		/// Builds the centred, non-wrapping format on first use and caches it in myFormat, so later
		/// paints reuse the same StringFormat.
		/// </summary>
		private StringFormat GetMyFormat()
		{
			if(myFormat==null)
			{
				StringFormat f = new StringFormat();
				f.Alignment= StringAlignment.Center;
				f.LineAlignment = StringAlignment.Center;
				f.FormatFlags = StringFormatFlags.NoWrap;
				return myFormat = f;
			}
			else return myFormat;
		}

		/// <summary>
		/// Each instance creates its own 8-point font.
		/// </summary>
		Font myFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
	}

	public class PushRecterTextBlue : PushRecterText
	{
		/// <summary>
		/// The pressed highlight wins over the on-state: while pushing, only the base pale red fill
		/// runs, and blue appears only when not pressed and On is true.
		/// </summary>
		protected override void FillDraw(Graphics g, Rectangle rect)
		{
			if(pushing)
			{
				base.FillDraw(g, rect);
				return;
			}
			if(On)
			{
				Brush brush = GeneralO.DrawToolS.PaleBlue;
				g.FillRectangle(brush, rect);
			}
		}
		/// <summary>
		/// Separate from SwitchRecter.On, since this class does not derive from it; setting it does
		/// not call Invalidate.
		/// </summary>
		public bool On { get; set; }
	}


	public class MyBorder : PushRecter
	{
		protected GeneralO.BordPtn btn = GeneralO.BordPtn.None;
		/// <summary>
		/// Strip thickness in pixels, used only by the constructor that takes a parent.
		/// </summary>
		readonly int len = 8;
		/// <summary>
		/// Leaves btn as None, so BordDraw draws nothing and the cursor is unchanged.
		/// </summary>
		public MyBorder() { }
		public MyBorder(GeneralO.BordPtn b)
		{
			btn = b;
			// Left and right strips get the vertical-split cursor, top and bottom the
			// horizontal-split one; All and None keep the default.
			if(b == GeneralO.BordPtn.Left || b == GeneralO.BordPtn.Right) Cursor = Cursors.VSplit;
			if(b == GeneralO.BordPtn.Top || b == GeneralO.BordPtn.Bottom) Cursor = Cursors.HSplit;
		}
		public MyBorder(GeneralO.BordPtn b, Control p)
		{
			Parent = p;
			// Only the thin dimension is set to len (Width for Left or Right, Height for Top or
			// Bottom); the other keeps its current value.
			if(b == GeneralO.BordPtn.Left || b == GeneralO.BordPtn.Right) Width = len;
			if(b == GeneralO.BordPtn.Top || b == GeneralO.BordPtn.Bottom) Height = len;
			btn = b;
			if(b == GeneralO.BordPtn.Left || b == GeneralO.BordPtn.Right) Cursor = Cursors.VSplit;
			if(b == GeneralO.BordPtn.Top || b == GeneralO.BordPtn.Bottom) Cursor = Cursors.HSplit;
		}
		protected override void BordDraw(Graphics g, Rectangle rect)
		{
			switch(btn)
			{
			case GeneralO.BordPtn.All:
				g.DrawRectangle(GeneralO.DrawTool.Pen, rect);
				break;
			case GeneralO.BordPtn.Left:
				g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(true, true), rect.CornerPoint(true, false));
				break;
			case GeneralO.BordPtn.Right:
				g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(false, true), rect.CornerPoint(false, false));
				break;
			case GeneralO.BordPtn.Top:
				g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(true, true), rect.CornerPoint(false, true));
				break;
			case GeneralO.BordPtn.Bottom:
				g.DrawLine(GeneralO.DrawTool.Pen, rect.CornerPoint(true, false), rect.CornerPoint(false, false));
				break;

			case GeneralO.BordPtn.None:
				break;
			}
		}
	}

	public class MyBorderPlus : MyBorder
	{
		public MyBorderPlus(GeneralO.BordPtn b, Control p) : base(b, p) { }
		/// <summary>
		/// Draws the base edge first, then a light gray line whose CornerPoint flags flip the one
		/// the base line keeps fixed, so it lands on the edge the dark line does not use. All and
		/// None add nothing.
		/// </summary>
		protected override void BordDraw(Graphics g, Rectangle rect)
		{
			base.BordDraw(g, rect);
			Pen p = GeneralO.DrawTool.LightGrayPen;
			switch(btn)
			{
			case GeneralO.BordPtn.Left:
				g.DrawLine(p, rect.CornerPoint(false, true), rect.CornerPoint(false, false));
				break;
			case GeneralO.BordPtn.Right:
				g.DrawLine(p, rect.CornerPoint(true, true), rect.CornerPoint(true, false));
				break;
			case GeneralO.BordPtn.Top:
				g.DrawLine(p, rect.CornerPoint(true, false), rect.CornerPoint(false, false));
				break;
			case GeneralO.BordPtn.Bottom:
				g.DrawLine(p, rect.CornerPoint(true, true), rect.CornerPoint(false, true));
				break;
			}
		}
	}

	public class ArrowRecter : PushRecter
	{
		bool isLeft;
		public ArrowRecter(bool left) { isLeft = left; }
		/// <summary>
		/// Two strokes meet at the vertical middle. Example w=20, h=10: dx={5,15}, dy={0,5,10}; the
		/// left arrow runs (15,0) to (5,5) and (15,10) to (5,5), tip at x=5, and the right arrow
		/// mirrors this with its tip at x=15.
		/// </summary>
		protected override void CoreDraw(Graphics g, Rectangle rect)
		{
			int w = rect.Width, h = rect.Height;
			float[] dx = { w * 1 / 4.0f, w * 3 / 4.0f };
			float[] dy = { 0, h / 2.0f, h };

			Pen p = GeneralO.DrawTool.Pen;
			if(isLeft)
			{
				g.DrawLine(p, dx[1], dy[0], dx[0], dy[1]);
				g.DrawLine(p, dx[1], dy[2], dx[0], dy[1]);
			}
			else
			{
				g.DrawLine(p, dx[0], dy[0], dx[1], dy[1]);
				g.DrawLine(p, dx[0], dy[2], dx[1], dy[1]);
			}

		}
	}

	public class XXXRecter : PushRecter
	{
		public XXXRecter()
		{
			// Fixed 18x18 square set at construction.
			int len = 18;
			Size = new Size(len, len);
		}
		protected override void CoreDraw(Graphics g, Rectangle rect)
 		{
			Pen p = GeneralO.DrawTool.Pen;
			// Strokes both diagonals of the rectangle returned by GetDeflate(5), giving a cross
			// inside a margin.
			Rectangle ee = rect.GetDeflate(5);
			g.DrawLine(p, ee.LT(), ee.RB());
			g.DrawLine(p, ee.LB(), ee.RT());
		}
	}





	public class NumUpDownBox : UserControl
	{
		/// <summary>
		/// Typed as Control but assigned ArrowRecter instances: down points left, up points right.
		/// </summary>
		Control down;
		Control up;
		MyTextRecter txt;
		/// <summary>
		/// Each binds one arrow control to the NumUpDown call for its direction.
		/// </summary>
		GeneralO.ClickSystem sysD, sysU;
		#region Constructor
		/// <summary>
		/// Starts at 3.
		/// </summary>
		public NumUpDownBox() : this(3) { }
		public NumUpDownBox(int num)
		{			
			down = new ArrowRecter(true);
			up = new ArrowRecter(false);
			txt = new MyTextRecter();

			down.Parent = this;
			up.Parent = this;
			txt.Parent = this;			
			// Stored directly, without the min check that NumUpDown applies.
			txt.SetNum(num);
			
			sysD = new GeneralO.ClickSystem(down, () => NumUpDown(false));
			sysU = new GeneralO.ClickSystem(up, () => NumUpDown(true));

			// Children are positioned only when the box's size changes.
			SizeChanged += (s, e) => Arrangement();
		}
		/// <summary>
		/// Places down, txt and up left to right at full height; each arrow is side =
		/// max(min(Height, (Width-30)/2), 5) wide and txt takes the rest. Example Width 100, Height
		/// 20: half=35, side=20, so down spans 0–20, txt 20–80 and up 80–100.
		/// </summary>
		void Arrangement()
		{
			int height = Height;
			int half=(Width - 30) / 2;
			int side = Math.Max(Math.Min(height, half), 5);
			Control[] controls = { down, txt, up };
			Control old = null;
			for(int n = 0; n < controls.Length; n++)
			{
				Control c = controls[n];
				c.Height = height;
				c.Top = 0;
				// Each control starts at the right edge of the previous one.
				c.Left= old != null ? old.Right : 0;
				if(n==1)
					c.Width = Width - side * 2;
				else
					c.Width = side;
				old = c;
			}
		}
		#endregion

		#region Control
		/// <summary>
		/// Lowest value NumUpDown allows; there is no upper limit.
		/// </summary>
		const int min = 1;

		public class MyTextRecter : RootRecterText
		{
			int n;
			protected override string GetText() { return n.ToString(); }
			internal void SetNum(int value)
			{
				// Does not repaint; NumUpDown invalidates after calling it.
				n = value;
			}
			internal int GetNum()
			{
				return n;
			}

			/// <summary>
			/// Draws only two lines instead of a full outline.
			/// </summary>
			protected override void BordDraw(Graphics g, Rectangle rect)
			{
				Point lt = rect.CornerPoint(true, true);
				Point lb = rect.CornerPoint(false, true);
				Point rt = rect.CornerPoint(true, false);
				Point rb = rect.CornerPoint(false, false);
				g.DrawLine(GeneralO.DrawTool.Pen, lt, lb);
				g.DrawLine(GeneralO.DrawTool.Pen, rt, rb);
			}
		}


		/// <summary>
		/// Steps by one and clamps at min; if nothing changed it returns without repainting.
		/// Example: at 1, pressing down gives 0, clamped back to 1, equal to old, so no repaint.
		/// </summary>
		void NumUpDown(bool upper)
		{
			int old = GetNum();
			int now = old;
			if(upper) now++;
			else now--;

			if(now < min) now = min;
			if(old == now) return;
			txt.SetNum(now);
			txt.Invalidate();
		}
		public int GetNum() { return txt.GetNum(); }
		#endregion
	}


}
