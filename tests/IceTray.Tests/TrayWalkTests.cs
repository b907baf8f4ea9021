using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IceDatas;
using IceTray;
using IceTray.Files;
using IceTray.Freeze;
using IceTray.IceKey;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;
using IceTray.Raws.OldLines;
using IceTray.Rawser;
using Xunit;
using static IceTray.Tests.TrayUi;

namespace IceTray.Tests
{
    /// <summary>
    /// Tray jobs walked as the running program does them: menus, keys and mouse events on a real
    /// IceForm (created, not shown).
    /// </summary>
    public class TrayWalkTests : TrayFixture
    {
        public TrayWalkTests() : base("icetray_walk_")
        {
            // a rubber band left by an earlier test would hide the length handles
            FrMarker.Serect = Rectangle.Empty;
        }

        static void Mouse(Control c, string ev, MouseButtons b, Point p)
        {
            typeof(Control).GetMethod("On" + ev, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(c, new object[] { new MouseEventArgs(b, 1, p.X, p.Y, 0) });
        }

        /// <summary>A hover in move mode: moves are throttled to one per 50 ms, then the paint lays out the handles.</summary>
        static void Hover(Point p, MouseButtons b = MouseButtons.None)
        {
            Thread.Sleep(60);
            Mouse(Fr, "MouseMove", b, p);
            using (var bmp = new Bitmap(Fr.Width, Fr.Height)) Fr.DrawToBitmap(bmp, new Rectangle(0, 0, Fr.Width, Fr.Height));
        }

        /// <summary>The shared menu as a handler left it (ClearMenu would empty it).</summary>
        static ContextMenuStrip Shown
        {
            get { return (ContextMenuStrip)typeof(IceForm).GetField("CMS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        static Point Mid(Rectangle r) { return new Point(r.X + r.Width / 2, r.Y + r.Height / 2); }

        // ---- jobs 11 and 23: a legacy OpenLine file and 新ライン変換 ----

        [Fact]
        public void OpenLineFile_OpensWithItsLines_AndNewLineConversionKeepsThem()
        {
            string path = Path.Combine(dir, "open.ln");
            File.WriteAllLines(path, new[] {
                "OpenLine------", "TopLine------", "Cube------", "Len", "5", "CubeEnd------", "LineEnd------",
                "Line------", "Cube------", "Len", "3", "CubeEnd------", "Cube------", "Len", "2", "CubeEnd------", "LineEnd------",
                "Line------", "Cube------", "Len", "4", "CubeEnd------", "LineEnd------",
                "OpenLineEnd------" });

            ExStarter.LineFile_Open(path);
            // the new tab is selected; a shown form then switches the current freezer to it
            typeof(IceForm).GetMethod("trTab_SelectedIndexChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(IceForm.MainForm, new object[] { null, EventArgs.Empty });
            var open = Assert.IsType<OpenLine>(Fr.Raw);
            Assert.Equal(3, open.datas.Count);

            var cms = IceForm.ClearMenu;
            MenuF.Freeze2(cms, Fr);
            Click(cms.Items, "新ライン変換");

            var lines = Kids(Tray);
            Assert.Equal(2, lines.Count);
            Assert.Equal(new[] { 3, 2 }, Kids(lines[0]).Select(c => c.Len));
            Assert.Equal(new[] { 4 }, Kids(lines[1]).Select(c => c.Len));
            Assert.Equal(path, Tray.LoadFile);
        }

        // ---- jobs 7 and 11: tables live only directly under the main tray ----

        [Fact]
        public void LineInAChildTray_OffersNoTableConversion_TheMainTraysLineDoes()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "トレイ");
            // row 0 is the child tray's compo strip, row 1 its line, row 2 the main tray's line
            var inChild = RightClick(At(MapName.Head, 0, 1)).OfType<ToolStripMenuItem>().Select(i => i.Text);
            Assert.DoesNotContain("アイテム変換", inChild);

            Click(RightClick(At(MapName.Head, 0, 2)), "アイテム変換", "デュアルライン");
            Assert.IsType<DualLine>(Kids(Tray)[1]);
            Fr.SetBounds(0, 0, 800, 300);
            using (var bmp = new Bitmap(800, 300)) Fr.DrawToBitmap(bmp, new Rectangle(0, 0, 800, 300));
        }

        // ---- job 11: a dual line's head menu ----

        [Fact]
        public void DualLineHead_OffersLineMode_AndTheBaseLineHeightMovesTheCubeRowsAtOnce()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "デュアルライン");
            var dual = Assert.IsType<DualLine>(Kids(Tray)[0]);
            Click(RightClick(At(MapName.Head, 0, 0)), "アイテム追加", "トレイ");
            // the tray's compo cell follows the three cubes (two frames each); three lines make room to move
            Click(RightClick(At(MapName.Content, 6, 0)), "ライン追加");
            Click(RightClick(At(MapName.Content, 6, 0)), "ライン追加");
            // single mode draws the compo row taller, at once
            var compo = Kids(dual)[0].Compo;
            int dualHeight = compo.ContRect.Height;
            Click(RightClick(At(MapName.Head, 0, 0)), "ラインモード", "シングル");
            Assert.True(compo.ContRect.Height > dualHeight);

            var cube = Kids(Kids(dual)[0])[0];
            Func<int, bool> inRow = r => Kids(Field<List<RawBar>>(dual, "SubJoins")[r]).Contains(cube);
            Click(RightClick(At(MapName.Head, 0, 0)), "基本ラインの高さ", "下げる");
            Assert.True(inRow(2));
            Click(RightClick(At(MapName.Head, 0, 0)), "基本ラインの高さ", "上げる");
            Assert.True(inRow(1));
        }

        // ---- jobs 10 and 18: digit keys number a cube, the number picks its image on renew ----

        [Fact]
        public void DigitKey_NumbersTheCube_WhichThenReadsThatFileOfTheSequence_ResetClearsIt()
        {
            for (int i = 0; i < 3; i++)
                using (var b = new Bitmap(2 + i, 3))
                {
                    using (var g = Graphics.FromImage(b)) g.Clear(Color.Red);
                    b.Save(Path.Combine(dir, "cut0" + i + ".png"));
                }
            var line = Kids(Tray)[0];
            var cubes = Kids(line);
            line.SourcePath = Path.Combine(dir, "cut00.png");

            Fr.OperatePoint = At(MapName.Content, 0, 0);
            KeyMain.Down_Start(new KeyEventArgs(Keys.D3), Fr);
            Assert.Equal(3, cubes[0].Number);

            var cms = IceForm.ClearMenu;
            MenusC.tcRenew(cms);
            Click(cms.Items, "全て更新");
            // numbered 3 takes the third file; the unnumbered ones count on from the first
            Func<RawBar, int> width = c => ((IceImage)c.GetParentData(RawsData.Bank)).Size.Width;
            Assert.Equal(new[] { 4, 2, 3 }, cubes.Select(width));

            Click(RightClick(At(MapName.Content, 0, 0)), "変換", "数字リセット");
            Assert.Equal(0, cubes[0].Number);
        }

        // ---- jobs 18 and 20: a watched change renews only the selection when so chosen ----

        [Fact]
        public void WatchedChange_WithSelectedOnlyRenew_RereadsTheSelectedCubeAndKeepsTheOthers()
        {
            Action<int> write = extra =>
            {
                for (int i = 0; i < 3; i++)
                    using (var b = new Bitmap(2 + i + extra, 3))
                    {
                        using (var g = Graphics.FromImage(b)) g.Clear(Color.Red);
                        b.Save(Path.Combine(dir, "cut0" + i + ".png"));
                    }
            };
            Func<RawBar, int> width = c => ((IceImage)c.GetParentData(RawsData.Bank)).Size.Width;
            write(0);
            var line = Kids(Tray)[0];
            var cubes = Kids(line);
            line.SourcePath = Path.Combine(dir, "cut00.png");
            Click(RightClick(At(MapName.Head, 0, 0)), "ソースメニュー", "読み込み");
            Assert.Equal(new[] { 2, 3, 4 }, cubes.Select(width));

            var cms = IceForm.ClearMenu;
            MenusC.tcRenew(cms);
            Click(cms.Items, "更新(選択範囲のみ)");
            try
            {
                Fr.SetRects();
                var c1 = cubes[1].ContRect;
                FrMarker.SerectCorner = new Point(c1.Left + 2, c1.Top + 2);
                FrClicker.OnMove_Select(new MouseEventArgs(MouseButtons.Left, 0, c1.Right - 2, c1.Bottom - 2, 0), Fr.Raw);
                Assert.True(cubes[1].Selected);

                write(10);
                typeof(IceWatch).GetMethod("watcher_Changed", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Changed, dir, "cut00.png") });
                Assert.Equal(new[] { 2, 13, 4 }, cubes.Select(width));
            }
            finally { IceParam.DefaultRenewSelect = false; }
        }

        // ---- job 10: 一括ヘッド変換 for the boxes of a box line ----

        [Fact]
        public void BoxLine_RubberBandOverTheBoxStrips_OffersHeadConversion_WhichReachesTheBoxes()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ボックスライン");
            var boxes = Kids(Assert.IsType<BoxTable>(Kids(Tray)[0]));
            Fr.SetRects();
            var s0 = boxes[0].Compo.ContRect;
            var s1 = boxes[1].Compo.ContRect;
            // the band covers only the header strips of the first two boxes, not their cubes
            FrMarker.SerectCorner = new Point(s0.Left + 2, s0.Top + 2);
            FrClicker.OnMove_Select(new MouseEventArgs(MouseButtons.Left, 0, s1.Left + 12, s1.Bottom - 2, 0), Fr.Raw);

            // right click on the first box's cube
            Click(RightClick(At(MapName.Content, 0, 1)), "一括ヘッド変換", "非表示");
            Assert.Equal(new[] { true, true, false }, boxes.Select(b => b.StateCheck(StateName.InVisivle)));
        }

        // ---- job 9: a background line with its own fixed length ----

        [Fact]
        public void BgLine_FixedLength_StaysWhenTheTrayGrows_AndOnlyThenTakesLengthChanges()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ＢＧ（下に追加）");
            var bg = Assert.IsType<WrapBGLine>(Kids(Tray)[1]);
            Assert.Empty(RightClick(At(MapName.Content, 0, 1)));

            Click(RightClick(At(MapName.Head, 0, 1)), "長さを固定");
            Click(RightClick(At(MapName.Content, 0, 0)), "伸ばす");
            Assert.Equal(7, Tray.Len);
            Assert.Equal(6, bg.Len);
            Click(RightClick(At(MapName.Content, 0, 1)), "伸ばす");
            Assert.Equal(7, bg.Len);
            Assert.Equal("BG(7)", bg.HeadName);

            Click(RightClick(At(MapName.Head, 0, 1)), "長さを固定");
            Click(RightClick(At(MapName.Content, 0, 0)), "伸ばす");
            Assert.Equal(8, bg.Len);
        }

        // ---- jobs 9 and 12: move mode drags ----

        [Fact]
        public void MoveMode_LengthHandleDragLengthensACube_LineHandleDragMovesTheLineUp()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ライン");
            var upper = Kids(Tray)[0];
            var lower = Kids(Tray)[1];
            Fr.SetBounds(0, 0, 800, 300);
            Hover(Point.Empty);
            Mouse(Field<Control>(IceForm.MainForm, "tcMove"), "MouseDown", MouseButtons.Left, new Point(5, 5));
            Assert.True(IceForm.MoveSystemOn);

            // the length handle on the right end of the hovered cube
            var cube = Kids(lower)[1];
            Hover(Mid(cube.ContRect));
            var handle = Mid(Rawser.Remad.MoveMode.MoveRects[1]);
            Mouse(Fr, "MouseDown", MouseButtons.Left, handle);
            int pitch = cube.ContRect.Width / 2 + 5;
            Hover(new Point(handle.X + 2 * pitch, handle.Y), MouseButtons.Left);
            Mouse(Fr, "MouseUp", MouseButtons.Left, new Point(handle.X + 2 * pitch, handle.Y));
            Assert.Equal(4, cube.Len);

            // a line's move handle sits one frame before it: scroll the tray right to reach it
            var mini = Field<Control>(Fr, "miniRect");
            Mouse(mini, "MouseDown", MouseButtons.Left, new Point(40, 5));
            Mouse(mini, "MouseMove", MouseButtons.Left, new Point(0, 5));
            Mouse(mini, "MouseUp", MouseButtons.Left, new Point(0, 5));
            Hover(Mid(Kids(lower)[0].ContRect));
            var grip = Mid(((JointRaw)lower).MoveRect);
            Mouse(Fr, "MouseDown", MouseButtons.Left, grip);
            Hover(new Point(grip.X, Mid(Kids(upper)[0].ContRect).Y), MouseButtons.Left);
            Mouse(Fr, "MouseUp", MouseButtons.Left, grip);
            Assert.Equal(new[] { lower, upper }, Kids(Tray));
        }

        // ---- job 25: the paths form ----

        [Fact]
        public void PathsForm_AddsMovesUpAndDeletesProjectFolders_AndRegistersAProgram()
        {
            string a = Directory.CreateDirectory(Path.Combine(dir, "a")).FullName;
            string b = Directory.CreateDirectory(Path.Combine(dir, "b")).FullName;
            int before = UserProjList.GetSaveTexts_Core().Length;
            using (var f = new IceTray.Forms.PathsForm())
            {
                Action<string, object> set = (name, v) =>
                    typeof(IceTray.Forms.PathsForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, v);
                Action<string> press = name =>
                    typeof(IceTray.Forms.PathsForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(f, new object[] { null, EventArgs.Empty });
                // what the folder and file dialogs hand back, then 追加
                set("projMemo", a); press("btad1_Click");
                set("projMemo", b); press("btad1_Click");
                Assert.Equal(new[] { a, b }, UserProjList.GetSaveTexts_Core().Skip(before));

                // right click on the selected folder: 上へ, then 削除
                var list = Field<ListBox>(f, "bxProj");
                list.SelectedIndex = before + 1;
                Mouse(list, "MouseUp", MouseButtons.Right, Point.Empty);
                Click(Shown.Items, "上へ");
                Assert.Equal(new[] { b, a }, UserProjList.GetSaveTexts_Core().Skip(before));
                list.SelectedIndex = before;
                Mouse(list, "MouseUp", MouseButtons.Right, Point.Empty);
                Click(Shown.Items, "削除");
                Assert.Equal(new[] { a }, UserProjList.GetSaveTexts_Core().Skip(before));
                Assert.Equal(Path.GetFileName(a), list.Items[before]);

                Field<TextBox>(f, "tbEx").Text = ".walk";
                set("appMemo", "/bin/true");
                press("btad2_Click");
                Assert.Contains(".walk", ExStarter.GetKeys());
                Assert.Equal(".walk", Field<ListBox>(f, "bxEx").Items.Cast<string>().Last());
            }
            UserProjList.MyRemove(before, false);
            ExStarter.MyRemove(".walk");
        }
    }
}
