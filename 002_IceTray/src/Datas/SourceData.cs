/*
 * Keeps up to three source paths in fixed slots indexed by Srole (0 Read, 1 Work, 2 Proxy), plus
 * which slot is active and which, if any, is the work slot. Source_Write2 and Source_Read2 store
 * this as a tagged block inside a save file, with paths written and read through SaveLoad relative
 * to that file. SourceView pops up an ScViewPanel that edits the slots, active choice and work
 * choice directly on this object. Drawing paints both the small three-square indicator and the
 * panel's larger squares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using IceTray.Files;
using GeneralO;

namespace IceTray.Datas
{
internal class SourceData
{
	/// <summary>
	/// Values 0–2 index Pathes; Last (3) lies outside the array and serves only as the "no work
	/// slot" value of Worker.
	/// </summary>
	enum Srole { Read,Work,Proxy,Last }
	public string ActivePath
	{
		get { return Pathes[(int)Active]; }
		set { Pathes[(int)Active] = value; }
	}

	/// <summary>
	/// Starts as Last, so WorkPath falls back to the active slot until a work slot is chosen.
	/// </summary>
	Srole Worker = Srole.Last;
	public string WorkPath
	{
		get
		{
			// e.g. Active = Proxy with Worker = Last returns Pathes[2]; Worker = Work returns
			// Pathes[1] whichever slot is active.
			if (Worker != Srole.Last) { return Pathes[(int)Worker]; }
			return Pathes[(int)Active];
		}
	}
	/// <summary>
	/// A null value clears the Work slot's path but leaves Worker unchanged.
	/// </summary>
	public void WorkSet(string value)
	{
		Pathes[1] = value;
		if (value != null) { Worker = Srole.Work; }
	}

	/// <summary>
	/// Starts as Read (0), so an object built from a string reads that path.
	/// </summary>
	Srole Active;
	public void ProxySet(string value)
	{
		Pathes[2] = value;
		if (value != null) { Active = Srole.Proxy; }
	}
	public string ProxyPath
	{
		set
		{
			Pathes[2] = value;
			if (value != null) { Active = Srole.Proxy; }
		}
	}

	string[] Pathes = new string[3];

	public SourceData() { }
	public SourceData(string st) { Pathes[0] = st; }

	#region ---FILE

	/// <summary>
	/// Writes only non-default state: Active when not 0, the work slot under the tag "Reader" when
	/// not Last, and each non-null path under its slot tag, with PathWrite storing it relative to
	/// load.
	/// </summary>
	public static void Source_Write2(StreamWriter sw, SourceData src,string load)
	{
		sw.WriteLine("Source---");
		int ix = (int)src.Active;
		if(ix != 0)
		{
			sw.WriteLine("Active");
			sw.WriteLine(ix.ToString());
		}

		if(src.Worker != Srole.Last)
		{
			sw.WriteLine("Reader");
			sw.WriteLine(((int)src.Worker).ToString());
		}
		for (int i = 0; i < src.Pathes.Length; i++)
		{
			if (src.Pathes[i] == null) { continue; }
			string mode = "Unknown";
			if (i == 0) { mode = "First"; }
			else if (i == 1) { mode = "Second"; }
			else if (i == 2) { mode = "Third"; }
			sw.WriteLine(mode);
			string path = src.Pathes[i];
			SaveLoad.PathWrite(sw, load, path);
		}
		sw.WriteLine("SourceEnd---");
	}
	/// <summary>
	/// A new object supplies Read and Last when the Active or Reader tags are missing; a number
	/// that fails to parse keeps the earlier value. Reading stops at the end tag or end of stream.
	/// </summary>
	public static SourceData Source_Read2(StreamReader sr,string load)
	{
		SourceData src = new SourceData();
		for(string ln = sr.ReadLine(); ln != null; ln = sr.ReadLine())
		{
			if (ln == "Active")
			{
				try { src.Active = (Srole)int.Parse(sr.ReadLine()); }
				catch { }
			}
			if (ln == "Reader")
			{
				try { src.Worker = (Srole)int.Parse(sr.ReadLine()); }
				catch { }
			}
			// "Work" is also accepted for slot 0 and "Read" for slot 1, besides the tags
			// Source_Write2 writes.
			if (ln == "First" || ln == "Work") { src.Pathes[0] = SaveLoad.PathRead(sr, load); }
			if (ln == "Second" || ln=="Read") { src.Pathes[1] = SaveLoad.PathRead(sr, load); }
			if (ln == "Third") { src.Pathes[2] = SaveLoad.PathRead(sr, load); }
			if (ln == "SourceEnd---") { break; }
		}
		return src;
	}
	#endregion

	public void CubeDraw(Graphics g, Rectangle rect) { Drawing.Minis(g, rect, Pathes, (int)Active, (int)Worker); }

	/// <summary>
	/// Hosts a new ScViewPanel in a drop-down below rect, which is in ctrl's client coordinates;
	/// edits in the panel change this object at once.
	/// </summary>
	public void SourceView(Rectangle rect, Control ctrl)
	{
		ScViewPanel sp = new ScViewPanel(this);
		Panel pn = new Panel();
		sp.Parent = pn;
		ToolStripControlHost ts = new ToolStripControlHost(pn);
		ts.Margin = Padding.Empty;
		ts.Padding = Padding.Empty;
		ts.Padding = new Padding(2);
		ts.BackColor = SystemColors.Control;
		ToolStripDropDown ms = new ToolStripDropDown();
		ms.Margin = Padding.Empty;
		ms.Padding = Padding.Empty;

		ms.Items.Add(ts);

		ms.BackColor = Color.Blue;
		// e.g. rect (10,20,40,12) gives (5,35) before conversion to screen coordinates.
		Point pt = new Point(rect.Left - 5,rect.Bottom + 3);
		pt = ctrl.PointToScreen(pt);
		ms.Show(pt);
	}

	public void testshow()
	{
		ScViewPanel sp = new ScViewPanel(this);
		MockForm mo = new MockForm(sp);
		mo.Show();
	}
	/// <summary>
	/// The first item sets the cross cursor when clicked; the menu is shown through
	/// Extend_Cms.Show_MouseDif.
	/// </summary>
	public void testshow2()
	{
		ContextMenuStrip cms = IceForm.ClearMenu;

		ToolStripMenuItem tsm = new ToolStripMenuItem("テストメニュー");
		tsm.Click += (a, b) =>
			{
				Cursor.Current = Cursors.Cross;
			};
		ToolStripMenuItem tsm2 = new ToolStripMenuItem("テストメニュー");
		tsm2.Click += (a, b) =>
			{
			};
		cms.Items.AddRange(new ToolStripMenuItem[] { tsm,tsm2 });
		Extend_Cms.Show_MouseDif(cms);
	}

	#region ---VIEW
	/// <summary>
	/// Editor for one SourceData: three squares for the slots, an arrow under the selected one, and
	/// buttons acting on the selected slot.
	/// </summary>
	class ScViewPanel:UserControl
	{
		SourceData body;
		SourceData.ScRect[] rects;
		Button btWork;
		/// <summary>
		/// RectsSet needs body, and SelectRefresh needs btWork from PartsSet; the arrow field
		/// exists before the constructor body runs.
		/// </summary>
		public ScViewPanel(SourceData src)
		{
			body = src;
			this.Size = new Size(200, 150);
			RectsSet();
			PartsSet();
			arrow.Parent = this;
			SelectRefresh();
		}
		void RectsSet()
		{
			int x = 3;
			int y = 3;
			rects = new SourceData.ScRect[3];
			for (int i = 0; i < rects.Length; i++)
			{
				var sr = new SourceData.ScRect();
				sr.Parent = this;
				sr.Left = x; sr.Top = y;
				sr.MouseDown += Source_MouseDown;
				sr.DoubleClick += Source_MouseDoubleDown;
				rects[i] = sr;
				// Squares are 30 wide, so they sit at x = 3, 36 and 69.
				x += (int)(sr.Width * 1.1f);
			}
			RectsRefresh();
		}

		SelectArrow arrow = new SelectArrow();
		void PartsSet()
		{
			int x = 3;
			int y = 50;
			// First row at y 50 (Active at x 3, delete at x 73); the work toggle sits below at y
			// 80.
			var bt = ButtonSet(x, y, "Active", ()=>ActiveBT());
			x = bt.Right;
			bt = ButtonSet(x, y, "削除", () => DeleteBT(),70);
			y = bt.Bottom;
			x = 3;
			bt = ButtonSet(x, y, "Work指定", ()=>ReadBT(),100);
			btWork = bt;
		}
		Button ButtonSet(int x,int y,string name, Action act,int w = 70)
		{
			Button bt = new Button();
			bt.Parent = this;
			bt.Text = name;
			bt.Left = x; bt.Top = y;bt.Width = w;bt.Height = 30;
			bt.Click += (a,b)=>
				{
					act();
				};
			return bt;
		}

		void Source_MouseDown(object sender, MouseEventArgs e)
		{
			ScRect sc = sender as ScRect;
			if (sc == null) { return; }
			if (e.Button == MouseButtons.Left)
			{
				MouseDown_Left(sc);
			}
			else if (e.Button == MouseButtons.Right) { }
		}
		SourceData.Srole selecter;
		void MouseDown_Left(ScRect click)
		{
			int num = Array.IndexOf(rects, click);
			if (num < 0) { return; }
			// A single click only moves the selection and shows the file name; a double-click
			// changes the active slot.
			selecter = (Srole)num;
			SelectRefresh();
			FileNameShow();
		}
		void Source_MouseDoubleDown(object sender, EventArgs e)
		{
			ScRect sc = sender as ScRect;
			if (sc == null) { return; }
			int num = Array.IndexOf(rects, sc);
			if (num < 0) { return; }
			body.Active = (Srole)num;
			RectsRefresh();
		}
		/// <summary>
		/// Sets On for the active slot, WorkOn for the work slot (none when Worker is Last) and
		/// Empty for a null path, then calls IceForm.ReFree.
		/// </summary>
		void RectsRefresh()
		{
			for (int i = 0; i < rects.Length; i++)
			{
				var rc = rects[i];
				rc.On = ((int)body.Active == i);
				rc.WorkOn = ((int)body.Worker == i);
				rc.Empty = (body.Pathes[i] == null);
				rc.Invalidate();
			}
			IceForm.ReFree(OnView.ViewReflect.Freeze);
		}
		/// <summary>
		/// The work button caption depends on whether the selected square is the work slot.
		/// </summary>
		void SelectRefresh()
		{
			var sl = rects[(int)selecter];
			arrow.Top = sl.Bottom;
			arrow.Left = sl.Left;
			arrow.Invalidate();
			if (sl.WorkOn) { btWork.Text = "Work解除"; }
			else { btWork.Text = "Work指定"; }
		}
		void ActiveBT()
		{
			body.Active = selecter;
			RectsRefresh();
		}
		void ReadBT()
		{
			// Choosing the current work slot again sets Worker back to Last.
			if (selecter == body.Worker) { body.Worker = Srole.Last; }
			else { body.Worker = selecter; }
			RectsRefresh();
			SelectRefresh();
		}
		/// <summary>
		/// Clears only the path; Active and Worker may still point at the emptied slot.
		/// </summary>
		void DeleteBT()
		{
			int i = (int)selecter;
			body.Pathes[i] = null;
			RectsRefresh();
		}
		void FileNameShow()
		{
			int i = (int)selecter;
			var text = FileText(i,body.Pathes[i]);
			IceForm.State.Text = text;
		}
		/// <summary>
		/// e.g. index 1 with path C:\a\b.png gives "2:b.png"; a null path gives "---".
		/// </summary>
		string FileText(int index, string path)
		{
			if (path != null)
			{
				string fl = Path.GetFileName(path);
				string lst = (index + 1).ToString() + ":" + fl;
				return lst;
			}
			return "---";
		}

	}//ScViewPanel
	class ScRect : UserControl
	{
		public ScRect()
		{
			this.DoubleBuffered = true;
			this.Size = new Size(30, 30);
			Paint += new PaintEventHandler(SourceRect_Paint);
		}
		public bool On;
		public bool WorkOn;
		/// <summary>
		/// Starts true so a square drawn before RectsRefresh shows as empty.
		/// </summary>
		public bool Empty = true;
		void SourceRect_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			Drawing.BigOne(g, this, rect);
		}
	}//ScRect
	class SelectArrow:UserControl
	{
		public SelectArrow()
		{
			this.Size = new Size(30, 12);
			Paint += new PaintEventHandler(SourceRect_Paint);
		}
		void SourceRect_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			Drawing.DrawArrow(g, rect);
		}
	}//SelectArrow
	static class Drawing
	{
		readonly static Brush BrActive = new SolidBrush(Color.OrangeRed);
		readonly static Brush BrNotnull = new SolidBrush(Color.Black);
		readonly static Pen PnWork = new Pen(Color.OrangeRed);
		readonly static Brush BrWork = new SolidBrush(Color.Yellow);
		readonly static Pen PnBlack = new Pen(Color.Black);
		readonly static Pen PnGray = new Pen(Color.Gray);
		readonly static Brush BrLGray = new SolidBrush(Color.Gray);
		readonly static Brush BrOrange = new SolidBrush(Color.OrangeRed);

		internal static void Minis(Graphics g, Rectangle rect, string[] pathes,int anum,int wnum)
		{
			// Squares are 12 pixels or the rect height if smaller, bottom-aligned; e.g. height 8
			// gives squares at x, x+8 and x+16.
			int wd = Math.Min(12, rect.Height);
			int xx = rect.X;
			int yy = rect.Bottom-wd;
			for (int i = 0; i < 3; i++)
			{
				DrawOne(g, new Rectangle(xx, yy, wd, wd),pathes[i] != null,
					i==anum,i==wnum,false);
				xx += wd;
			}
		}
		internal static void BigOne(Graphics g, ScRect sender, Rectangle target)
		{
			g.DrawRectangle(PnGray, target);
			DrawOne(g, target, !sender.Empty, sender.On, sender.WorkOn,true);
		}

		/// <summary>
		/// Active slots are filled black; otherwise small squares are outlined black and big ones
		/// filled gray; empty slots are blank when small and outlined gray when big. The orange-red
		/// active dot takes precedence over the yellow work dot.
		/// </summary>
		static void DrawOne(Graphics g,Rectangle target,bool notNull,bool isActive,bool forWork,bool isBig)
		{
			if (notNull)
			{
				if (isActive) { g.FillRectangle(BrNotnull, target); }
				else if (!isBig) { g.DrawRectangle(PnBlack, target); }
				else { g.FillRectangle(BrLGray, target); }
			}
			else if(isBig)
			{
				g.DrawRectangle(PnGray, target);
			}
			target.Width -= 1;target.Height -= 1;
			if (isActive)
			{
				g.FillEllipse(BrActive, target);
			}
			else if(forWork)
			{
				g.FillEllipse(BrWork, target);
				g.DrawEllipse(PnWork, target);
			}
		}

		/// <summary>
		/// The 29×11 rect of SelectArrow gives apex (14,0) and base (7,11) to (22,11).
		/// </summary>
		internal static void DrawArrow(Graphics g, Rectangle target)
		{
			int ch = target.Width / 2;
			int wd = target.Width / 4;
			Point[] pts = new Point[3];
			pts[0] = new Point(target.Left + ch, target.Top);
			pts[1] = new Point(target.Left + wd, target.Bottom);
			pts[2] = new Point(target.Right - wd, target.Bottom);

			g.FillPolygon(BrOrange, pts);
		}
	}//ScRect/SArrow/Drawing
	#endregion
}//SourceData
}//namespace
