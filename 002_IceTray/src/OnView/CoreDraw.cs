/* 
 余りに多岐にわたったので整理している
 		↓			↓			↓			↓
 */

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using IceTray.Freeze;
using ImageConvert;
using IceDatas;

using IceTray.Datas;
using IceTray.OnView.Rects;
using GeneralO;



namespace IceTray.OnView
{
	static class CoreDraw
	{
		/// <summary>
		/// Selects the render path for Start: Freeze draws the scene, Sc draws the source page, and
		/// any other value makes Start throw.
		/// </summary>
		static internal ViewReflect Reflect = ViewReflect.Freeze;

		static internal void Start(Graphics g, Freezer free)
		{
			if (Reflect == ViewReflect.Freeze)  { Core(g, free); }
			else if (Reflect == ViewReflect.Sc) { SourcePage(g); }

			else { throw new Exception(); }
		}


		//中核部
		static void Core(Graphics g, Freezer free)
		{
			int vW, vH;
			float cW, cH, zm;
			// View size, canvas centre and zoom come from ViewState; the scene's full and visible
			// sizes are then scaled by that zoom.
			ViewState.GetViewsParams(out vW, out vH, out cW, out cH, out zm);

			ViewParams ss = free.Raw.ViewSet;
			float W = ss.FullWidth * zm;
			float H = ss.FullHeight * zm;
			float snW = ss.W * zm;
			float snH = ss.H * zm;

			//コンテントをクリップ
			RectangleF ClipR = new RectangleF(cW - W / 2, cH - H / 2, W, H);
			// The content is centred on (cW, cH); with cW 400 and W 300 the clip spans x 250 to
			// 550, so nothing is painted outside the full scene area.
			g.SetClip(ClipR);

			//描画
			ViewBank obj = free.DataCollect();
			// Items are drawn in the order GetArrangeDatas returns them, so later entries paint
			// over earlier ones.
			var OBJS = obj.GetArrangeDatas();

			foreach (IceData IMX in OBJS)
			{
				ImageDraw.DrawToView(g, IMX.Img, IMX.Pos, new PointF(cW, cH), zm, ViewState.VFilter);
			}

			g.ResetClip();

			//シーン全体の座標からシーンの原点の座標を求める
			//コンテントの原点座標
			float OriX = cW - W / 2;
			float OriY = cH - H / 2;
			//余白を作る(シーンの黒フチ
			byte BlankAlpha = (byte)MyMath.MinMax((int)(ViewState.ViewPos.PrimeAlpha * 255), 0, 255);
			BlankDraw.OnBlank(g, OriX, OriY, W, H, snW, snH, BlankAlpha);

			//中央線
			BlankDraw.CenterLine(g, cW, cH, vW, vH, 0);


			//位置情報描画
			if (RectsV.oprtMode != PoprtMode.light)
			{
				// Position overlays are drawn unless the operation mode is light.
				Size Form = new Size(vW, vH);
				ViewState.PosModeDraw(g, Form, zm, new PointF(cW, cH));
			}
		}

		//ソースページ部分 プレビュー用
		static void SourcePage(Graphics g)
		{
			IceImage Data = null;
			PsdConvert.PsdHeader Psd = null;
			if (Data == null) { return; }

			Size amount = Psd.GetSize();

			int vW, vH;
			float cW, cH, zm;
			ViewState.GetViewsParams_Sc(out vW, out vH, out cW, out cH, out zm, amount);

			//フル画像の大きさ
			float W = amount.Width * zm;
			float H = amount.Height * zm;

			//描画
			foreach (IceImage IMG in Data.InObjects())
			{
				IceView siv = IMG.ToView();
				ImageDraw.DrawToView(
					g, siv.Img, siv.Pos, 
					new PointF(cW, cH), zm, 
					ViewFilter.None);
			}

			//コンテントをクリップ
			float ClipX = cW - W / 2;
			float ClipY = cH - H / 2;

			//余白を作る(シーンの黒フチ
			BlankDraw.OnBlank_Just(g, ClipX, ClipY, W, H);

			//位置情報描画 シンプルなやつだけ
			if(RectsV.oprtMode != PoprtMode.light)
			{ ViewState.PosModeDraw_OnlyPos(g); }
		}
	}


	static class BlankDraw
	{
		//全体が丁度境界線の内側に来るように調整
		internal static void OnBlank(Graphics g, float x, float y, float w, float h, float cw, float ch, byte alpha)
		{
			//完全フィットはちゃんと書く
			if (w == cw && h == ch)
			{
				// When the full area and the scene area match exactly, only the red outline is
				// drawn, with no shaded border.
				OnBlank_Just(g, x, y, w, h);
				return;
			}

			// The scene rectangle is centred in the full area; w 300 and cw 200 put it 50 pixels
			// in from x.
			float subX = x + (w - cw) / 2;
			float subY = y + (h - ch) / 2;

			// Excluding the scene rectangle from the clip means the fill below covers only the
			// margin around it.
			g.SetClip(new RectangleF(subX, subY, cw, ch), CombineMode.Exclude);
			var c = Color.FromArgb(alpha, Color.Black);

			using (Brush brs = new SolidBrush(c))
			{
				g.FillRectangle(brs, x, y, w, h);
			}

			g.ResetClip();
		}

		//貼り付け破線
		internal static void OnBlank_Just(Graphics g, float x, float y, float w, float h)
		{
			var Pen = DrawTool.RedPen;
			g.DrawRectangle(Pen, x, y, w, h);
		}

		//中央線
		internal static void CenterLine(Graphics g, float cW, float cH, int vW, int vH, int pattern = 0)
		{
			// Pattern 0 uses CenterPen and any other value uses ViewCenterPen; both lines cross
			// the whole view at the canvas centre.
			Pen pen = pattern == 0 ?
				DrawToolI.CenterPen : DrawToolI.ViewCenterPen;
			g.DrawLine(pen, cW, 0, cW, vH);
			g.DrawLine(pen, 0, cH, vW, cH);
		}
	}
}
