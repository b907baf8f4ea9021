/*
 * Holds a stack of NewLine rows, starting with one, and reports the first row's length as its own;
 * the Len setter is ignored. The top menu toggles Open, appends a NewLine at the bottom through
 * ActRigger, and adds source items. Its Compo is a lazily created CompoLine_Cubes with cube height
 * 20.
 */
using System.Windows.Forms;


using IceTray.Act;
using IceTray.Raws.Joint;

namespace IceTray.Raws.Test
{
	internal class LineTray : JointRaw_Row
	{
		public override bool IsParallelRaw { get { return true; } }

		public override int Len { get{
				return TopLine.Len; 
			}
			set{}
		}

		public override string TopName { get { return "   Lines"; } }

		protected override bool RawCheck(RawBar rw)
		{
			// The exact type check admits NewLine itself but rejects subclasses such as ChildLine
			// and SpritCube.
			if(rw.GetType()==typeof(NewLine))return true;
			return false;
		}


		public override CompoLine Compo
		{
			get
			{
				if (compo == null)
				{
					compo = new CompoLine_Cubes(this);
				}
				return compo;
			}
		}

		public NewLine TopLine
		{
			get 
			{
				// Relies on the constructor's NewLine still being at index 0; otherwise the as
				// cast yields null.
				return JoinRaws[0] as NewLine; 
			}
		}



		public LineTray()
		{
			AddJoinn(new NewLine());


		}
		#region[イベント]
		public override void TopMenusAdd(ContextMenuStrip cms)
		{
			ToolStripMenuItem tsm1 = new ToolStripMenuItem("オープン");
			if (Open) tsm1.Text = "クローズ";
			cms.Items.Add(tsm1);
			tsm1.Click += (a, b) => { Open = !Open; };
			cms.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem tsm2 = new ToolStripMenuItem("ライン追加");
			cms.Items.Add(tsm2);
			tsm2.Click += (s, e) =>
			{
				ActRigger.AddBottom(this, new NewLine());
			};
			cms.Items.Add(new ToolStripSeparator());

			MenuRS.Source(cms, this, false);

		}
		#endregion

	}

	internal class CompoLine_Cubes : CompoLine
	{
		NewLine RefLine
		{
			get
			{
				// Throws unless the parent is a LineTray.
				LineTray lt = Parent as LineTray;
				if (lt != null) return lt.TopLine;
				throw new System.Exception();
			}
		}

		public CompoLine_Cubes(RawBar rw) : base(rw)
		{
			CubeH = 20;
		}

	}
}
