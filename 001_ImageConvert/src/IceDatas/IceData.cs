/*
 * Defines a layer model built from PSD layer records. The base IceData has virtual members with
 * neutral defaults; image layers hold raw bytes with a center point and a size, and marker and
 * operation types carry no pixels. DataFromLy sorts each LayerData into a group-end marker, a
 * group top, a byte image or a zero-size placeholder. PosData and ColorData act on other entries
 * through ClipOperate: PosData shifts the target's Pos unless PosLock is set, and ColorData leaves
 * the target unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;//Point

namespace IceDatas
{
	/// <summary>
	/// prime
	/// </summary>
	public class IceData
	{
		#region ▽変数
		/// <summary>
		/// Base defaults: name "data", no clip, origin point, empty size and no bytes; the setters
		/// discard values, so a subclass must override a member to store it.
		/// </summary>
		public virtual string Name{get{return "data";}set{}}
		public virtual bool Clip{get{return false;}set{}}
		public virtual bool AllClip{get{return false;}}//トップ無しで始まる計算ではなくアンダーの下から始める
		public virtual bool PosLock{get{return false;}set{}}//ズーム計算電源

		public virtual Point Point{get{return new Point(0,0);}set{}}
		public virtual Size Size{get{return new Size(0,0);}set{}}

		public virtual byte[] FullData{get{return null;}}
		/// <summary>
		/// Builds a new Bitmap from FullData and Size on every read, or returns null when there are
		/// no bytes.
		/// </summary>
		protected virtual Bitmap BitmapCreate{get{if(FullData==null)return null;Bitmap bm=ImageConvert.BitmapConvert.ToBitmap(FullData,Size);return bm;}}
		public virtual Bitmap Img{
			get{return null;
			}
			set{}
		}
		public virtual Pos Pos{
			get{return IceDatas.Pos.Default;}
			set{}
		}
		/// <summary>
		/// Comes from the Pos's PrimeZoom; for the base class that is the zoom of Pos.Default.
		/// </summary>
		public virtual float OriginalZoom{get{return Pos.PrimeZoom;}}
		#endregion

		#region ▽Clipふるまい
		/// <summary>
		/// ズーム込みのポジションを動かしに行く行為
		/// </summary>
		/// <param name="target"></param>
		public virtual void ClipOperate(IceData target)
		{
		}
		public bool PsdClip{get;set;}
		public bool PsdSopn{get;set;}
		public bool PsdCovr{get;set;}
		public bool PsdUnvs{get;set;}
		/// <summary>
		/// The PSD flags and opacity are plain storage here; opacity starts at 255.
		/// </summary>
		public byte PsdOpac=(byte)255;
		#endregion


		#region ▽素データ成型・読み込み
		public static IceData DataFromLy(PsdConvert.LayerData ly){
			//サイズ0ならイメージを作りたくないので、それ用の型に入れたい
			if(ly.IsUnder)return new SetUnder();
			if(ly.IsTop)return new SetTop(ly);
			if(ly.W>0 && ly.H>0)return new IceByte(ly);
			return new ZeroSizeData(ly);
		}
		#endregion
	}

	public class SetUnder:IceData
	{
		public SetUnder(){}
		public override string Name{get{return "</Layer set>";}set{}}
	}
	public class SetViewTop:SetUnder
	{
		public SetViewTop(){}
	}


	/// <summary>
	/// img
	/// </summary>
	public abstract class IceImage:IceData
	{
		#region ▽プロパティ
		protected string name;
		protected byte[] data;
		public override string Name{get{return name;}set{name=value;}}
		/// <summary>
		/// Clip always reads false here and discards assignments, including the copy made by
		/// InfoSet.
		/// </summary>
		public override bool Clip{
			get{
				return false;
			}
			set{
			}
		}
		/// <summary>
		/// Stored as PointF but read back truncated toward zero: (10.7, -3.5) reads as (10, -3).
		/// </summary>
		protected PointF point=Point.Empty;
		public override Point Point{get{return new Point((int)point.X,(int)point.Y);}set{
			point=value;
		}}
		protected Size size=Size.Empty;
		public override Size Size{get{return size;}set{size=value;}}
		/// <summary>
		/// L and T turn the center Point into the top-left corner: center (50,40) with size 21×10
		/// gives L=50-10=40 and T=40-5=35.
		/// </summary>
		public int L{get{int l=Point.X-Size.Width/2;return l;}}
		public int T{get{int t=Point.Y-Size.Height/2;return t;}}

		public override Pos Pos{
			get{return new Pos(Point);}
			set{
				// Assigning Pos adds the given point as an offset instead of replacing it, so
				// assigning the same Pos twice moves the image twice.
				Point=new Point(Point.X+value.Point.X,Point.Y+value.Point.Y);
			}
		}
		public byte[] Data{get{return data;}}
		public override byte[] FullData{get{return data;}}
		public override Bitmap Img{get{return null;}set{throw new Exception();}}
		#endregion

		#region ▽イメージの作成に必要な内容
		public void InfoSet(PsdConvert.LayerData ly,bool sizeset)
		{
			name=ly.Name;
			point=ly.CenterPoint;
			// With sizeset false the current Size is kept; SetTop uses this to take only name and
			// position.
			if(sizeset)Size=ly.Size;
			Clip=ly.Clipping;
		}
		public void InfoSet(IceData data,bool sizeset)
		{
			name=data.Name;
			Point=data.Point;
			if(sizeset)Size=data.Size;
			Clip=data.Clip;
		}
		public IceView ToView(){
			// An IceView source passes its Img, and other images pass their raw FullData bytes.
			bool hasIV=(object)this is IceView;
			if(hasIV){
				return new IceView(Img,Size,Pos);//特化処理
			}
			return new IceView(FullData,Size,Pos);
		}
		public IceKeeping ToKeep(){
			return new IceKeeping(FullData,Size,Point);
		}
		public IceByte ToByte(){
			return new IceByte(FullData,Size,Pos);
		}
		#endregion

		public virtual bool NeedComposit{get{return false;}}
		public void SetComposit(){SetComposit(false);}
		public virtual void SetComposit(bool straight){}
		//中に複数ある型判定正直やめて欲しいね。
		public IceImage[] InDatas()
		{
			List<IceImage> li=InDataList();
			var arr=li.ToArray();
			return arr;
		}
		public List<IceImage> InDataList(bool reverse=false)
		{
			// A bank yields its direct children, all of which must be IceImage or an exception is
			// thrown; any other image yields a one-item list of itself, so reverse only matters
			// for banks.
			if(this is IceBank){
				List<IceData> dt=((IceBank)this).Datas;
				List<IceImage> li=new List<IceImage>();//あとでArrayにする事になるのだけどね
				foreach(IceData d in dt){
					if(d is IceImage==false)throw new Exception();//無いと思われる
					li.Add((IceImage)d);
				}
				if(reverse)li.Reverse();
				return li;
			}
			else return new List<IceImage>(){this};//image=1listを返す
		}
		public List<IceImage> InObjects()
		{
			List<IceImage> li=new List<IceImage>();//お先の配列
			IceImage[] ie=InDatas();//脇から
			List<IceImage> subList;
			// Recurses depth-first through nested banks, flattening them into their leaf images in
			// order; a non-bank image returns just itself.
			foreach(IceData d in ie){
				if(d is IceBank){
					subList=((IceBank)d).InObjects();
					li.AddRange(subList);
				}
				else if(d is IceImage){
					li.Add((IceImage)d);
				}
				else throw new Exception();
			}
			return li;
		}
		//[version]
		public virtual string VerID{get{return null;}set{}}
	}

	public class SetTop:IceImage
	{
		public SetTop(){}
		public SetTop(PsdConvert.LayerData ly){InfoSet(ly, false);}
		public SetTop(IceData data){InfoSet(data, false);}
	}







	#region ▽操作コントロールクラス
	/// <summary>
	/// mousedから出てくるpos情報add zoom情報plusdさせたい
	/// </summary>
	public class PosData:IceData
	{
		Pos pos;
		public override Pos Pos{get{return pos;}set{pos=value;}}
		public override bool Clip{get{return clip;}set{clip=value;}}
		public override bool AllClip{get{return true;}}
		/// <summary>
		/// Clip starts true here, unlike the base class, and AllClip is always true.
		/// </summary>
		bool clip=true;

		public PosData(Pos p){
			pos=p;
		}
		public PosData(Pos p,bool thisclip){
			pos=p;
			clip=thisclip;
		}

		#region ▽clip計算
		public override void ClipOperate(IceData target)
		{
			// Locked targets stay in place; otherwise the target's Pos is set to its current Pos
			// plus this offset.
			if(target.PosLock)return;
			target.Pos=target.Pos.Plus(pos);
		}
		#endregion
	}

	/// <summary>
	/// 単色描画するだけの依頼書的な何か
	/// </summary>
	public class ColorData:IceData
	{
		public override bool Clip{get{return clip;}set{clip=value;}}
		Color color;bool clip=true;

		public ColorData(Color c){
			color=c;
		}
		public ColorData(Color c,bool clip){
			color=c;
			this.clip=clip;
		}

		#region ▽clip計算
		public override void ClipOperate(IceData target)
		{//スルー！
		}
		#endregion
	}
	#endregion




}
