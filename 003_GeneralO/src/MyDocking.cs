/*
 * Helpers place a child control inside a parent by edge pattern. MyDockingS works from BordPtn
 * values, setting Left and Top against the parent's size and then a matching Anchor. MyDocking
 * works from SetPtn flags, sizing, positioning and anchoring a strip and optionally a main control
 * that takes the remaining space. Positions are computed once, and later resizes are followed only
 * through Anchor. Where steps chain, size comes before position, because positions such as
 * under.Width - on.Width read the current size.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GeneralO
{
	public static class MyDockingS
	{
		#region 前詰め
		public static void SetFirst(Control under, Control on, BordPtn ptn)
		{
			// Parent is set before positioning.
			on.Parent = under;
			SetTouchAnc(under, on, ptn);
		}
		public static void SetFirst(Control under, Control on, BordPtn ptn, int difX, int difY)
		{
			on.Parent = under;
			SetTouchAnc(under, on, ptn);
			SlideXY(on, difX, difY);
		}


		public static void SetTouchAnc(Control under, Control on, BordPtn ptn)
		{
			SetTouch(under, on, ptn);
			SetAnchor(on, ptn);
		}

		#region setTouch
		/// <summary>
		/// Runs four independent switches: right-edge patterns set Left to under.Width - on.Width,
		/// bottom ones set Top to under.Height - on.Height, then left ones set Left to 0 and top
		/// ones set Top to 0. Because the left and top switches run last, three-sided patterns such
		/// as RBL or TRB end at Left 0 or Top 0 even after an earlier switch moved them. Size is
		/// never changed.
		/// </summary>
		public static void SetTouch(Control under, Control on, BordPtn ptn)
		{
			switch(ptn)
			{
			case BordPtn.Right:
			case BordPtn.RT:
			case BordPtn.RB:
			case BordPtn.TRB:
			case BordPtn.RBL:
			case BordPtn.LTR:
				on.Left = under.Width - on.Width;
				break;
			}

			switch(ptn)
			{
			case BordPtn.Bottom:
			case BordPtn.LB:
			case BordPtn.RB:
			case BordPtn.TRB:
			case BordPtn.RBL:
			case BordPtn.BLT:
				on.Top = under.Height - on.Height;
				break;
			}

			switch(ptn)
			{
			case BordPtn.Left:
			case BordPtn.LB:
			case BordPtn.LT:
			case BordPtn.LTR:
			case BordPtn.RBL:
			case BordPtn.BLT:
				on.Left = 0;
				break;
			}

			switch(ptn)
			{
			case BordPtn.Top:
			case BordPtn.RT:
			case BordPtn.LT:
			case BordPtn.TRB:
			case BordPtn.LTR:
			case BordPtn.BLT:
				on.Top = 0;
				break;
			}
		}


		/// <summary>
		/// Anchors exactly the named sides; any value not matched here throws.
		/// </summary>
		public static void SetAnchor(Control c, BordPtn ptn)
		{
			if(ptn == BordPtn.None)
				c.Anchor = AnchorStyles.None;

			else if(ptn == BordPtn.All)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			else if(ptn == BordPtn.TRB)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			else if(ptn == BordPtn.RBL)
				c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			else if(ptn == BordPtn.BLT)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			else if(ptn == BordPtn.LTR)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			else if(ptn == BordPtn.RT)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			else if(ptn == BordPtn.RB)
				c.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			else if(ptn == BordPtn.LB)
				c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			else if(ptn == BordPtn.LT)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			else if(ptn == BordPtn.Right)
				c.Anchor = AnchorStyles.Right;
			else if(ptn == BordPtn.Bottom)
				c.Anchor = AnchorStyles.Bottom;
			else if(ptn == BordPtn.Left)
				c.Anchor = AnchorStyles.Left;
			else if(ptn == BordPtn.Top)
				c.Anchor = AnchorStyles.Top;

			else throw new Exception();
		}
		#endregion

		public static void SlideXY(Control on, int x, int y)
		{
			on.Left += x;
			on.Top += y;
		}
		/// <summary>
		/// Moves the left and top edges while shrinking width and height by the same amounts, so
		/// the right and bottom edges stay put. Example Left 10, Width 100, x 5: Left 15, Width 95,
		/// right edge still 110.
		/// </summary>
		public static void SlideWH(Control on, int x, int y)
		{
			on.Left += x;
			on.Width -= x;
			on.Top += y;
			on.Height -= y;
		}
		/// <summary>
		/// difT is the top margin and difB the bottom: under height 200, difT 10, difB 20 gives Top
		/// 10 and Height 170.
		/// </summary>
		public static void SetTopHeight(Control under, Control on, int difT, int difB)
		{
			on.Top = difT;
			on.Height = under.Height - (difT + difB);
		}
		/// <summary>
		/// Horizontal twin of SetTopHeight: difT is the left margin and difB the right.
		/// </summary>
		public static void SetLeftWidth(Control under, Control on, int difT, int difB)
		{
			on.Left = difT;
			on.Width = under.Width - (difT + difB);
		}

		#endregion
	}

	public static class MyDocking
	{
		public static void StackRange(Control[] cs)
		{
			StackRange(cs, new Control[] { });
		}
		/// <summary>
		/// Each non-null control becomes the child of the element before it, so the array nests
		/// from outermost to innermost. The first element gets no parent here, and a null entry
		/// leaves the next element unparented because prev becomes null. Only parented controls
		/// listed in fills are docked to fill.
		/// </summary>
		public static void StackRange(Control[] cs, Control[] fills)
		{
			Control prev = null;
			Control c = null;
			for(int n = 0; n < cs.Length; n++)
			{
				c = cs[n];
				if(c != null && prev != null)
				{
					c.Parent = prev;
					if(fills.Contains(c))
						c.Dock = DockStyle.Fill;

				}
				prev = c;
			}
		}

		/// <summary>
		/// Covers the parent's whole area and anchors all four sides, so it keeps covering it as
		/// the parent resizes.
		/// </summary>
		public static void AnchorDocking(Control under, Control on)
		{
			SetRectAll(under, on);
			SetAnchorAll(on);
		}
		public static void SetRectAll(Control under, Control on)
		{
			on.Left = 0;
			on.Top = 0;
			on.Width = under.Width;
			on.Height = under.Height;
		}
		public static void SetAnchorAll(Control c)
		{
			c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}

		public static void SetFit(Control under, Control on, SetPtn ptn)
		{
			SetWH(under, on, ptn);
			SetLocat(under, on, ptn);
			SetAnchor(on, ptn);
		}


		public static void SetWH(Control under, Control on, SetPtn ptn)
		{
			// Right keeps full parent height and Bottom keeps full width; with neither flag, or
			// both, both dimensions copy the parent. Example Right only: Height becomes
			// under.Height and Width is unchanged.
			if((ptn & SetPtn.Right) > 0 || (ptn & SetPtn.Bottom) == 0) on.Height = under.Height;
			if((ptn & SetPtn.Bottom) > 0 || (ptn & SetPtn.Right) == 0) on.Width = under.Width;
		}
		public static void SetLocat(Control under, Control c, SetPtn ptn)
		{
			// SideRev or VertRev move a right or bottom strip to the left or top edge; without
			// Right or Bottom the position is 0.
			c.Left = ((ptn & SetPtn.Right) > 0 && (ptn & SetPtn.SideRev) == 0) ? under.Width - c.Width : 0;
			c.Top = ((ptn & SetPtn.Bottom) > 0 && (ptn & SetPtn.VertRev) == 0) ? under.Height - c.Height : 0;
		}
		public static void SetAnchor(Control c, SetPtn ptn)
		{
			// With both Right and Bottom, or neither, Anchor is left unchanged; otherwise the
			// strip is anchored to its edge plus both ends, so it stretches along that edge.
			if((ptn & SetPtn.Right) > 0 && (ptn & SetPtn.Bottom) > 0) return;
			if((ptn & SetPtn.Right) > 0)
			{
				if((ptn & SetPtn.SideRev) > 0) c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
				else c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			}
			else if((ptn & SetPtn.Bottom) > 0)
			{
				if((ptn & SetPtn.VertRev) > 0) c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				else c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			}
		}





		public static int SetShort(Control under, Control on, int len, SetPtn ptn)
		{
			return SetShort(under, on, len, ptn, 1);
		}
		/// <summary>
		/// Sets the strip's thin side from len through ShortAdjust and returns the applied length:
		/// width for Right or no flags, height for Bottom alone.
		/// </summary>
		public static int SetShort(Control under, Control on, int len, SetPtn ptn, float maxR)
		{
			if((ptn & SetPtn.Right) > 0 || (ptn & SetPtn.Bottom) == 0)
			{
				on.Width = ShortAdjust(len, under.Width, maxR);
				return on.Width;
			}
			if((ptn & SetPtn.Bottom) > 0 || (ptn & SetPtn.Right) == 0)
			{
				on.Height = ShortAdjust(len, under.Height, maxR);
				return on.Height;
			}
			throw new Exception();
		}
		/// <summary>
		/// Caps len at all * maxR, then passes it to MyMath.MinMax with bounds 10 and all - 10.
		/// Example all 200, maxR 0.5, len 150: maxlen 100, a 100.
		/// </summary>
		static int ShortAdjust(int len, int all, float maxR)
		{
			int maxlen = (int)(all * maxR);
			int a = Math.Min(maxlen, len);
			int aa = MyMath.MinMax(a, 10, all - 10);
			return aa;
		}


		public static int GetShort(Control on, SetPtn ptn)
		{
			if((ptn & SetPtn.Right) > 0)
				return on.Width;
			else if((ptn & SetPtn.Bottom) > 0)
				return on.Height;
			else throw new Exception();
		}


		public static void SetRangeFit(Control under, Control main, Control sub, SetPtn ptn)
		{
			SetRangeFit(under, main, sub, ptn, true);
		}
		/// <summary>
		/// The sub strip is sized and placed first, then main gets the space beside it. Example
		/// Right, under 300x200, sub Width 80: sub sits at Left 220 with Height 200, and main is
		/// 220x200 at Left 0; with SideRev sub sits at 0 and main starts at 80.
		/// </summary>
		public static void SetRangeFit(Control under, Control main, Control sub, SetPtn ptn, bool ancSet)
		{
			SetWH(under, sub, ptn);
			SetLocat(under, sub, ptn);
			// On the axis without a strip, main copies sub's length, which SetWH made equal to the
			// parent's.
			main.Width = ((ptn & SetPtn.Right) > 0) ? under.Width - sub.Width : sub.Width;
			main.Height = ((ptn & SetPtn.Bottom) > 0) ? under.Height - sub.Height : sub.Height;
			main.Left = ((ptn & SetPtn.Right) > 0 && (ptn & SetPtn.SideRev) > 0) ? sub.Width : 0;
			main.Top = ((ptn & SetPtn.Bottom) > 0 && (ptn & SetPtn.VertRev) > 0) ? sub.Height : 0;
			if(ancSet)
			{
				SetAnchorAll(main);
				SetAnchor(sub, ptn);
			}
		}

		public static void SetRangeAll(Control under, Control main, Control sub, int len, SetPtn ptn)
		{
			// SetShort runs first because SetRangeFit reads sub's width or height.
			SetShort(under, sub, len, ptn);
			SetRangeFit(under, main, sub, ptn, true);
		}		
		public static void SetFitFirst(Control under, Control sub, int len, SetPtn ptn)
		{
			// The parent is set first, then the thin length, then SetFit, whose SetLocat reads
			// that length.
			sub.Parent = under;
			SetShort(under, sub, len, ptn);
			SetFit(under, sub, ptn);
		}


	}
}
