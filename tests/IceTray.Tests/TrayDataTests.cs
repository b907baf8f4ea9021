/*
 * Runs tray editing jobs on the tray that TrayFixture supplies, the way a user does. The tests use
 * right-click menus picked by item text, keys sent to KeyMain.Down_Start, a file drop, source
 * reading and the source-file starter. After each action they check the child lists, cube lengths,
 * selection, Pos values, or the width of the image each cube read, which tells the source layers
 * apart. The tests share static IceForm state, so the constructor also empties IceForm.Clip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IceDatas;
using IceTray;
using IceTray.Datas;
using IceTray.Files;
using IceTray.Freeze;
using IceTray.IceKey;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using Xunit;
using static IceTray.Tests.TrayUi;

namespace IceTray.Tests
{
    /// <summary>
    /// Tray jobs through the menus and keys of a real IceForm (created, not shown).
    /// </summary>
    public class TrayDataTests : TrayFixture
    {
        public TrayDataTests() : base("icetray_tray_")
        {
            // Clears the static clipboard so that nothing copied in an earlier test can be pasted
            // here.
            IceForm.Clip = null;
        }

        static void Key(Keys k, MapPoint at)
        {
            // The key acts on the operated point, so that is set first.
            Fr.OperatePoint = at;
            KeyMain.Down_Start(new KeyEventArgs(k), Fr);
        }

        // ---- jobs 7, 8, 9: add, insert, delete, lengthen ----

        [Fact]
        public void TrayMenus_AddLine_ThenInsertLengthenAndDeleteCubes()
        {
            var first = Kids(Tray)[0];
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ライン");

            // The new line goes in at index 0, above the existing one, and comes with three cubes.
            Assert.Equal(2, Kids(Tray).Count);
            var added = Kids(Tray)[0];
            Assert.NotSame(first, added);
            Assert.Equal(3, Kids(added).Count);

            // cubes are 2 frames long: frame 2 is the second cube of row 0
            var second = Kids(added)[1];
            // Insert puts a new cube before the one at frame 2, which moves to index 2 and to
            // frames 4 and 5.
            Click(RightClick(At(MapName.Content, 2, 0)), "挿入");
            Assert.Equal(4, Kids(added).Count);
            Assert.Same(second, Kids(added)[2]);

            // Lengthening at frame 4 makes that cube 3 frames, so the line is 2 + 2 + 3 + 2 = 9.
            Click(RightClick(At(MapName.Content, 4, 0)), "伸ばす");
            Assert.Equal(3, second.Len);
            Assert.Equal(9, added.Len);

            Click(RightClick(At(MapName.Content, 4, 0)), "削除");
            Assert.DoesNotContain(second, Kids(added));
            Assert.Equal(3, Kids(added).Count);

            // a dual line gets its image rows from the after-care of the top tray; without them
            // the tray cannot be drawn
            Click(RightClick(At(MapName.Top)), "アイテム追加", "デュアルライン");
            Assert.IsType<IceTray.Raws.Joint.Table.DualLine>(Kids(Tray)[0]);
            Fr.SetBounds(0, 0, 800, 300);
            using (var bmp = new Bitmap(800, 300)) Fr.DrawToBitmap(bmp, new Rectangle(0, 0, 800, 300));
        }

        [Fact]
        public void Keys_InsertPlusMinusDelete_ActOnTheOperatedCube()
        {
            var line = Kids(Tray)[0];
            var cube = Kids(line)[0];

            // Frame 1 is inside cube 0, so Insert puts the new cube before it and cube 0 moves to
            // frames 2 and 3.
            Key(Keys.Insert, At(MapName.Content, 1, 0));
            Assert.Equal(4, Kids(line).Count);
            Assert.Same(cube, Kids(line)[1]);

            Key(Keys.Oemplus, At(MapName.Content, 2, 0));
            Key(Keys.Oemplus, At(MapName.Content, 2, 0));
            // Two pluses from 2 frames give 4, and one minus gives 3.
            Assert.Equal(4, cube.Len);
            Key(Keys.OemMinus, At(MapName.Content, 2, 0));
            Assert.Equal(3, cube.Len);

            Key(Keys.Delete, At(MapName.Content, 2, 0));
            Assert.DoesNotContain(cube, Kids(line));
            Assert.Equal(3, Kids(line).Count);
        }

        [Fact]
        public void HeadMenus_ActiveLeavesOnlyTheChosenLineActive_UpMovesALine()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ライン");
            var upper = Kids(Tray)[0];
            var lower = Kids(Tray)[1];

            // The added line is row 0 and the old one row 1; making row 1 active clears row 0.
            Click(RightClick(At(MapName.Head, 0, 0)), "アクティブ");
            Assert.True(upper.Active);
            Click(RightClick(At(MapName.Head, 0, 1)), "アクティブ");
            Assert.True(lower.Active);
            Assert.False(upper.Active);

            // Choosing it again on the active row turns it off.
            Click(RightClick(At(MapName.Head, 0, 1)), "アクティブ");
            Assert.False(lower.Active);

            Click(RightClick(At(MapName.Head, 0, 1)), "上へ");
            Assert.Equal(new[] { lower, upper }, Kids(Tray));
        }

        // ---- jobs 6 and 11: rubber-band selection, then 選択を置き換え ----

        [Fact]
        public void RubberBand_SelectsTheCubesUnderIt_AndTheSelectionBecomesASplitCube()
        {
            var line = Kids(Tray)[0];
            // Lays out the cube rectangles that ContRect reads.
            Fr.SetRects();
            var c1 = Kids(line)[1].ContRect;
            var c2 = Kids(line)[2].ContRect;
            // The corner and the drag point sit 2 pixels inside cubes 1 and 2, so the band covers
            // those two and misses cube 0.
            FrMarker.SerectCorner = new Point(c1.Left + 2, c1.Top + 2);
            FrClicker.OnMove_Select(
                new MouseEventArgs(MouseButtons.Left, 0, c2.Left + 2, c2.Bottom - 2, 0), Fr.Raw);

            var cubes = Kids(line);
            Assert.False(cubes[0].Selected);
            Assert.True(cubes[1].Selected);
            Assert.True(cubes[2].Selected);
            Assert.False(line.Selected);
            Assert.Equal(new[] { cubes[1], cubes[2] }, line.GetRaws(RawsMode.Selected));

            // Cube 0 stays; cubes 1 and 2 move, in order, into the new SpritCube and lose their
            // selection.
            Click(RightClick(At(MapName.Content, 0, 0)), "選択を置き換え", "スプリットキューブ");
            var after = Kids(line);
            Assert.Equal(2, after.Count);
            Assert.Same(cubes[0], after[0]);
            var sc = Assert.IsType<SpritCube>(after[1]);
            Assert.Equal(new[] { cubes[1], cubes[2] }, Kids(sc));
            Assert.False(cubes[1].Selected);
        }

        // ---- jobs 13 and 14: position copy, cut and paste through IceForm.Clip ----

        [Fact]
        public void PositionKeysAndMenu_CopyCutAndPaste()
        {
            var cubes = Kids(Kids(Tray)[0]);
            var pos = Pos.Default;
            pos.Point = new Point(12, -7);
            pos.Zoom = 150;
            cubes[0].Pos = pos;

            // Copy leaves cube 0 unchanged, and paste at frame 2 gives cube 1 the same Pos.
            Key(Keys.C | Keys.Control, At(MapName.Content, 0, 0));
            Assert.True(cubes[0].Pos.Equals(pos));
            Key(Keys.V | Keys.Control, At(MapName.Content, 2, 0));
            Assert.True(cubes[1].Pos.Equals(pos));

            // the Position button's menu: cut resets the item, paste puts it on another
            Fr.OperatePoint = At(MapName.Content, 2, 0);
            var cms = IceForm.ClearMenu;
            MenusC.RawPos2(cms);
            Click(cms.Items, "切り取り");
            Assert.False(cubes[1].Pos.IsNotD);

            Fr.OperatePoint = At(MapName.Content, 4, 0);
            cms = IceForm.ClearMenu;
            MenusC.RawPos2(cms);
            // Paste still has what cut took, and puts it on cube 2 at frame 4.
            Click(cms.Items, "貼り付け");
            Assert.True(cubes[2].Pos.Equals(pos));
        }

        // ---- job 18: renew images from the source ----

        static Bitmap Bar(int width)
        {
            // Height 3 and red are fixed; the width alone tells which source image a cube got.
            var b = new Bitmap(width, 3);
            using (var g = Graphics.FromImage(b)) g.Clear(Color.Red);
            return b;
        }

        static int CubeImageWidth(RawBar cube)
        {
            var img = cube.GetParentData(RawsData.Bank) as IceImage;
            // -1 when the Bank data is not an IceImage, as for an empty cube.
            return img == null ? -1 : img.Size.Width;
        }

        [Fact]
        public void PngSequenceDroppedOnANestedLineHead_GivesEachCubeItsFile_AnEmptyCubeTakesNone()
        {
            // Widths 2, 3 and 4 for cut00 to cut02.
            for (int i = 0; i < 3; i++)
                using (var b = Bar(2 + i)) b.Save(Path.Combine(dir, "cut0" + i + ".png"));
            // row 0 is the new tray's compo strip, row 1 its line
            Click(RightClick(At(MapName.Top)), "アイテム追加", "トレイ");
            var child = Assert.IsType<ChildTray>(Kids(Tray)[0]);
            var line = Kids(child)[0];
            var cubes = Kids(line);
            // Frame 2 of row 1 is the line's second cube, made empty here.
            Click(RightClick(At(MapName.Content, 2, 1)), "変換", "空");
            Assert.True(cubes[1].IsEmpty);

            Fr.SetBounds(0, 0, 800, 300);
            Fr.SetRects();
            var head = line.HeadRect;
            // DragEventArgs takes screen coordinates, so the point inside the line's head is
            // converted to the screen.
            var at = Fr.PointToScreen(new Point(head.X + 5, head.Y + head.Height / 2));
            // Only the first file is dropped; the others are read as the rest of its sequence.
            var data = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(dir, "cut00.png") });
            Assert.True(IceDrop.FreezeDrop(Fr,
                new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy)));

            Assert.Equal(Path.Combine(dir, "cut00.png"), line.SourcePath);
            // The source belongs to the line the drop landed on, not to the child tray.
            Assert.Null(child.ThisSource);
            Assert.Equal(2, CubeImageWidth(cubes[0]));
            Assert.Equal(-1, CubeImageWidth(cubes[1]));
            // The empty cube takes no file, so cube 2 gets cut01, with width 3, and cut02 is
            // unused.
            Assert.Equal(3, CubeImageWidth(cubes[2]));
        }

        [Fact]
        public void TraySourceRead_PsdGroupsGoToTheRowsBottomRowFirst()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ライン");
            Click(RightClick(At(MapName.Content, 2, 0)), "変換", "空");
            var groups = new IceBank();
            for (int g = 0; g < 2; g++)
            {
                var grp = new IceBank();
                // Group g holds widths 2 + 3g + i: 2, 3 and 4 for group 0, and 5, 6 and 7 for
                // group 1.
                for (int i = 0; i < 3; i++) grp.Datas.Add(new IceByte(Bar(2 + 3 * g + i), new Point(10, 5)));
                groups.Datas.Add(grp);
            }
            string psd = Path.Combine(dir, "groups.psd");
            PsdConvert.FileCreate.FileWrite(groups, new PsdConvert.PsdHeader(new Size(20, 10)), psd);
            Tray.SourcePath = psd;

            Click(RightClick(At(MapName.Top)), "ソースメニュー", "読み込み");

            Assert.Equal(new[] { 2, 3, 4 }, Kids(Kids(Tray)[1]).Select(CubeImageWidth));
            // Group 0 fills the bottom row; group 1 gives 5 to the top row's first cube, skips the
            // empty cube and gives 6 to the third, leaving 7 unused.
            Assert.Equal(new[] { 5, -1, 6 }, Kids(Kids(Tray)[0]).Select(CubeImageWidth));
        }

        [Fact]
        public void TrainReading_ReadsFlatPsdLayersInSeriesOverTheLines()
        {
            Click(RightClick(At(MapName.Top)), "アイテム追加", "ライン");
            var bank = new IceBank();
            // Six flat layers, of widths 2 to 7.
            for (int i = 0; i < 6; i++) bank.Datas.Add(new IceByte(Bar(2 + i), new Point(10, 5)));
            string psd = Path.Combine(dir, "layers.psd");
            PsdConvert.FileCreate.FileWrite(bank, new PsdConvert.PsdHeader(new Size(20, 10)), psd);
            Tray.SourcePath = psd;

            Click(RightClick(At(MapName.Top)), "データ直列");

            Assert.True(Tray.TrainReading);
            // rows are read bottom row first, each line's cubes in order
            var upper = Kids(Kids(Tray)[0]);
            var lower = Kids(Kids(Tray)[1]);
            Assert.Equal(new[] { 2, 3, 4 }, lower.Select(CubeImageWidth));
            // The lower line takes the layers of widths 2 to 4 and the upper one those of 5 to 7.
            Assert.Equal(new[] { 5, 6, 7 }, upper.Select(CubeImageWidth));
        }

        // ---- jobs 17, 19, 20: run the Work path, watch the Active path ----

        [Fact]
        public void SourceMenuRunAndWatch_StartsTheWorkFile_AndWatchesTheActiveOne()
        {
            Assert.False(IceForm.TcWatch.Enabled);
            string readDir = Directory.CreateDirectory(Path.Combine(dir, "read")).FullName;
            string workDir = Directory.CreateDirectory(Path.Combine(dir, "work")).FullName;
            string read = Path.Combine(readDir, "a.psd");
            string work = Path.Combine(workDir, "a.work");
            File.WriteAllText(read, "");
            File.WriteAllText(work, "");
            string got = Path.Combine(dir, "started.txt");
            string runner = Path.Combine(dir, "runner.sh");
            // A shell script that writes its first argument to started.txt, so the test can see
            // which file it was started with.
            File.WriteAllText(runner, "#!/bin/sh\necho \"$1\" > \"" + got + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + runner + "\"").WaitForExit();
            // Registers the script as the program for .work files.
            ExStarter.MyAdd(".work", runner);

            Tray.ThisSource = new SourceData(read);
            Tray.ThisSource.WorkSet(work);
            // Refreshing the form's parts enables the watch button once the tray has a source.
            IceForm.IcePartsRefresh();
            Assert.True(IceForm.TcWatch.Enabled);
            Assert.Equal(read, GetData.ActiveSourcePath(Tray, Para.Active));
            Assert.Equal(work, GetData.ActiveSourcePath(Tray, Para.Work));

            Click(RightClick(At(MapName.Top)), "ソースメニュー", "ファイル起動＋監視");

            // The watcher is on the folder of the Active path, while the Work path is the file
            // that gets started.
            Assert.Equal(readDir, IceForm.Watch.Path);
            Assert.True(IceForm.Watch.EnableRaisingEvents);
            // Waits up to 100 × 50 ms = 5 s for the started process to write its file.
            for (int i = 0; i < 100 && !File.Exists(got); i++) System.Threading.Thread.Sleep(50);
            Assert.Equal(work, File.ReadAllText(got).Trim());
            ExStarter.MyRemove(".work");
        }

        // ---- what the position and view tools read through RawBar.GetParentData ----

        [Fact]
        public void OperateData_ComesFromTheNearestViewAndThePositionsAbove()
        {
            var line = Kids(Tray)[0];
            var lp = Pos.Default;
            lp.Point = new Point(100, 0);
            lp.Zoom = 200;
            line.Pos = lp;
            var view = Tray.ViewSet;
            view.Serect = new Rectangle(1, 2, 30, 40);
            view.CenterPoint = new Point(5, 6);
            var own = Pos.Default;
            own.Zoom = 50;
            Kids(line)[1].Pos = own;
            // Frame 2 of row 0 is cube 1 of the line.
            Fr.OperatePoint = At(MapName.Content, 2, 0);

            Assert.Equal(new Rectangle(1, 2, 30, 40), Fr.GetOperateData(RawsData.ViewSerect));
            Assert.Equal(new Point(5, 6), Fr.GetOperateData(RawsData.ViewCenter));
            Assert.Same(view, Fr.GetOperateData(RawsData.NearView));
            var add = (Pos)Fr.GetOperateData(RawsData.AddPos);
            // AddPos equals the line's Pos alone, so the cube's own zoom of 50 is not part of it.
            Assert.True(add.Equals(lp));
            // The cube reads the view's output size through its parents.
            Assert.Equal(view.OutSize, Kids(line)[1].GetParentData(RawsData.ViewOutSize));
        }
    }
}
