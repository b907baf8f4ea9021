/*
 * Lays out a fixed set of controls one after another inside a parent control, vertically or
 * horizontally, on each change of the parent's size. It puts a gap before each control and shrinks
 * the gaps when space runs short.
 */
using System.Linq;
using System.Windows.Forms;

using GeneralO;

namespace GeneralO{
	/// <summary>
	/// 中に並べる候補の高さをくっつけます
	/// </summary>
	public class ArrangeSystem{
		Control under;
		Control[] cs;
		bool VectVert;
		
		IntsData Sps = new IntsData();
		IntsData Hs = new IntsData();
		
		public ArrangeSystem(Control u,Control[] cs,int[] sps,bool vert){
			this.under = u;
			this.cs = cs;
			this.VectVert = vert;
			Sps.SetList(sps);
			Hs.SetList(VectVert ? cs.Select(c => c.Height).ToArray() : cs.Select(c => c.Width).ToArray());
			under.SizeChanged += (s,e) => ArrangeMent();
		}
		
		void ArrangeMent(){
			var all = VectVert ? under.Height : under.Width;
			var allLen = Hs.GetSum();
			var allSp = Sps.GetSum();
			var ratio = GetRatio(all,allLen,allSp);
			var last = 0;
			
			for(int i = 0 ; i < cs.Length ; i++){
				var cc = cs[i];
				last += (int)(Sps[i] * ratio);
				if(VectVert){cc.Top = last; last+=cc.Height;}
				else {cc.Left = last; last +=cc.Width;}
			}
		}
		
		/// <summary>
		/// Returns 1 when the leftover space covers all gaps and 0 when the controls fill the
		/// parent; otherwise it returns the fraction. For example, 100 available, 80 of controls
		/// and 40 of gaps gives 20/40 = 0.5.
		/// </summary>
		float GetRatio(int all,int allLen,int allSp){
			var spRest = all - allLen;
			var ratio = 1f;
			if(spRest < 1){
				ratio = 0;
			}else if(spRest < allSp){
				ratio = (float)spRest / (float)allSp;
			}
			return ratio;
		}
	}
}
