/*
 * Stores position, zoom and alpha as integers in fixed-point form. x and y hold tenths, while z
 * and a hold thousandths offset so that a stored 0 means a factor of 1. The float properties
 * convert when read and truncate toward zero when written. All four fields at 0 is the default
 * state that IsDefault and NotDefault test.
 */
using System;

using System.Windows.Forms;

namespace GeneralO
{
	public class PosC
	{
		#region フィールド（初期値0で表す

		int x = 0;
		int y = 0;
		int z = 0;
		int a = 0;
		#endregion




		#region 外部プロパティ
		/// <summary>
		/// 見えている画面上なら０なので０に
		/// 小数第一まで。省略は切り捨て。
		/// </summary>
		public float X
		{
			get
			{
				float f = x / 10.0f;
				return f;
			}

			set
			{
				// value*=10 changes only the local parameter; for example, 1.27 becomes 12.7, is
				// stored as 12 and reads back as 1.2. Negative values truncate toward zero, so
				// -1.27 is stored as -12.
				float data = (value *= 10.0f);
				int sei = (int)data;
				x = sei;

			}
		}
		/// <summary>
		/// 見えている画面上なら０なので０に
		///	小数第一まで
		/// </summary>
		public float Y
		{
			get
			{
				float f = y / 10.0f;
				return f;
			}

			set
			{
				y = (int)(value * 10.0f);

			}
		}
		/// <summary>
		/// 小数第３まで
		/// </summary>
		public float Zoom
		{
			get
			{
				return (z + 1000) / 1000.0f;
			}

			set
			{
				// Zoom 1.5 stores 500, and Zoom 1.0 stores 0, which is the default.
				z = (int)((value * 1000.0f) - 1000);
			}
		}
		/// <summary>
		/// 小数第３まで
		/// </summary>
		public float Alpha
		{
			get
			{
				return (a + 1000) / 1000.0f;
			}

			set
			{
				a = (int)((value * 1000.0f) - 1000);
			}
		}

		public float ZoomPer
		{
			get
			{
				return (z + 1000) / 10.0f;
			}

			set
			{
				// ZoomPer writes the same field as Zoom: 150 percent stores 500, the same as Zoom
				// 1.5.
				z = (int)((value * 10.0f) - 1000);
			}
		}



		public float AlphaPer
		{
			get
			{
				return (a + 1000) / 10.0f;
			}

			set
			{
				a = (int)((value * 10.0f) - 1000);
			}
		}

		#endregion







		#region 他メソッド

		/// <summary>
		/// （読み取り専用）
		/// アレがデフォルトならtrue
		/// </summary>
		public bool IsDefault
		{
			get
			{
				if (
						   x == 0
						&& y == 0
						&& z == 0
						&& a == 0
						)
					return true;
				return false;
			}
		}
		/// <summary>
		/// IsDefaultメソッドの逆
		/// </summary>
		public bool NotDefault
		{
			get
			{
				if (x != 0) return true;
				if (y != 0) return true;
				if (z != 0) return true;
				if (a != 0) return true;
				return false;
			}
		}

		public PosC GetCopy()
		{
			return new PosC()
			{
				x = this.x,
				y = this.y,
				z = this.z,
				a = this.a,
			};
		}




		/// <summary>
		/// 上位にゾーム・透明度をかけ、位置を足す。
		/// </summary>
		public void Plus(PosC dog)
		{
			// Zoom and Alpha multiply through the properties. The position is scaled by the
			// other's zoom before its raw tenths are added; for example, x=20 with the other's
			// zoom 2 and x 5 gives 45.
			this.Zoom *= dog.Zoom;
			this.Alpha *= dog.Alpha;
			this.x = (int)(x * dog.Zoom + dog.x);
			this.y = (int)(y * dog.Zoom + dog.y);

		}




		public override string ToString()
		{
			if (IsDefault) return "デフォルト";

			string resX, resY, resAlpha, resZoom;
			resX = x == 0 && y == 0 ?
				"" : " 位置:" + String.Format("[{0}, {1}]", X, -Y);

			resZoom = z == 0 ?
				"" : " 倍率:" + ZoomPer.ToString();

			resAlpha = a == 0 ?
				"" : " 透明度:" + AlphaPer.ToString();

			return resX + resAlpha + resZoom;
		}

		#endregion


	}

}
