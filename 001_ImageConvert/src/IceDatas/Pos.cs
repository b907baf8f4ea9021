/*
 * Holds a position, a zoom and an opacity as integers that are ten times their public values. It
 * combines them by composing, scaling and linear interpolation. Every constructor starts from
 * Default, so zoom and opacity begin at 100 instead of the zero a plain struct holds.
 */
using System.Drawing;

namespace IceDatas
{
	/// <summary>
	/// 位置と不透明度と倍率を保持 実際はそれぞれ10倍の整数を保持
	/// </summary>
	public struct Pos
	{
		/// <summary>
		/// Each field stores ten times its value, truncated: setting PointX to 12.37 stores 123 and
		/// reads back 12.3.
		/// </summary>
		int pX;
		int pY;
		int zoom;
		short alpha;

		public Pos(Point p)
		{
			this = Pos.Default;
			this.Point = p;
		}
		public Pos(Point p, float zoomPer)
		{
			this = Pos.Default;
			this.Point = p;
			this.Zoom = zoomPer;
		}

		public float PointX { get { return (float)pX / 10; } set { pX = (int)(value * 10); } }
		public float PointY { get { return (float)pY / 10; } set { pY = (int)(value * 10); } }
		/// <summary>表示用にしか使わないようにしてください</summary>
		public Point Point
		{
			// The cast truncates toward zero, so a stored 12.3 reads as 12.
			get { return new Point((int)PointX, (int)PointY); }
			set
			{
				PointX = value.X;
				PointY = value.Y;
			}
		}
		/// <summary>表示用にしか使わないようにしてください</summary>
		public PointF PointF
		{
			get { return new PointF(PointX, PointY); }
			set
			{
				PointX = value.X;
				PointY = value.Y;
			}
		}
		/// <summary>ファイル保存用にしか使わないようにしてください</summary>
		public PointF ReversePoint
		{
			get
			{
				PointF re = this.PointF;
				// Negates Y, so (5, 3) becomes (5, -3).
				return new PointF(re.X, -this.PointF.Y);
			}
		}

		/// <summary>100を等倍とする百分率の倍率</summary>
		public float Zoom { get { return (float)zoom / 10; } set { zoom = (int)(value * 10); } }
		/// <summary>0.5fとか普通の倍率</summary>
		public float PrimeZoom { get { return (float)zoom / 1000; } set { zoom = (int)(value * 1000); } }

		/// <summary>透明度は0-100</summary>

		public float Alpha { get { return (float)alpha / 10; } set { alpha = (short)(value * 10); } }
		/// <summary>透明度は0-1</summary>
		public float PrimeAlpha { get { return (float)alpha / 1000; } set { alpha = (short)(value * 1000); } }
		public static Pos Default
		{
			get
			{
        // 1000 means Zoom 100 and PrimeZoom 1.0, and Alpha 100 and PrimeAlpha 1.0.
        return new Pos() { alpha = 1000, zoom = 1000 };
			}
		}
    public Pos Plus(Pos dog)
    {
      // Applies dog on top of this. Opacities and zooms multiply, and this position is scaled by
      // dog's zoom and then shifted by dog's position. With pX 100, dog PrimeZoom 0.5 and dog pX
      // 20, the result pX is 70, that is 7.0.
      Pos re = Pos.Default;
      re.PrimeAlpha = this.PrimeAlpha * dog.PrimeAlpha;
      re.PrimeZoom = this.PrimeZoom * dog.PrimeZoom;
      re.pX = (int)((float)this.pX * dog.PrimeZoom + dog.pX);
      re.pY = (int)((float)this.pY * dog.PrimeZoom + dog.pY);
      return re;
    }

		public static Pos operator *(Pos cat, float z)
		{
			Pos rl = Pos.Default;
      rl.alpha = cat.alpha;
			rl.PrimeZoom = cat.PrimeZoom * z;
			rl.pX = (int)(cat.pX * z);
			rl.pY = (int)(cat.pY * z);
			return rl;
		}
		public static Pos InSide(Pos dog, Pos cat, float ratio)
		{
			// Interpolates the raw integers, so ratio 0 returns dog and ratio 1 returns cat. Zoom
			// 1000 toward 2000 at ratio 0.25 gives 1250.
			dog.alpha = (short)(dog.alpha + (short)((cat.alpha - dog.alpha) * ratio));
			dog.zoom = dog.zoom + (int)((cat.zoom - dog.zoom) * ratio);
			dog.pX = dog.pX + (int)((cat.pX - dog.pX) * ratio);
			dog.pY = dog.pY + (int)((cat.pY - dog.pY) * ratio);
			return dog;
		}
    public bool Equals(Pos cat)
		{
			if (this.PointF != cat.PointF) { return false; }
			if (this.alpha != cat.alpha) { return false; }
			if (this.zoom != cat.zoom) { return false; }
      return true;
		}

		/// <summary>条件に該当するとき
		/// trueを返す</summary>
		public bool IsNotD
		{
			get
			{
        // Uses the truncated Point, so a position with both coordinates under 1 in magnitude
        // counts as unmoved.
        if (this.Point != Point.Empty) { return true; }
				if (this.alpha != 1000) { return true; }
				if (this.zoom != 1000) { return true; }
        return false;
			}
		}
		public override string ToString()
		{
			if (this.Equals(Pos.Default))
			{
        return "デフォルト";
			}
			string imaP = "";
			// Each part appears only when it differs from the default, and the position is shown
			// with Y negated through ReversePoint.
			if (this.PointF != PointF.Empty)
			{
				imaP = " 位置:" + this.ReversePoint.ToString();
			}
			string imaZ = "";
			if (zoom != 1000)
			{
				imaZ = " 倍率:" + this.Zoom.ToString();
			}
			string imaA = "";
			if (alpha != 1000)
			{
				imaA = " 透明度:" + this.Alpha.ToString();
			}
			string imaR = "";
			return imaP + imaA + imaZ + imaR;
		}
	}
}
