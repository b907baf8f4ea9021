using System.Drawing;

namespace IceTray.Parts{
	///<summary>中心点をどうするのか。長方形に値するのを算出するか。</summary>
	interface InConter{
		///<summary>インセット取得</summary>
		System.Drawing.Size GetIncont();
		///<summary>一番上に来る設定ポイントを取得。</summary>
		Point	PrimePoint();
		///<summary>描画長方形はどうするか</summary>
		Rectangle DrawRect();
	}
}
