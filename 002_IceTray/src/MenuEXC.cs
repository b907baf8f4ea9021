/*
 * Builds right-click menu entries that swap one raw for another inside a JointRaw parent: cube and
 * tray, a line and a dual line or box table (and a table back to a line), main cubes into a split
 * cube or child line, and a line into a single cube or its expanded children. Each public method
 * first checks that the target is among the parent's joint raws. It then adds items whose Click
 * handlers create the replacement and pass the parent, the old raw or raws, and the new raw to
 * ActRigger.ExcStart. Nothing is replaced while the menu is built; the work runs only when an item
 * is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IceTray.Act;
using IceTray.Raws.Joint.Table;
using IceTray.Raws.Joint;
using IceTray.Raws;
using IceTray.Rawser;
using IceTray.Rawser.Remad;

namespace IceTray
{
	static class MenuEXC
	{
		public static void CubeOrTray(ContextMenuStrip cms, JointRaw parent, RawBar target)
		{
			// A negative index means target is not a direct joint child of parent, so no item is
			// offered.
			int Position = GetRawIndex(parent, target);
			if (Position < 0) { return; }

			// The item is added with empty text; the type checks below give it its text and click
			// handler.
			ToolStripMenuItem Item_CubeTray = new ToolStripMenuItem("");
			cms.Items.Add(Item_CubeTray);

			if (target is DualCube cb) 
			{ 
				Item_CubeTray.Text = "トレイに置き換え";
				Item_CubeTray.Click += (a, b) =>
				{
					Tray_ForDual TR = new Tray_ForDual();
					ActRigger.ExcStart(parent, cb, TR);
				};

				return;
			}
			if (target is Tray_ForDual tr)
			{
				Item_CubeTray.Text = "キューブに置き換え";
				Item_CubeTray.Click += (a, b) =>
				{
					DualCube CB = new DualCube();
					ActRigger.ExcStart(parent, tr, CB);
				};

				return;
			}

			// Reached only when target is neither a DualCube nor a Tray_ForDual.
			throw new Exception();
		}

		public static void LineChange(ContextMenuStrip cms, JointRaw parent, RawBar target)
		{
			int Position = GetRawIndex(parent, target);
			if (Position < 0) { return; }

			//ラインからテーブルへ変換
			if (target is NewLine ln)
			{
				// A NewLine gets a nested conversion menu with two choices: the dual line is built
				// by RawConvert from the line, and the box table by the BoxTable constructor
				// taking the line.
				ToolStripMenuItem Item_DualLine = new ToolStripMenuItem("デュアルライン");
				Item_DualLine.Click += (a, b) =>
				{
					DualLine DL = RawConvert.Dual_FromLine(ln);
					ActRigger.ExcStart(parent, ln, DL);
				};

				ToolStripMenuItem Item_Boxline = new ToolStripMenuItem("ボックスライン");
				Item_Boxline.Click += (a, b) =>
				{
					BoxTable BT = new BoxTable(ln);
					ActRigger.ExcStart(parent, ln, BT);
				};
				ToolStripMenuItem Item_ItemChange = new ToolStripMenuItem("アイテム変換");
				Item_ItemChange.DropDownItems.AddRange(
					new ToolStripMenuItem[] { Item_DualLine, Item_Boxline }
				);

				cms.Items.Add(new ToolStripSeparator());
				cms.Items.Add(Item_ItemChange);
			}

			//テーブルからラインへ変換
			if (target is JointRaw_Table table)
			{
				// A table target is turned back into a NewLine through RawConvert only when the
				// item is clicked.
				ToolStripMenuItem Item_ToLine = new ToolStripMenuItem("ラインに変換");
				Item_ToLine.Click += (a, b) =>
				{
					NewLine NL = RawConvert.Line_FromTable(table);
					ActRigger.ExcStart(parent, table, NL);
				};

				cms.Items.Add(new ToolStripSeparator());
				cms.Items.Add(Item_ToLine);
			}
		}

		public static void CubeOrSprit(ContextMenuStrip cms, JointRaw prime, RawBar Target)
		{
			// This is an exact type comparison, so a SpritCube parent gets no replacement menu but
			// types derived from it still do; open targets are skipped as well.
			if (prime.GetType() == typeof(SpritCube)) { return; }
			if (Target.Open) { return; }

			List<RawBar> Lists = prime.GetRaws(RawsMode.Joint);
			int Index = Lists.IndexOf(Target);
			if (Index < 0) { return; }

			ToolStripMenuItem Item_Change = new ToolStripMenuItem("置き換え");

			//MainCubeの場合
			if (Target is MainCube mc)
			{
				List<RawBar> collect = new List<RawBar>() { mc };

				// A single main cube goes through the same split-cube builder as a
				// multi-selection, as a one-element list.
				ToolStripMenuItem Item_Sprit = Item_ToSpritCube(prime, collect, Index, false);
				Item_Change.DropDownItems.Add(Item_Sprit);

				// Child-line conversion is offered only when the parent is exactly NewLine, not a
				// subclass.
				if (prime.GetType() == typeof(NewLine))
				{
					ToolStripMenuItem Item_ChildLine = Item_ToSpritCube(prime, collect, Index, true);
					Item_Change.DropDownItems.Add(Item_ChildLine);
				}
			}

			// This matches NewLine and any subclass, including the SpritCube and ChildLine objects
			// the builder below creates as NewLine.
			if (Target is NewLine nl)
			{
				// Unlike the exact type test above, this is an is-check, so expanding contents is
				// offered under any NewLine-derived parent.
				bool IsPrime = prime is NewLine;
				//単一キューブ化
				ToolStripMenuItem Item_One = Item_OneCube(prime, nl, Index);
				Item_Change.DropDownItems.Add(Item_One);

				//外伝(ネストの勧め)-分解
				if (IsPrime)
				{
					ToolStripMenuItem Item_Separate = Item_CubeOutPut(prime, nl, Index);
					Item_Change.DropDownItems.Add(Item_Separate);
				}
			}

			cms.Items.Add(Item_Change);
		}

		public static void SpritFromMulti(ContextMenuStrip cms, JointRaw prime)
		{
			List<RawBar> jointRaws = prime.GetRaws(RawsMode.Joint);
			List<RawBar> collect = new List<RawBar>();
			int? i = null;

			// Selected main cubes are gathered in joint order, and i keeps the joint index of the
			// first one found.
			for (int j = 0; j < jointRaws.Count; j++)
			{
				RawBar rw = jointRaws[j];
				if (rw is MainCube mc && mc.Selected)
				{
					collect.Add(mc);
					if (i == null) { i = j; }
				}
			}

			if (collect.Count == 0) { return; }

			ToolStripMenuItem Item_Change = new ToolStripMenuItem("選択を置き換え");

			ToolStripMenuItem Item_Sprit = Item_ToSpritCube(prime, collect, i ?? 0, false);
			Item_Change.DropDownItems.Add(Item_Sprit);

			if (prime.GetType() == typeof(NewLine))
			{
				ToolStripMenuItem Item_ChildLine = Item_ToSpritCube(prime, collect, i ?? 0, true);
				Item_Change.DropDownItems.Add(Item_ChildLine);
			}

			cms.Items.Add(Item_Change);
		}

		#region 中メッソド

		//スプリットキューブ作成
		static ToolStripMenuItem Item_ToSpritCube(JointRaw prime, List<RawBar> raws, int i, bool isLine)
		{
			ToolStripMenuItem Item_Sprit = new ToolStripMenuItem("スプリットキューブ");

			if (isLine) { Item_Sprit.Text = "子ライン"; }

			// On click, every collected raw loses its selection and is added to a fresh container,
			// then ExcStart replaces the whole list in prime with that container.
			Item_Sprit.Click += (a, b) =>
			{
				NewLine BOX = null;
				if (isLine) { BOX = new ChildLine(); }
				else { BOX = new SpritCube(); }

				foreach (RawBar rw in raws)
				{
					rw.Selected = false;
					BOX.AddJoinn(rw);
				}
				ActRigger.ExcStart(prime, raws, BOX);
			};

			return Item_Sprit;
		}

		//1キューブ化
		static ToolStripMenuItem Item_OneCube(JointRaw prime, NewLine sc, int i)
		{
			ToolStripMenuItem Item_OneCube = new ToolStripMenuItem("単一キューブ化");

			Item_OneCube.Click += (a, b) =>
			{
				MainCube SingleCB = new MainCube();
				// The new MainCube takes its state from the line through StateCopy before
				// replacing it.
				SingleCB.StateCopy(sc, true, true);

				ActRigger.ExcStart(prime, sc, SingleCB);
			};

			return Item_OneCube;
		}

		//中身展開
		static ToolStripMenuItem Item_CubeOutPut(JointRaw prime, NewLine sc, int i)
		{
			ToolStripMenuItem Item_Separate = new ToolStripMenuItem("中身を展開");
			Action act = () =>
			{
				ActRigger.ExcStart(prime, sc, sc.FullRaws);
			};

			// Only a line whose Pos differs from the default gets a merge-or-discard choice; with
			// the default Pos the item expands directly.
			if (sc.Pos.Equals(IceDatas.Pos.Default))
			{
				Item_Separate.Click += (s, e) => { act(); };
			}
			else
			{
				ToolStripMenuItem PosSum = new ToolStripMenuItem("Posデータ合成");
				PosSum.Click += (s, e) =>
				{
					// Each child's Pos is offset by the line's Pos before expansion, so the line's
					// offset is carried into every child.
					foreach (RawBar rw in sc.FullRaws)
					{
						//単一キューブのPosと合成
						rw.Pos = rw.Pos.Plus(sc.Pos);
					}
					act();
				};

				ToolStripMenuItem PosToss = new ToolStripMenuItem("Posデータ破棄");
				// Discarding expands the children with their own Pos unchanged, dropping the
				// line's offset.
				PosToss.Click += (s, e) => { act(); };

				Item_Separate.DropDownItems.AddRange(
					new ToolStripMenuItem[] { PosSum, PosToss }
				);
			}

			return Item_Separate;
		}

		#endregion

		static int GetRawIndex(JointRaw parent, RawBar target)
		{
			List<RawBar> List = parent.GetRaws(RawsMode.Joint);
			int Position = List.IndexOf(target);
			return Position;
		}
	}
}
