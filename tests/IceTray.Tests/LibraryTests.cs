/*
 * Tests of the libraries underneath the tray: PSD writing and reading, .itpd palette save and
 * load, recolouring a layer bank through PalletRun, palette filters, and the palette editor's
 * undo. Each test gets a fresh temp folder from the constructor, and Dispose deletes it with
 * everything inside. The helpers build solid bitmaps, wrap them as named IceByte layers at a given
 * point, and compare colours by ARGB value only. The PalletRun test points the static
 * IceConnect.PalletTop at the temp folder and restores it in a finally block, so the change never
 * outlives the load.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ColorPick;
using ColorPick.PalletDatas;
using ColorPick.ViewForm;
using GeneralO;
using IceDatas;
using ImageConvert.PalletRuns;
using PsdConvert;
using Xunit;
using static IceTray.Tests.TrayUi;

namespace IceTray.Tests
{
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, since xunit builds a new instance for every test.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "icetray-lib-" + Guid.NewGuid().ToString("N"));

        public LibraryTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Sets every pixel one by one, which costs w*h calls and is only meant for the tiny images
        /// these tests use.
        /// </summary>
        static Bitmap Fill(int w, int h, Color c)
        {
            var bm = new Bitmap(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    bm.SetPixel(x, y, c);
            return bm;
        }

        /// <summary>
        /// The point becomes the layer's position, which the PSD writer later turns into a
        /// placement on the canvas.
        /// </summary>
        static IceByte Layer(string name, Bitmap bm, int x = 0, int y = 0)
        {
            return new IceByte(bm, new Point(x, y)) { Name = name };
        }

        /// <summary>
        /// Color equality in .NET also compares names, so Color.Red and an equal FromArgb colour
        /// would differ; comparing ToArgb values checks the colour alone.
        /// </summary>
        static void SameColor(Color expected, Color actual)
        {
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        // --- jobs ---

        [Fact]
        public void PsdWrittenByFileWriteIsReadBackWithItsLayersAndPixels()
        {
            var bg = Fill(8, 6, Color.Red);
            bg.SetPixel(7, 5, Color.Blue);
            var ink = Fill(4, 2, Color.FromArgb(128, 0, 200, 0));
            var group = new IceBank { Name = "grp" };
            group.Datas.Add(Layer("ink", ink, 1, -1));
            var bank = new IceBank();
            bank.Datas.Add(Layer("bg", bg));
            bank.Datas.Add(group);
            string path = Path.Combine(dir, "two.psd");

            FileCreate.FileWrite(bank, new PsdHeader(new Size(8, 6)), path);
            // ErrorSkip, so that a broken header fails here instead of waiting on a dialog
            var psd = new PsdData(path, PsdLoadMode.ErrorSkip);

            Assert.False(psd.IsError);
            Assert.Equal(new Size(8, 6), psd.Size);
            // A group is read back as a "</Layer set>" marker before its children and the group
            // layer itself after them, with the marker flagged IsUnder and the group IsTop.
            Assert.Equal(new[] { "bg", "</Layer set>", "ink", "grp" }, psd.Layers.Select(l => l.Name));
            Assert.True(psd.Layers[1].IsUnder);
            Assert.True(psd.Layers[3].IsTop);
            Assert.All(new[] { 0, 2, 3 }, i => Assert.True(psd.Layers[i].Visible));
            var rbg = psd.Layers[0];
            Assert.Equal(new Rectangle(0, 0, 8, 6), new Rectangle(rbg.X, rbg.Y, rbg.W, rbg.H));
            SameColor(Color.Red, rbg.Bitmap.GetPixel(0, 0));
            SameColor(Color.Blue, rbg.Bitmap.GetPixel(7, 5));
            var rink = psd.Layers[2];
            // The stored point is an offset of the layer's centre from the canvas centre: X = 8/2
            // - 4/2 + 1 = 3 and Y = 6/2 - 2/2 + (-1) = 1, while CenterPoint gives the original (1,
            // -1) back.
            Assert.Equal(new Rectangle(3, 1, 4, 2), new Rectangle(rink.X, rink.Y, rink.W, rink.H));
            Assert.Equal(new Point(1, -1), rink.CenterPoint);
            // The half-transparent green must keep its alpha of 128 through the write and the
            // read.
            SameColor(Color.FromArgb(128, 0, 200, 0), rink.Bitmap.GetPixel(3, 1));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PsdWithRawLayerChannelsIsReadAsAnRleOneIs_WithoutAlphaItIsOpaque(bool alpha)
        {
            // a 3x2 layer on a 4x3 canvas; R, G, B stored raw (compression 0), alpha as RLE or
            // left out, as ImageMagick writes an opaque layer
            var b = new System.Collections.Generic.List<byte>();
            // Appends v as n big-endian bytes, most significant first; be(3, 2) adds 0, 3, and
            // be(-1, 2) adds 0xff, 0xff because the shifted long keeps its sign bits and the byte
            // cast keeps the low eight.
            Action<long, int> be = (v, n) => { for (int i = n - 1; i >= 0; i--) b.Add((byte)(v >> (8 * i))); };
            int more = alpha ? 16 : 0;
            b.AddRange(System.Text.Encoding.ASCII.GetBytes("8BPS"));
            be(1, 2); be(0, 6); be(3, 2); be(3, 4); be(4, 4); be(8, 2); be(3, 2); be(0, 4); be(0, 4);
            be(98 + more, 4); be(90 + more, 4); be(1, 2);
            be(1, 4); be(1, 4); be(3, 4); be(4, 4); be(alpha ? 4 : 3, 2);
            foreach (var id in new[] { 0, 1, 2 }) { be(id, 2); be(8, 4); }
            if (alpha) { be(-1, 2); be(10, 4); }
            b.AddRange(System.Text.Encoding.ASCII.GetBytes("8BIMnorm")); be(0xff000000, 4);
            be(12, 4); be(0, 8); b.AddRange(new byte[] { 3, (byte)'r', (byte)'a', (byte)'w' });
            b.AddRange(new byte[] { 0, 0, 10, 20, 30, 40, 50, 60, 0, 0, 7, 7, 7, 8, 8, 8, 0, 0, 200, 210, 220, 230, 240, 250 });
            if (alpha) { b.AddRange(new byte[] { 0, 1, 0, 2, 0, 2, 0xfe, 0xff, 0xfe, 0xff }); }
            be(0, 4);
            string path = Path.Combine(dir, "raw.psd");
            // The bytes go straight to disk, so this file is read without passing through
            // FileCreate.
            File.WriteAllBytes(path, b.ToArray());

            var psd = new PsdData(path, PsdLoadMode.ErrorSkip);

            Assert.False(psd.IsError);
            // Single also asserts that the file holds exactly one layer.
            var ly = psd.Layers.Single();
            Assert.Equal(new Rectangle(1, 1, 3, 2), new Rectangle(ly.X, ly.Y, ly.W, ly.H));
            // Both theory cases expect alpha 255 here, so a layer without an alpha channel must
            // come out opaque.
            SameColor(Color.FromArgb(255, 10, 7, 200), ly.Bitmap.GetPixel(0, 0));
            SameColor(Color.FromArgb(255, 60, 8, 250), ly.Bitmap.GetPixel(2, 1));
        }

        [Fact]
        public void PaletteSavedAsItpdLoadsBackTheSame()
        {
            var pd = new PalletData();
            pd.SetColor(Color.Red, 0, 0);
            pd.SetColor(Color.Blue, 0, 2);
            // Cell index -1 is stored apart from the numbered cells and read back by GetColor(0,
            // -1).
            pd.SetColor(Color.Lime, 0, -1);
            pd.SetColor(Color.Yellow, 1, 0);
            pd.Lines[0].Name = "skin";
            pd.Lines[0].Alpha = 100;
            pd.Lines[1].EraseOK = true;
            pd.Lines.Add(new BorderCRL { Name = "sep" });
            pd.LoadFile = Path.Combine(dir, "pal.itpd");

            // LineSave writes to pd.LoadFile, so LoadFile has to be set before this call.
            PalletData.LineSave(pd);
            var back = PalletData.LineLoad(pd.LoadFile);

            Assert.Equal(3, back.LinesCount());
            SameColor(Color.Red, back.GetColor(0, 0));
            // A cell skipped between two set ones comes back as Color.Empty itself, not as some
            // other zero-alpha colour, hence the plain Equal.
            Assert.Equal(Color.Empty, back.GetColor(0, 1));
            SameColor(Color.Blue, back.GetColor(0, 2));
            SameColor(Color.Lime, back.GetColor(0, -1));
            Assert.Equal("skin", back.Lines[0].Name);
            Assert.Equal(100, back.Lines[0].Alpha);
            SameColor(Color.Yellow, back.GetColor(1, 0));
            Assert.True(back.Lines[1].EraseOK);
            // The BorderCRL added as the third line must still be a border after the round trip.
            Assert.True(back.IsBorder(2));
            Assert.Equal("sep", back.Lines[2].Name);
        }

        [Fact]
        public void PalletRunRecolorsTheBaseByThePaletteAndKeepsTheLinesOnTop()
        {
            // palette folder as PalletUsing.PalletCreate reads it: a name file listing an .itpd
            var pd = new PalletData { LoadFile = Path.Combine(dir, "base.itpd") };
            pd.SetColor(Color.Red, 0, 0);
            pd.SetColor(Color.Blue, 0, 1);
            pd.SetColor(Color.Lime, 1, 0);
            pd.SetColor(Color.Yellow, 1, 1);
            PalletData.LineSave(pd);
            // The .itpn name file lists the palette's base name, one entry per line, without the
            // .itpd extension.
            File.WriteAllText(Path.Combine(dir, "chara.itpn"), "base\n");
            string top = IceConnect.PalletTop;
            IceConnect.PalletTop = dir;
            PalletName pallet;
            // The finally block puts the static palette root back even if loading throws.
            try { pallet = PalletName.Loader.TryLoad(dir, "chara"); }
            finally { IceConnect.PalletTop = top; }

            var baseBm = Fill(4, 4, Color.Red);
            // The base layer is red in columns 0 and 1 and lime in columns 2 and 3, with one white
            // pixel at (1, 3).
            for (int y = 0; y < 4; y++) { baseBm.SetPixel(2, y, Color.Lime); baseBm.SetPixel(3, y, Color.Lime); }
            baseBm.SetPixel(1, 3, Color.White);
            var lineBm = Fill(4, 4, Color.Transparent);
            lineBm.SetPixel(0, 0, Color.Black);
            var bank = new IceBank();
            bank.Datas.Add(Layer("base", baseBm));
            bank.Datas.Add(Layer("line", lineBm));

            var result = PalletRun.Run(bank, new PalletInfo { PalletName = "chara" }, pallet).Img;

            // The black pixel of the line layer is drawn over the recoloured base.
            SameColor(Color.Black, result.GetPixel(0, 0));
            SameColor(Color.Blue, result.GetPixel(1, 0));
            SameColor(Color.Yellow, result.GetPixel(3, 2));
            // White is in no palette line, so that pixel comes out fully transparent.
            Assert.Equal(0, result.GetPixel(1, 3).A);
        }

        [Fact]
        public void PaletteEditorUndoesAndRedoesAColourChange()
        {
            var pd = new PalletData { LoadFile = Path.Combine(dir, "ed.itpd") };
            pd.SetColor(Color.Red, 0, 1);
            PalletData.LineSave(pd);
            using (var form = new PalletViewForm())
            {
                // The editor loads the file just saved, so the view starts with red in cell (0,
                // 1).
                form.MyCtrl.PalletFromPath(pd.LoadFile);
                var view = AllControls(form).OfType<OnePalletView>().Single();

                // The change goes through the editor's undo list, which the following DoUndo and
                // DoRedo calls walk.
                view.acColorSet_Prepare(0, 1, Color.Blue);
                SameColor(Color.Blue, view.MyData.GetColor(0, 1));
                form.MyCtrl.Undo.DoUndo();
                SameColor(Color.Red, view.MyData.GetColor(0, 1));
                form.MyCtrl.Undo.DoRedo();
                SameColor(Color.Blue, view.MyData.GetColor(0, 1));

                // A new change after an undo drops the redo.
                form.MyCtrl.Undo.DoUndo();
                view.acColorSet_Prepare(0, 1, Color.Lime);
                // This redo has nothing to replay, so lime stays and the undo after it returns to
                // red.
                form.MyCtrl.Undo.DoRedo();
                SameColor(Color.Lime, view.MyData.GetColor(0, 1));
                form.MyCtrl.Undo.DoUndo();
                SameColor(Color.Red, view.MyData.GetColor(0, 1));
            }
        }

        // --- rules those jobs rest on ---

        [Fact]
        public void PsdErrorSkipGivesUpQuietlyOnABadSignatureOrDepth()
        {
            string badSig = Path.Combine(dir, "bad.psd");
            // A file of zeros carries no valid PSD signature.
            File.WriteAllBytes(badSig, new byte[64]);
            string deep = Path.Combine(dir, "deep.psd");
            // FileCreate writes a 16-bit header, a depth the reader rejects.
            FileCreate.FileWrite(new PsdData(new PsdHeader(new Size(2, 2)) { Depth = 16 }), deep);

            foreach (var path in new[] { badSig, deep })
            {
                var psd = new PsdData(path, PsdLoadMode.ErrorSkip);
                Assert.True(psd.IsError);
                Assert.Empty(psd.Layers);
                // TryLoader.Start gives null for both files, matching the error flag on PsdData.
                Assert.Null(TryLoader.Start(path));
            }
        }

        [Fact]
        public void PalletInfoOverrideKeepsOnNullAndClearsOnNothingWord()
        {
            var parent = new PalletInfo { PalletName = "chara", AddCode = "BlackOnly", Pattern = "ab" };
            // NothingWord clears PalletName, the AddCode left null keeps the parent's value, and
            // the given Pattern replaces "ab".
            parent.Override(new PalletInfo { PalletName = PalletSettingForm.NothingWord, Pattern = "x" });

            Assert.Null(parent.PalletName);
            Assert.Equal("BlackOnly", parent.AddCode);
            Assert.Equal("x", parent.Pattern);
            // A field set to NothingWord counts as set, so such an info is not empty.
            Assert.False(new PalletInfo { AddCode = PalletSettingForm.NothingWord }.IsEmpty);
        }

        [Fact]
        public void FinalPatternJoinsThePaletteDefaultFlagByItsMarks()
        {
            var pallet = new PalletName();
            pallet.Apnd.DefaultFlag = "ab+";

            // With no pattern of its own, the info takes the palette's default flag unchanged.
            Assert.Equal("ab+", new PalletInfo().FinalPattern(pallet));
            // Because the default ends in "+", the pattern is appended to its letters: "ab" + "c"
            // gives "abc".
            Assert.Equal("abc", new PalletInfo { Pattern = "c" }.FinalPattern(pallet));
            Assert.Equal("cd", new PalletInfo { Pattern = "c/d" }.FinalPattern(pallet));
            pallet.Apnd.DefaultFlag = "ab";
            // Without the trailing "+", the info's own pattern replaces the default.
            Assert.Equal("c", new PalletInfo { Pattern = "c" }.FinalPattern(pallet));
            // A PalletData in place of a PalletName leaves the info's pattern as it is.
            Assert.Equal("c", new PalletInfo { Pattern = "c" }.FinalPattern(new PalletData()));
        }

        [Fact]
        public void FilterCodeTakesPriorityOverThePaletteAndKeepsOrDropsItsColours()
        {
            var pd = new PalletData();
            pd.SetColor(Color.Red, 0, 0);
            pd.SetColor(Color.Blue, 0, 1);
            var pallet = new PalletName();
            var baseBm = Fill(4, 4, Color.Red);
            baseBm.SetPixel(3, 3, Color.Lime);
            var lineBm = Fill(4, 4, Color.Transparent);
            lineBm.SetPixel(0, 0, Color.Black);
            // Builds a new bank for each run, sharing the same two bitmaps.
            Func<IceBank> bank = () =>
            {
                var b = new IceBank();
                b.Datas.Add(Layer("base", baseBm));
                b.Datas.Add(Layer("line", lineBm));
                return b;
            };

            // BlackOnly is applied even though a palette is passed: only black survives, and the
            // red and lime base pixels turn transparent.
            var black = PalletRun.Run(bank(), new PalletInfo { AddCode = PalletFilterCode.BlackOnly }, pallet).Img;
            // NotBorders runs with no palette at all; per the asserts, red drops out while lime
            // and the black line stay.
            var notBorders = PalletRun.Run(bank(), new PalletInfo { AddCode = PalletFilterCode.NotBorders }, null).Img;

            SameColor(Color.Black, black.GetPixel(0, 0));
            Assert.Equal(0, black.GetPixel(1, 0).A);
            Assert.Equal(0, black.GetPixel(3, 3).A);
            SameColor(Color.Black, notBorders.GetPixel(0, 0));
            Assert.Equal(0, notBorders.GetPixel(1, 0).A);
            SameColor(Color.Lime, notBorders.GetPixel(3, 3));
        }
    }
}
