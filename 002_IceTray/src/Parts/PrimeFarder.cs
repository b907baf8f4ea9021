/*
 * Implements a fader whose value Num is clamped to 0 to 100 by default and shown as a white window
 * sliding over a strip, plus a small demo container. Num is stored as an int in hundredths;
 * dragging converts pixel movement into value changes, sets Num (which clamps and raises
 * NumChanged) and repaints. SizeChanged has to run before painting or dragging so that drawY and
 * mapWidth hold real values, and HeightMode turns the same layout vertical.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GeneralO;

namespace IceTray.Parts
{
	/// <summary>
	/// 仮コントローラー
	/// </summary>
	class PrimeFarderControl : UserControl
	{
		PrimeFarderControl()
		{
			this.Size = new Size(300, 200);
			Size fsize = new Size(200, 40);

			PrimeFarder fd1 = new PrimeFarder();
			fd1.Left = 50;
			fd1.Top = 15;
			fd1.Size = fsize;
			fd1.Parent = this;

			NormalFarder fd2 = new NormalFarder();
			fd2.Left = 50;
			fd2.Top = 80;
			fd2.Size = fsize;
			fd2.Parent = this;

		}

		/// <summary>
		/// The constructor is private, so this is the only way to get the demo: one of each fader
		/// stacked in a 300 by 200 control shown in a MockForm.
		/// </summary>
		public static void MockShow()
		{
			PrimeFarderControl pfc = new PrimeFarderControl();
			MockForm mf = new MockForm(pfc);
			mf.Show();
		}
	}

	/// <summary>
	/// 本家のコントローラー と　垂直も出せるようにしたもの
	/// </summary>
	class PrimeFarder : UserControl
	{

		int drawY;
		protected int drawX { get { return 10; } }


		/// <summary>
		/// 横にどれだけの長さを表示するか
		/// </summary>
		protected int mapWidth;

		/// <summary>
		/// 現在の長さ (mapWidth * 0.1)
		/// </summary>
		protected virtual float Len
		{
			// With the default one-tenth width, the window always covers 10 units of value
			// whatever the control size; the empty setter makes assignments do nothing here.
			get { return mapWidth * 0.1f; }
			set { }
		}
		/// <summary>
		/// (val / 100)
		/// </summary>
		public float Num
		{
			get { return num / 100f; }
			set
			{
				// The value is kept in hundredths and truncated: 12.345 becomes 1234, which reads
				// back as 12.34.
				num = (int)(value * 100f);
				NumAdjust();

				if (NumChanged != null)
				{
					NumChanged.Invoke(this, EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Sets the value without raising NumChanged; absolute also skips the range check.
		/// </summary>
		public void SecretNumSet(float value, bool absolute = false)
		{
			num = (int)(value * 100f);
			//値制約を受けない場合
			if (absolute) return;
			NumAdjust();
		}
		/// <summary>
		/// val 値の制約
		/// </summary>
		protected virtual void NumAdjust()
		{
			// Clamping goes through SecretNumSet with absolute true, so it neither raises
			// NumChanged nor re-enters NumAdjust.
			if (Num < 0) SecretNumSet(0, true);
			if (Num > 100) SecretNumSet(100, true);
		}
		private readonly int lineHeight = 5;
		private readonly int clickHeight = 13;
		private int num = 5000;

		/// <summary>
		/// 左端が指す値
		/// <para>
		/// real 0 => 0
		/// </para>
		/// </summary>
		public float LeftNum { get { return GetSideNum(0f); } }

		/// <summary>
		/// 右端が指す値
		/// <para>
		/// real 1 => 100
		/// </para>
		/// </summary>
		public float RightNum { get { return GetSideNum(1f); } }

		/// <summary>
		/// 移動位置を Num 値として返す
		/// <para>
		///  num * 100 してない 実数そのもの
		/// </para>
		/// </summary>
		/// <param name="Per"></param>
		/// <returns></returns>
		protected float GetSideNum(float Per)
		{
			float BasePer = 0.5f;
			// Gives the value at fraction Per across the window; Len / mapWidth is 0.1 by default,
			// so this is Num - 10 * (0.5 - Per), making LeftNum = Num - 5 and RightNum = Num + 5
			// (45 and 55 for the initial 50).
			float nums = Num - Len * (BasePer - Per) / mapWidth * 100f;
			return nums;
		}

		/// <summary>
		/// 数値から移動位置を取得
		/// </summary>
		/// <param name="Per"></param>
		/// <returns></returns>
		protected float NumFromSideNum(float sideN, float Per)
		{
			float BasePer = 0.5f;
			float nums = sideN + Len * (BasePer - Per) / mapWidth * 100f;
			return nums;
		}

		#region ハンドラ

		/// <summary>
		/// Num が変更されるたびに発火
		/// </summary>
		public event EventHandler NumChanged;

		#endregion

		#region コンストラクタ
		public PrimeFarder()
		{
			this.DoubleBuffered = true;

			this.MouseDown += new MouseEventHandler(Ferder_MouseDown);
			this.SizeChanged += new EventHandler(Ferder_SizeChanged);
			this.Paint += new PaintEventHandler(Ferder_Paint);
		}
		#endregion
		#region 描画系など


		/// <summary>
		/// サイズが変更された時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Ferder_SizeChanged(object sender, EventArgs e)
		{
			if (!HeightMode)
			{
				// For a 200 by 40 control, drawY = 20 - 2 - 1 = 17 after the decrement below, and
				// mapWidth = 200 - 2 * 10 = 180; in HeightMode the roles of width and height swap.
				drawY = this.Size.Height / 2 - lineHeight / 2;
                mapWidth = this.Width - drawX * 2;
            }
			else
			{
				drawY = this.Size.Width / 2 - lineHeight / 2;
                mapWidth = this.Height - drawX * 2;
            }
			drawY--;
		}

		public bool HeightMode;

		/// <summary>
		/// 描画したい時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Ferder_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int w = (int)Len;
			int h = clickHeight;
			int y = drawY + (lineHeight / 2) - (clickHeight / 2);
			// Left edge of the window in strip pixels: mapWidth 180 and LeftNum 45 give x = 81, so
			// the 18-pixel window spans 91 to 109 and is centred on the control.
			int x = (int)(mapWidth * (LeftNum / 100));

			Rectangle centerRect = new Rectangle(drawX, y, mapWidth, h);
			Rectangle mapRect = new Rectangle(drawX, drawY, mapWidth, lineHeight);
			Rectangle white = new Rectangle(drawX + x, y, w, h);
			Rectangle space = new Rectangle(0, y, 0, h);

			//描画前の改変
			Paint_Adjust(ref white, ref space);

			if (HeightMode)
			{
				mapRect = mapRect.SpinXY();
				centerRect = centerRect.SpinXY();
				white = white.SpinXY();
				space = space.SpinXY();
			}

			//描画
			Paint_MyFarder(g, mapRect, white, centerRect, space);
		}

		/// <summary>
		/// 描画前に調整するための前のメソッド
		/// </summary>
		protected virtual void Paint_Adjust(ref Rectangle white, ref Rectangle space)
		{
		}

		/// <summary>
		/// ファーダーの描画ブロック
		/// </summary>
		/// <param name="g"></param>
		/// <param name="centerRect"></param>
		/// <param name="white"></param>
		/// <param name="map"></param>
		/// <param name="space"></param>
		protected virtual void Paint_MyFarder(Graphics g, Rectangle centerRect, Rectangle white, Rectangle map, Rectangle space)
		{
			////マップ描画
			g.FillRectangle(Drawing.BrNoSite, map);
			////ライン描画
			g.FillRectangle(Drawing.BrSite, white);

			//オートライン
			g.DrawRectangle(Drawing.ThePen, white);
		}

		protected static class Drawing
		{
			internal static readonly Pen ThePen = new Pen(Color.Black, 1.5f);
			internal static readonly Pen GrayPen = new Pen(Color.Gray, 1.5f);
			internal static readonly Brush BrSite = new SolidBrush(Color.White);
			internal static readonly Brush BrNoSite = new SolidBrush(Color.LightGray);
			internal static readonly Brush BrLine = new SolidBrush(Color.Brown);
			internal static readonly Pen GrayPen2 = new Pen(Color.FromArgb(150, 150, 150), 1.5f);
		}

		#endregion

		#region 位置操作


		/// <summary>
		/// マウスプレス時の保存用
		/// </summary>
		Point memo;

		/// <summary>
		/// クリックしたときの準備
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Ferder_MouseDown(object sender, MouseEventArgs e)
		{
			memo = new Point(e.X, e.Y);
			this.MouseMove += new MouseEventHandler(Ferder_MouseMove);
			this.MouseUp += new MouseEventHandler(Ferder_MouseUp);
		}

		/// <summary>
		/// マウスアップの時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Ferder_MouseUp(object sender, MouseEventArgs e)
		{
			this.MouseMove -= new MouseEventHandler(Ferder_MouseMove);
		}

		/// <summary>
		/// 数値操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Ferder_MouseMove(object sender, MouseEventArgs e)
		{
			//X方向差分
			float stX = e.X - memo.X;
			float stY = e.Y - memo.Y;

			//ビュー点から数値への計算
			float jnts = stY;
			// Horizontal drag is scaled so that the full strip width equals 100 units: 18 pixels
			// on a 180-pixel strip adds 10.
			float val = stX / mapWidth * 100;
			float tmp;
			// In HeightMode the roles swap: val becomes the raw vertical pixel difference, and the
			// negated horizontal value is passed as the fine adjustment.
			if (HeightMode)
			{
				tmp = jnts;
				jnts = -val;
				val = tmp;
			}

			MouseMove_Ups(jnts, ref val);//基準独自の追加加算

			Num += val;

			//画面端との連携
			Point p = MouseMove_SideCheck(e.X, e.Y);
			// The stored point comes from MouseMove_SideCheck, so at the screen's left or top edge
			// it is pushed 2 pixels ahead, and the next move at the same spot still yields a
			// difference of -2.
			memo = p;
			this.Refresh();
		}


		protected virtual void MouseMove_Ups(float up, ref float N)
		{
			// Vertical movement gives a fine adjustment at one tenth of the horizontal rate, with
			// downward movement decreasing the value: 18 pixels down on a 180-pixel strip
			// subtracts 1.
			N -= up / mapWidth * 10;
		}

		/// <summary>
		/// 移動位置の画面端からの違和感処理
		/// <para>
		/// 画面端で座標を移動すると移動幅が止まるので
		/// マウスは移動するが位置自体が移動幅されるように補正
		/// </para>
		/// </summary>
		/// <param name="X"></param>
		/// <param name="Y"></param>
		/// <returns></returns>
		private Point MouseMove_SideCheck(int X, int Y)
		{
			//マウス位置
			int sideLeft = System.Windows.Forms.Cursor.Position.X;
			int sideTop = System.Windows.Forms.Cursor.Position.Y;
			if (sideLeft < 3)	X += 2;
			if (sideTop < 3)	Y += 2;

			Point p = new Point(X, Y);
			return p;
		}
		#endregion
	}
}
