using System.Linq;
using IceTray.Rawser;
using System.Windows.Forms;
using IceTray.Datas;
using IceTray.Rawser.Analyze;
using IceDatas;
using IceTray.Images;
using System.IO;
using IceTray.Act;

namespace IceTray.Raws.Joint.Table
{
	/// <summary>
	/// BoxTable で使用するJoinRawsの構成アイテムで
	/// MainCube と SpritCube の塊 
	/// 
	/// CubeBox は JointRow の行であり
	/// CubeBox の JoinRow自体は一行
	/// </summary>
	class CubeBox : JointRaw_Row
	{
		#region プロパティ

		/// <summary>
		/// 大きさ(CubeBoxのサイズは保存されない)
		/// オブジェクト底辺の大きさで表現
		/// </summary>
		public override int Len
		{
			// The getter is inherited, but the setter only resizes the first cube, so the box size
			// is not stored on the box itself.
			get { return base.Len; }
			set
			{
				//JoinRaw内の最初のCubeを変更
				RawBar jcopy = JoinRaws.FirstOrDefault();
				if (jcopy != null)
				{
					jcopy.Len = value;
				}
			}
		}

		/// <summary>
		/// ヘッダー表記が必要か
		/// </summary>
		protected override bool IsNumberDraw
		{
			get
			{
				if (!Open) return false;

				//通常表示でなければ表記しない
				if(!IsNormal)return false;
				return true;
			}
		}


		/// <summary>
		/// 箱部分は縦方向に並べる
		/// </summary>
		public override bool IsParallelRaw { get { return true; } }

		/// <summary>
		/// Cubeを逆順に出力(縦棒から)
		/// </summary>
		protected override bool ReadReverse { get { return true; } }

		/// <summary>
		/// 常にON
		/// </summary>
		public override bool OneCubePakkage { get { return true; } }

		/// <summary>
		/// 常にOFF
		/// </summary>
		public override bool ReadFromUnderUnder { get { return false; } }
		
		/// <summary>
		/// 交差を取る時に加算する位置を計算する
		/// </summary>
		protected override bool IsCrossGetAddPos { get { return true; } }

		#endregion



		protected override bool RawCheck(RawBar rw)
		{
			//BoxCube は Mainモード
			if (rw.GetType() == typeof(MainCube))
			{
				return true;
			}
			//SpritCube も可
			else if (rw.GetType() == typeof(SpritCube))
			{
				return true;
			}
			return false;
		}


        #region コンストラクタ

		/// <summary>
		/// 普通
		/// </summary>
		public CubeBox()
		{
				AddJoinn(new MainCube());
		}

		/// <summary>
		/// MainCubeを直に置くコンストラクタ
		/// </summary>
		/// <param name="cb"></param>
		public CubeBox(MainCube cb)
		{
			AddJoinn(cb);
		}
        #endregion



		#region 保存読み込み

		public CubeBox(StreamReader sr, string path)
		{
			Raw_Load(sr,path,false,false);
		}

		#endregion

		/// <summary>
		/// 箱Cube の変更メニュー
		/// </summary>
		/// <param name="cms"></param>
		/// <param name="f"></param>
		public override void CompoMenusAdd(ContextMenuStrip cms, int f)
		{
			//先頭行の変更
			ToolStripMenuItem ts = new ToolStripMenuItem("変換");
			MenuRM.StatesChange(ts.DropDownItems, this);
			cms.Items.Add(ts);
		}

		/// <summary>
		/// 増やしたり減らすメニュー
		/// </summary>
		/// <param name="cms"></param>
		public void MenuAdd_CubeAdd(ContextMenuStrip cms)
		{
			//減らすのはBOXで一つの時はできないので
			int cubeBg = JoinRaws.Count - 1;
			if (cubeBg > 0)
			MenuRM.Erase(cms, this, JoinRaws[cubeBg],"減らす");

			ToolStripMenuItem add = new ToolStripMenuItem("増やす");
			cms.Items.Add(add);
			add.Click += (a, b) =>
			{
				MainCube bar = new MainCube();
				// New cubes copy the current size so the column stays even.
				bar.Len = Len;//BoxCubeの大きさも踏襲する
				ActRigger.AddBottom(this, bar);
			};
		}
	}
}
