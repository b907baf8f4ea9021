/*
 * Draws one palette as a grid of columns (ColorRowLine entries, with narrower border columns) by
 * color rows, under a group band and a header band and beside a row-name column, and turns mouse,
 * drag-and-drop and context-menu input into edits of MyData. GetXYPoint converts pixels to (line,
 * row) cells, where row -2 is the group band, -1 the header band and -3 a miss, and GetDrawX,
 * GetDrawY and GetWidth convert back for painting and sizing. A press stores its cell in CPoint,
 * which later double-clicks, drops and menus read. Drags carry a wrapped line, a Color or a name
 * string between views. Cell, name and line edits go through the ac* methods, which change MyData,
 * resize the control and record an undo step on parentCtrl unless called with fromUndo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Utility.Forms;

using ColorPick.PalletDatas;
using ColorPick.PalletDatas.Group;

namespace ColorPick.ViewForm
{
	//====================================

	class OnePalletView : UserControl
	{
		//--------------

		PalletViewControl parentCtrl;

		/// <summary>
		/// Grid cell (X = line/column index, Y = row) from the last press or drop; double-click,
		/// the context menu and acColorSet_Prepare(Color) read it later. The -5 start lies outside
		/// every range the handlers accept.
		/// </summary>
		Point CPoint = new Point(-5, -5);
		/// <summary>
		/// Highlighted cell drawn by Paint_ClickPoint; set through VPoint so it repaints.
		/// </summary>
		Point vPoint = new Point(-5, -5);
		/// <summary>
		/// Cell under the cursor while a line is dragged over the control, refreshed by
		/// DragTimer_Tick and read by Paint_Sub.
		/// </summary>
		Point OnPoint = new Point(-5, -5);
		/// <summary>
		/// Group-band selection as (first column, column count); a negative X means nothing is
		/// selected, and Paint_ClickPoint then draws nothing for the band.
		/// </summary>
		Point GSerect = new Point(-1, 0);
		/// <summary>
		/// Copy of GSerect taken at the group-band press; Group_MouseMove stretches GSerect from
		/// this anchor.
		/// </summary>
		Point MSerect = new Point(-1, 0);

		/// <summary>
		/// Layout in pixels: cell columns are BoxW wide and border columns borderW, rows are BoxH
		/// high with ReactSpace extra below row 0, the group band is GroupH and the header band
		/// HeadH high across the top, and NameW is the row-name column at the left.
		/// </summary>
		readonly int BoxW = 28;
		readonly int BoxH = 23;
		readonly int borderW = 16;
		readonly int ReactSpace = 5;
		readonly int GroupH = 13;
		readonly int HeadH = 11;
		readonly int NameW = 60;

		readonly Pen ThePen = new Pen(Color.Black);
		readonly Brush BlackBr = new SolidBrush(Color.Black);
		readonly Font NameFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
		readonly Font GroupFont = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Regular);

		readonly Pen ActivePen1 = new Pen(Color.LightGreen, 2);
		readonly Pen ActivePen2 = new Pen(Color.Red, 2);

		readonly Brush LineOnBrush = new SolidBrush(Color.FromArgb(80, Color.Red));
		readonly Brush GroupActiveBrush = new SolidBrush(Color.FromArgb(60, Color.Red));
		readonly Brush HeadBrush = new SolidBrush(Color.FromArgb(50, Color.Orange));
		readonly Brush HeadActiveBrush = new SolidBrush(Color.FromArgb(100, Color.Lime));

		public PalletData MyData;
		public Button BtSave;

		/// <summary>
		/// Set by GetXYPoint when called with sideCheck: whether the cursor is in the left 30% or
		/// the right 25% of a column at a group side. LineCatch and Paint_Sub use them to place a
		/// dropped line.
		/// </summary>
		bool LeftHelf = false;
		bool RightHelf = false;
		PalletGroup activeGroup = null;

		/// <summary>
		/// Press position and payload for a pending drag, set by __DragPrepare and read by
		/// PalletOperater_MouseMove.
		/// </summary>
		Point mPoint;
		object mObject;
		/// <summary>
		/// Polls the cursor during a line drag over this control; created on DragEnter and disposed
		/// when MoveLineMode is cleared.
		/// </summary>
		Timer DragTimer;

		/// <summary>
		/// Line currently dragged over this control; non-null means MoveLineMode is on.
		/// </summary>
		ColorRowLine MoveLine;

		/// <summary>
		/// While true SizeChange does nothing, so acLineMove can delete and reinsert a line with a
		/// single resize afterwards.
		/// </summary>
		bool sizechangeStop;

		public Point VPoint
		{
			set
			{
				// Moving the highlight off the group band drops the group selection; while it
				// stays on the band (Y == -2) the selection is kept so it can be extended.
				if (value.Y != -2)
					GSerect = new Point(-1, 0);

				vPoint = value;
				this.Invalidate();
			}
			get
			{
				return this.vPoint;
			}
		}

		//---------------------------

		public OnePalletView(PalletData pt, PalletViewControl par)
		{
			//------------
			BorderStyle = BorderStyle.FixedSingle;
			this.DoubleBuffered = true;

			MyData = pt;
			// Sizing needs only MyData, so it can run before parentCtrl and the handlers are set.
			SizeChange();

			__ButtonSetting();
			//------------
			parentCtrl = par;
			this.Paint += PalletOperater_Paint;

			this.AllowDrop = true;
			this.DragEnter += PalletOperater_DragEnter;
			this.DragDrop += PalletOperater_DragDrop;
			this.DragLeave += PalletOperater_DragLeave;

			this.DoubleClick += PalletOperater_DoubleClick;
		}

		private void __ButtonSetting()
		{
			// Exposed as BtSave and not added to this control's Controls; clicking it passes
			// MyData to the static PalletData.LineSave.
			this.BtSave = new Button();
			BtSave.Text = "保存";
			BtSave.Width = 60;
			BtSave.Height = 40;
			BtSave.Click += bt_Click;
		}

		private void bt_Click(object sender, EventArgs e)
		{
			ColorPick.PalletDatas.PalletData.LineSave(this.MyData);
		}
		//----------------------------------



		#region |--Mouse--|

		/// <summary>
		/// マウス押下処理
		/// </summary>
		/// <param name="e"></param>
		/// <returns>グリッド選択だったらtrue</returns>
		public bool MouseDown_Allow(MouseEventArgs e)
		{
			// This method is not subscribed to MouseDown in this class; the caller forwards the
			// event. The hit cell is stored first because every branch, and later double-clicks
			// and menus, read CPoint. Group-band presses go to MouseDown_Group for any button.
			// Only a left press can return true, and that moves the highlight to the pressed cell.
			CPoint = GetXYPoint(e.X, e.Y);
			bool rt = false;

			if (CPoint.Y == -2)
			{
				MouseDown_Group(e);
			}
			else if (e.Button == MouseButtons.Left)
			{
				rt = MouseDown_Left(e);
			}
			else if (e.Button == MouseButtons.Right)
			{
				MouseDown_Right(e);
			}

			if (rt)
				this.VPoint = CPoint;

			return rt;
		}

		/// <summary>
		/// 左クリック
		/// </summary>
		/// <param name="e"></param>
		/// <returns>グリッドを選択だったらTrue</returns>
		private bool MouseDown_Left(MouseEventArgs e)
		{
			// A press on a real line's header (Y == -1) arms a drag of that line. A press anywhere
			// else with a column index of 0 or more counts as a selection without a drag. A header
			// press on the trailing column beyond the last line returns false.
			if (CPoint.Y != -2)
			{
				if (CPoint.Y == -1)
				{
					if (-1 < CPoint.X && CPoint.X < this.MyData.LinesCount())
					{
						__DragPrepare(this.MyData.Lines[CPoint.X], e);
						return true;
					}
				}
				else if (-1 < CPoint.X)
					return true;
			}
			return false;
		}

		/// <summary>
		/// 右クリック
		/// </summary>
		/// <param name="e"></param>
		private void MouseDown_Right(MouseEventArgs e)
		{
			// A right press on a cell arms a drag of its on-screen color, and on a real header a
			// drag of the line name. A null name is sent as an empty string, which the drop
			// handler turns back into null. __DragPrepare also hooks MouseUp, so releasing without
			// moving opens the context menu.
			int x = CPoint.X;
			int y = CPoint.Y;
			if (-1 < y && -1 < x)
			{
				Color dog = MyData.GetColor(x, y, true);
				__DragPrepare(dog, e);
				return;
			}
			else if (y == -1 && -1 < x && x < MyData.Lines.Count)
			{
				string ns = this.MyData.Lines[x].Name ?? "";
				__DragPrepare(ns, e);
				return;
			}
			// Elsewhere no drag is armed; only the release hook is added so the menu still opens.
			this.MouseUp += PalletOperater_MouseUp;
		}

		//-----------------

		private void __DragPrepare(object obj, MouseEventArgs e)
		{
			// Lines are wrapped so the drop side can recognise a line drag by the type
			// WrapperCRLine.
			if (obj is ColorRowLine)
				obj = new WrapperCRLine((ColorRowLine)obj);

			this.mObject = obj;
			this.mPoint = new Point(e.X, e.Y);

			this.MouseMove += PalletOperater_MouseMove;
			this.MouseUp += PalletOperater_MouseUp;
		}
		//移動距離によるドラッグ始動判定
		void PalletOperater_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only once the cursor has moved more than 10 px on either axis from the
			// press. For example, a press at (40, 30) and a move to (45, 41) start it because |30
			// - 41| = 11. Both click handlers are removed first, so the click path ends.
			int x = this.mPoint.X - e.X;
			int y = this.mPoint.Y - e.Y;

			if (10 < Math.Abs(x) || 10 < Math.Abs(y))
			{
				this.MouseMove -= PalletOperater_MouseMove;
				this.MouseUp -= PalletOperater_MouseUp;
				if (mObject == null)
					return;

				this.VPoint = CPoint;
				this.DoDragDrop(mObject, DragDropEffects.All);
			}
		}
		//ドラッグ無し（クリック）
		private void PalletOperater_MouseUp(object sender, MouseEventArgs e)
		{
			// A release without a drag: the right button highlights the pressed cell and opens the
			// menu built from CPoint. All three temporary handlers are then removed; removing one
			// that was never added has no effect.
			if (e.Button == MouseButtons.Right)
			{
				this.VPoint = CPoint;
				this.ClickMenuShow();
			}

			this.MouseMove -= PalletOperater_MouseMove;
			this.MouseUp -= PalletOperater_MouseUp;
			this.MouseMove -= Group_MouseMove;
		}

		void PalletOperater_DoubleClick(object sender, EventArgs e)
		{
			// Acts on the cell from the preceding press. The group band selects the group under
			// the column, a real header opens the rename dialog, and a cell opens the parent's
			// color pick form with the on-screen color.
			int x = this.CPoint.X;
			int y = this.CPoint.Y;
			if (-1 < x)
			{
				if (y == -2)
				{
					this.DoubleClick_Group(x);
					return;
				}
				if (y == -1)
				{
					if (x < MyData.LinesCount())
						this.acNameChange(x);
				}
				else if (-1 < y)
				{
					Color col = this.MyData.GetColor(x, y, true);
					parentCtrl.ColorPickFormShow(col, true);
				}
			}
		}
		#endregion
		#region |--Group Function--|

		private void MouseDown_Group(MouseEventArgs e)
		{
			int x = CPoint.X;

			// A press outside the current selection [X, X+Y) starts a new one-column selection; a
			// press inside keeps it. For example, with GSerect (3, 2), pressing column 4 keeps it
			// and pressing column 5 resets it to (5, 1).
			if (this.GSerect.X - 1 >= x || x >= this.GSerect.X + this.GSerect.Y)
			{
				this.GSerect = new Point(x, 1);
			}

			// The selection at press time becomes the anchor for Group_MouseMove.
			this.MSerect = this.GSerect;
			this.MouseMove += Group_MouseMove;
			this.MouseUp += PalletOperater_MouseUp;

			this.VPoint = this.CPoint;
		}
		private void Group_MouseMove(object sender, MouseEventArgs e)
		{
			int x = GetXYPoint(e.X, e.Y).X;
			this.CPoint.X = x;

			// The new selection spans the anchor and the current column: the start is the smaller
			// of the two and the inclusive end the larger. With anchor (3, 2), covering columns 3
			// and 4, the cursor on column 1 gives (1, 4) and the cursor on column 6 gives (3, 4).
			int tmpX = MSerect.X;
			int tmpW = MSerect.X + MSerect.Y - 1;

			int newX = Math.Min(x, tmpX);
			int newW = Math.Max(tmpW, x);

			// Repaints only when the span actually changes.
			if (this.GSerect.X != newX || this.GSerect.X + this.GSerect.Y - 1 != newW)
			{
				this.GSerect.X = newX;
				this.GSerect.Y = newW - newX + 1;

				this.Invalidate();
			}

		}

		private void DoubleClick_Group(int x)
		{
			// Double-clicking the band selects the span of the group at that column; with no group
			// there, activeGroup is cleared and GSerect is left as it is.
			PalletGroup pg = this.MyData.Groups.GetActive(x);
			if (pg == null)
				this.activeGroup = null;
			else
			{
				this.activeGroup = pg;
				this.GSerect = new Point(pg.Start, pg.Len);
			}

			this.Invalidate();
		}

		#endregion


		#region |--DragDrop--|
		private void PalletOperater_DragEnter(object sender, DragEventArgs e)
		{

			// Only wrapped lines, colors and strings are accepted. For a line, the dragged line is
			// kept in MoveLine and a timer starts, so the drop marker tracks the cursor while the
			// drag stays over this control.
			if (e.Data.GetDataPresent(typeof(WrapperCRLine)) ||
				e.Data.GetDataPresent(typeof(Color)) ||
				e.Data.GetDataPresent(typeof(string)))
			{
				if (e.Data.GetDataPresent(typeof(WrapperCRLine)))
				{
					WrapperCRLine wr = (WrapperCRLine)e.Data.GetData(typeof(WrapperCRLine));
					ColorRowLine ln = wr.Line;
					this.MoveLine = ln;

					DragTimer = new Timer();
					DragTimer.Tick += DragTimer_Tick;
					DragTimer.Enabled = true;
					// Ticks once at once, so OnPoint and the half flags are current before the
					// first interval elapses.
					DragTimer_Tick(null, null);
				}

				e.Effect = DragDropEffects.Move;
			}
			else
				e.Effect = DragDropEffects.None;
		}

		private void PalletOperater_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(WrapperCRLine)))
			{
				// The line comes from MoveLine, set on DragEnter, rather than from the drop data.
				ColorRowLine ln = MoveLine;
				if (ln == null)
					return;

				// The drop column is taken without sideCheck, so LeftHelf and RightHelf keep the
				// values from the last DragTimer_Tick, which match the marker Paint_Sub drew.
				Point l = this.PointToClient(Control.MousePosition);
				int x = GetXYPoint(l.X, l.Y).X;
				if (__DropView(x))
				{
					this.LineCatch(ln, x);
					this.SizeChange();
				}

			}
			else
			{
				// A non-line drop moves CPoint to the drop cell. A color lands only on a grid
				// cell, and a string renames only a real line's header.
				Point l = this.PointToClient(Control.MousePosition);
				this.CPoint = GetXYPoint(l.X, l.Y);

				int x = CPoint.X;
				int y = CPoint.Y;

				if (e.Data.GetDataPresent(typeof(Color)))
				{
					if (-1 < x && -1 < y)
					{
						Color dog = (Color)e.Data.GetData(typeof(Color));
						acColorSet_Prepare(x, y, dog);
					}
				}
				else if (e.Data.GetDataPresent(typeof(String)))
				{
					if (y == -1 && -1 < x && x < MyData.Lines.Count)
					{
						string newName = (string)e.Data.GetData(typeof(string));
						if (newName.Length == 0)
							newName = null;
						this.acNameChange(x, newName);
					}
				}
			}
			// Ends line-drag mode for every kind of drop, clearing MoveLine and disposing the
			// timer.
			MoveLineMode = false;
			this.Invalidate();
		}

		private void PalletOperater_DragLeave(object sender, EventArgs e)
		{
			// Leaving the control ends line-drag mode, so the drop marker disappears on the
			// repaint.
			MoveLineMode = false;
			this.Invalidate();
		}

		void DragTimer_Tick(object sender, EventArgs e)
		{
			// Once MoveLine is gone, the tick only disposes its own timer through MoveLineMode.
			if (MoveLine == null)
			{
				MoveLineMode = false;
				return;
			}

			Point l = this.PointToClient(Control.MousePosition);
			// sideCheck refreshes LeftHelf and RightHelf for the column under the cursor.
			this.OnPoint = GetXYPoint(l.X, l.Y, true);

			this.Invalidate();
		}

		private bool MoveLineMode
		{
			set
			{
				// Only clearing is supported: assigning false clears MoveLine and disposes
				// DragTimer, while assigning true throws.
				if (value)
					throw new Exception();
				else
				{
					MoveLine = null;
					if (DragTimer != null)
						DragTimer.Dispose();
				}
			}
			get
			{
				return MoveLine != null;
			}
		}

		//行の移動(xが負の場合は無処理)
		private void LineCatch(ColorRowLine ln, int x)
		{
			if (x < 0)
				return;

			// A drop on the left part of a group side gives no group; otherwise the line takes the
			// group active at the target column. RightHelf moves the target one column right,
			// after that column. The index is capped at LinesCount, so at most the line is
			// appended.
			PalletGroup grp = LeftHelf ? null : MyData.Groups.GetActive(x);

			if (RightHelf) x++;
			if (MyData.LinesCount() < x)
				x = MyData.LinesCount();

			// A line already in this palette is moved; a line dragged from another view is
			// inserted as a ToCopyLine copy, not the dragged instance.
			if (MyData.Lines.Contains(ln))
			{
				int cat = MyData.Lines.IndexOf(ln);
				this.acLineMove(cat, x, grp);
				return;
			}

			ln = ln.ToCopyLine();
			this.acLineInsert(x, ln, grp);
		}

		//LineDragDrop時のドロップ番号が適切かの判定
		private bool __DropView(int L)
		{
			// Decides whether a line drop at column L is shown and accepted. A line from another
			// palette (p == -1) is accepted at any column of 0 or more.
			if (this.MoveLine == null)
				return false;
			if (L < 0)
				return false;

			int p = MyData.Lines.IndexOf(this.MoveLine);

			// Without a half flag, dropping a line on its own column p or on p + 1 leaves it at
			// index p after acLineMove's decrement. Such drops are therefore accepted only under
			// the IsGroupSide and half-flag conditions below. For example, a line at 2 dropped on
			// column 3 without them is refused.
			if (-1 < p)
			{
				//各自移動の場合の不要停止

				if (L == p)
				{
					bool rt = MyData.Groups.IsGroupSide(L, true, false) && this.LeftHelf;
					return rt;
				}

				if (L == p + 1)
				{
					bool rt =
					(
						MyData.Groups.IsGroupSide(L, true, false) && !this.LeftHelf ||
						MyData.Groups.IsGroupSide(L, false, false) && this.RightHelf ||
						MyData.Groups.IsGroupSide(L, false, true)
					);
					return rt;
				}
			}
			return true;
		}
		#endregion



		#region |--Right Click--|

		private void ClickMenuShow()
		{
			ContextMenuStrip cms = new ContextMenuStrip();
			// The item handlers capture x and y when the menu is built, so they act on that cell
			// even if CPoint changes before a click.
			int x = CPoint.X;
			int y = CPoint.Y;
			if (-1 < x)
			{
				//グループ
				if (y == -2)
				{
					// Group items get the current band selection as start and length, plus the
					// pressed column.
					this.MyData.Groups.Menu(cms, this.GSerect.X, this.GSerect.Y, x, this);
				}
				//名前およびフラグ
				if (y == -1)
				{
					this.__HeadMenu(cms, x);
				}
				//数値
				else if (-1 < y)
				{
					ToolStripMenuItem erace = new ToolStripMenuItem("色削除");
					// Erasing sets Color.Empty through the normal color path, so it records an
					// undo step.
					erace.Click += (a, b) => { acColorSet_Prepare(x, y, Color.Empty); };
					cms.Items.Add(erace);
				}
                // The insert items appear on any real or trailing column (x ≤ LinesCount) when the
                // press was on the header or on a cell row.
                int taisei = MyData.LinesCount() + 1;
                if (x < taisei && -2 < y)
                {
                    this.__AddLine(cms, x);
                }
			}
			else
			{
				// A press with a negative X (the name column, left of it, or past the trailing
				// column) gets the palette-wide items: one more row and the view pattern submenu.
				ToolStripMenuItem tsmi = new ToolStripMenuItem("行を増やす");
				tsmi.Click += (a, b) =>
				{
					MyData.MaxChange(true);
					this.SizeChange();
				};
				cms.Items.Add(tsmi);
				this.__ViewPtn(cms);
			}

			// The menu opens at the control's bottom-left corner, not at the cursor.
			cms.Show(this, new Point(0, this.Height));

		}

		/// <summary>
		/// 名前部分を右クリック
		/// </summary>
		/// <param name="x"></param>
		private void __HeadMenu(ContextMenuStrip cms, int x)
		{
			// Rename and delete apply only to real lines; flags are offered only for lines that
			// are not BorderCRL.
			if (-1 < x && x < MyData.LinesCount())
			{
				ToolStripMenuItem rename = new ToolStripMenuItem("名前変更");
				rename.Click += (a, b) => { this.acNameChange(x); };

				ToolStripMenuItem delline = new ToolStripMenuItem("ライン削除");
				delline.Click += (a, b) => { this.acLineDelete(x, this.MyData.Lines[x]); };

				cms.Items.AddRange(new ToolStripMenuItem[] { rename, delline });

				ColorRowLine crl = MyData.Lines[x];
				if (!(crl is BorderCRL))
					__FlagMenu(cms, crl);
			}
		}

		/// <summary>
		/// 右クリックのフラグ系
		/// </summary>
		/// <param name="cms"></param>
		/// <param name="ln"></param>
		private void __FlagMenu(ContextMenuStrip cms, ColorRowLine ln)
		{
			// The caption shows the current alpha, or " - " when AlphaActive is false. NumForm is
			// given the 0..255 range of the byte cast.
			string st = (ln.AlphaActive) ? ln.Alpha.ToString() : " - ";
			ToolStripMenuItem alpha = new ToolStripMenuItem("不透明度(" + st + ")");
			alpha.Click += (a, b) =>
			{
				NumForm nf = new NumForm("数値入力");
				nf.SetMinMax(0, 255);
				int value;
				if (nf.ShowDialog() == DialogResult.OK && nf.TryGet_Num(out value))
					ln.Alpha = (byte)value;
			};

			ToolStripMenuItem cheek = new ToolStripMenuItem("Cheek");
			// Check marks show the flags as they were when the menu was built; each click toggles
			// the flag on the line directly.
			if (ln.CheekOK) cheek.Checked = true;
			cheek.Click += (s, e) => { ln.CheekOK = !ln.CheekOK; };

			ToolStripMenuItem erace = new ToolStripMenuItem("Erase");
			if (ln.EraseOK) erace.Checked = true;
			erace.Click += (s, e) => { ln.EraseOK = !ln.EraseOK; };

			ToolStripMenuItem flags = new ToolStripMenuItem("フラグ");
			flags.DropDownItems.AddRange(new ToolStripMenuItem[] { cheek, erace });

			cms.Items.Add(new ToolStripSeparator());
			cms.Items.AddRange(new ToolStripMenuItem[] { alpha, flags });
		}

		private void __AddLine(ContextMenuStrip cms, int x)
		{
			ToolStripMenuItem crl = new ToolStripMenuItem("ライン挿入");
			crl.Click += (a, b) =>
			{
				// New plain or border lines take the group active at the insert column and go
				// through acLineInsert, so the insert records an undo step.
				PalletGroup grp = MyData.Groups.GetActive(x);
				this.acLineInsert(x, new ColorRowLine(), grp);
			};

			ToolStripMenuItem brd = new ToolStripMenuItem("ボーダー挿入");
			brd.Click += (a, b) =>
			{
				PalletGroup grp = MyData.Groups.GetActive(x);
				this.acLineInsert(x, new BorderCRL(), grp);
			};

			cms.Items.Add(new ToolStripSeparator());
			cms.Items.AddRange(new ToolStripMenuItem[] { crl, brd });
		}

		private void __ViewPtn(ContextMenuStrip cms)
		{
			// The item for the current ViewPtn (0, 1 or 2) is checked; choosing one stores it in
			// MyData and calls SizeChange to re-measure and repaint.
			int mp = this.MyData.ViewPtn;

			ToolStripMenuItem def = new ToolStripMenuItem("通常");
			if (mp == 0) def.Checked = true;
			def.Click += (a, b) =>
			{
				MyData.ViewPtn = 0;
				this.SizeChange();
			};
			ToolStripMenuItem ptn1 = new ToolStripMenuItem("パターン１");
			if (mp == 1) ptn1.Checked = true;
			ptn1.Click += (a, b) =>
			{
				MyData.ViewPtn = 1;
				this.SizeChange();
			};
			ToolStripMenuItem ptn2 = new ToolStripMenuItem("パターン２");
			if (mp == 2) ptn2.Checked = true;
			ptn2.Click += (a, b) =>
			{
				MyData.ViewPtn = 2;
				this.SizeChange();
			};

			ToolStripMenuItem mpt = new ToolStripMenuItem("表示パターン");
			mpt.DropDownItems.AddRange(new ToolStripMenuItem[] { def, ptn1, ptn2 });

			cms.Items.Add(mpt);
		}
		#endregion


		#region |--Paint--|

		private void PalletOperater_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			int mr = this.MyData.MaxRow();

			int xPos = NameW;

			// Top y of each band and row, keyed by row index from -2 (the group band) to MaxRow -
			// 1.
			Dictionary<int, int> Pos = new Dictionary<int, int>();
			for (int i = -2; i < mr; i++)
				Pos[i] = GetDrawY(i);

			string headColor = null;
			int yps = Pos[-1];

			// Walks LinesCount + 1 columns from NameW, left to right: every real line plus one
			// empty trailing column that receives drops and insert menus.
			for (int line = 0; line < MyData.LinesCount() + 1; line++)
			{
				int width = this.GetWidth(line);

				if (line < MyData.LinesCount())
				{
					string headName = MyData.Lines[line].Name;
					bool right = (line == MyData.LinesCount() - 1);
					// Adjacent lines with the same name share one header. The left edge is drawn
					// only where the name differs from the previous line's, and the right edge
					// only after the last line. A null name always gets a left edge, since
					// headColor stays null after it. For example, names A, A, B draw edges before
					// the first A and before B only.
					bool headChange = (headColor == null || !(headColor == headName));
					if (headChange)
						headColor = headName;

					g.FillRectangle(this.HeadBrush, xPos, yps, width, HeadH);
					Point topLeft = new Point(xPos, yps);
					Point bottomLeft = new Point(xPos, yps + HeadH);
					Point topRight = new Point(xPos + width, yps);
					Point bottomRight = new Point(xPos + width, yps + HeadH);

					g.DrawLine(ThePen, topLeft, topRight);
					g.DrawLine(ThePen, bottomLeft, bottomRight);
					if (headChange) g.DrawLine(ThePen, topLeft, bottomLeft);
					if (right) g.DrawLine(ThePen, topRight, bottomRight);
				}

				// Border columns get no cells. An empty cell (alpha 0) is crossed by a diagonal
				// from its top-right to its bottom-left corner instead of being filled.
				if (!MyData.IsBorder(line))
				{
					for (int row = 0; row < mr; row++)
					{
						Color col = MyData.GetColor(line, row, true);
						if (col.A != 0)
						{
							Brush br = new SolidBrush(col);
							g.FillRectangle(br, xPos, Pos[row], width, BoxH);
							br.Dispose();
						}
						else
							g.DrawLine(ThePen, xPos + width, Pos[row], xPos, Pos[row] + BoxH);

						g.DrawRectangle(ThePen, xPos, Pos[row], width, BoxH);
					}
				}

				xPos += width;
			}

			// The overlays are painted after the grid, in this order, so the highlight sits on
			// top.
			this.Paint_Sub(g);
			//mouse
			this.Paint_Group(g);
			this.Paint_ClickPoint(g, VPoint.X, VPoint.Y);
		}

		/// <summary>
		/// 行名とか移動ラインとか描く
		/// </summary>
		/// <param name="g"></param>
		private void Paint_Sub(Graphics g)
		{
			int mr = this.MyData.MaxRow();

			//行名
			for (int row = 0; row < mr; row++)
			{
				// The row labels come from the index after _RowConvert(row, false), the same
				// conversion acColorSet_Prepare applies.
				int rw = MyData._RowConvert(row, false);
				string nm = GetRowName(rw);
				int gy = GetDrawY(row) + 3;

				g.DrawString(nm, NameFont, BlackBr, 0, gy);
			}

			//ドラッグ時のライン
			if (MoveLineMode)
			{
				// While a line is dragged over the control, an 8 px bar marks where it would land:
				// centred on the column's left edge for LeftHelf, inside its right edge for
				// RightHelf, and otherwise inside its left edge. A 10 px strip at the left shows
				// during the whole line drag.
				int x = OnPoint.X;
				bool aa = __DropView(x);
				if (aa)
				{
					int dX = GetDrawX(x);
					int w = 8;
					if (LeftHelf)
						g.FillRectangle(LineOnBrush, dX - w / 2, 0, w, this.Height);
					else if (RightHelf)
						g.FillRectangle(LineOnBrush, dX + GetWidth(x) - w, 0, w, this.Height);
					else
						g.FillRectangle(LineOnBrush, dX, 0, w, this.Height);
				}
				g.FillRectangle(LineOnBrush, 0, 0, 10, this.Height);
			}
		}

		/// <summary>
		/// グループ枠と名前を描く
		/// </summary>
		/// <param name="g"></param>
		private void Paint_Group(Graphics g)
		{
			foreach (PalletGroup pg in MyData.Groups)
			{
				// Each group is drawn as a bracket from its first column's left edge to the left
				// edge of the column after it, with its name at the start.
				int sx = GetDrawX(pg.Start);
				int ex = GetDrawX(pg.Start + pg.Len);

				g.DrawLine(ThePen, sx, 0, sx, GroupH);
				g.DrawLine(ThePen, ex, 0, ex, GroupH);
				g.DrawLine(ThePen, sx, 0, ex, 0);
				g.DrawString(pg.Name, GroupFont, BlackBr, sx, 0);
			}
		}

		/// <summary>
		/// 各ライン描画とかオンマウスとか（クリックしたグループ含む）
		/// </summary>
		/// <param name="g"></param>
		/// <param name="vX">ラインの位置</param>
		/// <param name="vY">行の位置</param>
		private void Paint_ClickPoint(Graphics g, int vX, int vY)
		{
			// Nothing is drawn for the name column or for misses (-3).
			if (vX < 0 || vY < -2)
				return;

			int x = GetDrawX(vX);
			int y = GetDrawY(vY);
			int w = GetWidth(vX);
			int h = vY == -2 ? GroupH : vY == -1 ? HeadH : BoxH;

			Rectangle rc = new Rectangle(x, y, w, h);

			if (vY == -2)
			{
				// On the group band the whole selection is highlighted, not just the pressed
				// column.
				if (this.GSerect.X < 0) return;

				int newX = GetDrawX(GSerect.X);
				int newW = GetDrawX(GSerect.X + GSerect.Y);

				rc = new Rectangle(newX, y, newW - newX, h);

				g.FillRectangle(GroupActiveBrush, rc);
				return;
			}

			else if (vY == -1)
			{
				g.FillRectangle(HeadActiveBrush, rc);
				return;
			}

			else
			{
				// A cell gets a double frame: a green one a pixel outside the cell and a red one a
				// pixel inside it.
				rc.Inflate(1, 1);

				g.DrawRectangle(ActivePen1, rc);
				rc.Inflate(-2, -2);
				g.DrawRectangle(ActivePen2, rc);
			}
		}
		#endregion


		#region |--Help--|
		private Point GetXYPoint(int x, int y, bool sideCheck = false)
		{
			// Both indexes start at -3, the miss value. Left of the control X is -2 and over the
			// name column it is -1; past the trailing column it stays -3. Example with columns 28,
			// 16 and 28 px wide: x = 100 leaves 40 after NameW, and 40 - 28 = 12 < 16, so the
			// column is 1.
			int lineIndex = -3;
			int rowIndex = -3;

			if (x < 0)
				lineIndex = -2;
			else if (x < NameW)
				lineIndex = -1;
			else
			{
				x -= NameW;
				int width = 0;

				for (int i = 0; i < MyData.LinesCount() + 1; i++)
				{
					width = this.GetWidth(i);
					if (x < width)
					{
						lineIndex = i;
						break;
					}
					x -= width;
				}

				// With sideCheck, LeftHelf and RightHelf are set from the offset within the hit
				// column, each only where IsGroupSide agrees. In a 28 px column the left part is
				// below 8.4 px and the right part above 21 px.
				if (sideCheck)
				{
					this.LeftHelf = this.MyData.Groups.IsGroupSide(lineIndex, true, false) && (x < (width * 0.3f));
					this.RightHelf = this.MyData.Groups.IsGroupSide(lineIndex, false, false) && (width * 0.75f < x);
				}
			}

			// A y below 13 is the group band (-2) and below 24 the header (-1). Row 0 then takes
			// BoxH + ReactSpace = 28 px and later rows 23 px each, matching GetDrawY. For example,
			// y = 60 gives 60 - 24 = 36, then 36 - 28 = 8, then 8 - 23 < 0, so the row is 1.
			if (y >= 0)
			{
				if (y < this.GroupH)
					rowIndex = -2;
				else if (y < (this.GroupH + this.HeadH))
					rowIndex = -1;
				else
				{
					y -= (this.GroupH + HeadH);

					for (int i = 0; i < MyData.MaxRow(); i++)
					{
						y -= BoxH;
						if (i == 0) y -= this.ReactSpace;

						if (y < 0)
						{
							rowIndex = i;
							break;
						}
					}
				}
			}
			return new Point(lineIndex, rowIndex);
		}

		private int GetDrawX(int index)
		{
			// Left edge of a column: NameW plus the widths of all earlier columns. For example,
			// widths of 28 and 16 before column 2 give 60 + 44 = 104.
			int rt = NameW;
			for (int i = 0; i < index; i++)
				rt += GetWidth(i);

			return rt;
		}
		private int GetDrawY(int row)
		{
			// Top of a row: 0 for the group band, 13 for the header, 24 for row 0, and 29 + 23 ×
			// row for later rows, so row 2 starts at 75. The 5 px ReactSpace lies below row 0.
			if (row < -1)
				return 0;
			if (row == -1)
				return GroupH;
			if (row == 0)
				return GroupH + HeadH;
			if (0 < row)
				return GroupH + HeadH + ReactSpace + row * BoxH;

			return 0;
		}

		private int GetWidth(int index)
		{
			if (MyData.IsBorder(index))
				return this.borderW;
			return this.BoxW;
		}
		#endregion



		#region |--Activity--|
		public void acColorSet_Prepare(Color dog)
		{
			// Applies to the last pressed cell; header, band and miss positions are ignored.
			int x = CPoint.X;
			int y = CPoint.Y;

			if (x < 0 || y < 0) return;

			this.acColorSet_Prepare(x, y, dog);
		}
		public void acColorSet_Prepare(int x, int y, Color dog)
		{
			// Border columns hold no colors. The on-screen row is converted with _RowConvert
			// before acColorSet, which reads and writes colors with the false argument of GetColor
			// and SetColor.
			if (MyData.IsBorder(x)) return;

			y = MyData._RowConvert(y, false);
			this.acColorSet(x, y, dog);
		}
		public void acColorSet(int x, int y, Color dog, bool fromUndo = false)
		{
			// An undo replay passes fromUndo, so it records no new step. Setting the same color
			// records nothing; otherwise the old color is stored in the undo step beside the new
			// one.
			bool flag = !fromUndo;

			Color cat = MyData.GetColor(x, y, false);
			if (cat == dog)
				flag = false;
			else
			{
				MyData.SetColor(dog, x, y, false);
				// SizeChange re-measures from LinesCount and MaxRow and repaints.
				this.SizeChange();
			}

			if (flag)
				parentCtrl.Undo.SetColorSet(parentCtrl, this, x, y, dog, cat);
		}

		private void acNameChange(int x)
		{
			ColorRowLine cat = MyData.GetLine(x);
			if (cat == null)
				return;
			string nBefor = cat.Name;

			// Opens the text dialog with the current name; cancelling leaves the line unchanged.
			PaletteTextForm ptf = new PaletteTextForm(nBefor);
			if (ptf.ShowDialog() == DialogResult.OK)
			{
				string dog = ptf.GetText();
				this.acNameChange(x, dog);
			}
		}
		public void acNameChange(int x, string name, bool fromUndo = false)
		{
			// Only real lines can be renamed. An unchanged name records no undo step; otherwise
			// the old name is stored with the new one.
			if (x < 0 || this.MyData.Lines.Count - 1 < x) return;

			bool flag = !fromUndo;

			ColorRowLine ln = this.MyData.Lines[x];
			string nNow = ln.Name;
			if (nNow == name)
				flag = false;
			else
				ln.Name = name;

			if (flag)
				parentCtrl.Undo.SetHeadName(parentCtrl, this, x, name, nNow);
		}

		public void acLineInsert(int x, ColorRowLine ln, PalletGroup push, bool fromUndo = false)
		{
			//挿入出来ない時
			if (x < 0 || this.MyData.Lines.Count < x)
				return;
			// x may equal Count to append, and the same instance cannot be inserted twice.
			if (this.MyData.Lines.Contains(ln))
				return;

			bool flag = !fromUndo;

			// Groups.SpaceIn receives the insert column and push, which may be null.
			MyData.Lines.Insert(x, ln);
			MyData.Groups.SpaceIn(x, push);
			this.SizeChange();
			if (flag)
				parentCtrl.Undo.SetLineInsert(parentCtrl, this, x, ln, push);
		}
		public void acLineDelete(int x, ColorRowLine ln, bool fromUndo = false)
		{
			//削除出来ない時
			if (x < 0 || this.MyData.Lines.Count - 1 < x)
				return;

			if (!this.MyData.Lines.Contains(ln))
				return;

			bool flag = !fromUndo;

			// The group active at x is read before the removal and stored with the undo step.
			PalletGroup onMof = MyData.Groups.GetActive(x);

			MyData.Lines.RemoveAt(x);
			MyData.Groups.SpaceOut(x);
			this.SizeChange();


			if (flag)
				parentCtrl.Undo.SetLineDelete(parentCtrl, this, x, ln, onMof);
		}
		public void acLineMove(int cat, int dog, PalletGroup push, bool fromUndo = false)
		{
			//移動出来ない時
			if (cat < 0 || this.MyData.Lines.Count - 1 < cat) return;
			if (dog < 0 || this.MyData.Lines.Count < dog) return;

			bool flag = !fromUndo;

			ColorRowLine ln = MyData.Lines[cat];
			PalletGroup onMof = MyData.Groups.GetActive(cat);

			// cat is the source index and dog the drop index counted before removal, 0..Count.
			// Example: lines A B C D, moving A (0) to dog 3, before D. After A is removed D sits
			// at 2, so dog becomes 2 and the result is B C A D. Undo replays skip this adjustment,
			// and the recorded step stores the adjusted dog.
			if (!fromUndo && cat < dog)
				dog--;

			// The inner delete and insert pass fromUndo, so only one move step is recorded, and
			// sizechangeStop holds the resize back until both are done.
			this.sizechangeStop = true;
			this.acLineDelete(cat, ln, true);
			this.acLineInsert(dog, ln, push, true);
			this.sizechangeStop = false;
			this.SizeChange();

			if (flag)
				parentCtrl.Undo.SetLineMove(parentCtrl, this, cat, dog, push, onMof);
		}

		//--------------
		public void acGroupCreate()
		{ }
		public void acGroupName()
		{ }

		#endregion
		/// <summary>
		/// Labels for converted row indexes 0 to 6; any other index shows NoName.
		/// </summary>
		private string GetRowName(int r)
		{
			switch (r)
			{
				case 0: return "React";
				case 1: return "Normal";
				case 2: return "Shadow";
				case 3: return "Light";
				case 4: return "Deep";
				case 5: return "HighLight";
				case 6: return "HighDeep";
				default: return "NoName";
			}
		}

		private void SizeChange()
		{
			if (sizechangeStop)
				return;

			// The width covers the name column, every line and the trailing column, plus 1 px so
			// the last outline shows. The height is the top of the row after the last one, plus 1.
			// For example, MaxRow 3 gives 29 + 69 + 1 = 99.
			int w = GetDrawX(MyData.LinesCount() + 1) + 1;
			int h = GetDrawY(MyData.MaxRow()) + 1;

			// The resize is skipped when the size is unchanged, but the repaint always happens.
			if (w != this.Width || h != this.Height)
				this.Size = new Size(w, h);

			this.Invalidate();
		}

		private void DebugState(string st)
		{
		}
	}
}
