using System;
using IceTray.Datas;
using System.Windows.Forms;




namespace IceTray
{
	/// <summary>
	/// 大抵の場合、本丸となる機能。
	/// 一番上の工程を示している。
	/// </summary>
	static class IceTop
	{

		/// <summary>
		/// フォームが破棄されているにしても　普通は真
		/// true 破棄
		/// </summary>
		/// <returns></returns>
		public static bool MainIsEmpty()
		{
			IceForm ifrom = IceForm.MainForm;
			if (ifrom == null || ifrom.IsDisposed)
				return true;

			return false;
		}


		//--------  取得  ---------//


		/// <summary>
		/// Null
		/// Formが破棄，または機能なし時．引数それぞれNull
		/// </summary>
		/// <param name="ptn"></param>
		/// <returns></returns>
		public static object GetWithCheck(IceTopElm ptn)
		{
			if (MainIsEmpty())
				return null;

			// Form, Free and Free.Raw must all exist before Get runs, since several of its
			// branches dereference Free.Raw.
			if (IceForm.Free == null)
				return null;

			if (IceForm.Free.Raw == null)
				return null;

			object ob = Get(ptn);

			return ob;
		}

		public static object Get(IceTopElm ptn)
		{
			if (ptn == IceTopElm.TopForm)
				return IceForm.MainForm;

			if (ptn == IceTopElm.TopFree)
				return IceForm.Free;

			// Without the check, a null Free throws here.
			if (ptn == IceTopElm.TopRaw)
				return (IceForm.Free).Raw;

			if (ptn == IceTopElm.TopTray)
				return IceForm.Free.Raw as Raws.Joint.MainTray;

			if (ptn == IceTopElm.TopView)
				return IceForm.MyView;

			return null;
		}



		//--------  リフレッシュ  ---------//


		/// <summary>
		/// LoL専用フォームセットでデータ全体をリフレッシュ
		/// </summary>
		internal static void LoL(IceTopElm ele, IceTopOpr opr)
		{
			object ob=null;
			// WithCheck chooses the checked lookup, which gives null instead of throwing when
			// the form is missing.
			if ((opr & IceTopOpr.WithCheck) > 0)
			{
				ob = GetWithCheck(ele);
			}
			else
			{
				ob = Get(ele);
			}

			// Only TopFree and TopView can be refreshed; any other element throws.
			if (ele == IceTopElm.TopFree)
				 LoLFree(ob as Freeze.Freezer, opr);

			else if (ele == IceTopElm.TopView)
				LoLView(ob as System.Windows.Forms.Control, opr);

			else
				throw new Exception();
		}


		/// <summary>
		/// Lolコントロールの
		/// Free用バージョン
		/// </summary>
		/// <param name="fr"></param>
		/// <param name="opr"></param>
		static void LoLFree(Freeze.Freezer fr, IceTopOpr opr)
		{
			if (fr == null) return;

			// Inval takes priority; when both flags are set, only the repaint happens.
			if ((opr & IceTopOpr.Inval) > 0)
			{
				fr.Invalidate();
			}
			else if ((opr & IceTopOpr.ReLoad) > 0)
			{
				fr.RawSize_Changed(null, null);
			}
			else
			//LoLの判定がない時はエラー
				throw new Exception();
		}

		/// <summary>
		/// Lolコントロールの
		/// View用バージョン
		/// </summary>
		/// <param name="fr"></param>
		/// <param name="opr"></param>
		static void LoLView(Control fr, IceTopOpr opr)
		{
			if (fr == null) return;

			// View has no calculation step, so anything but Inval throws.
			if ((opr & IceTopOpr.Inval) > 0)
			{
				fr.Invalidate();
			}
			else
			//LoLの判定がない時はエラー
				throw new Exception();
		}







		/// <summary>
		/// free ref
		/// </summary>
		internal static void ReFree()
		{
			IceForm.Free.Invalidate();
		}

		/// <summary>
		/// View ref
		/// </summary>
		internal static void ReView()
		{
			IceForm.MyView.Invalidate();
		}
	}
}
