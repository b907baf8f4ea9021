/*
 * Drives playback and frame navigation on the first tray of a new IceForm through the entry points
 * the UI uses. Period and comma go through KeyMain.Down_Start, arrows through the Freezer's
 * non-public ProcessDialogKey, and the form's non-public Start and View mouse handlers are called
 * directly; Preview.timerShow_Tick is called in place of the timer. The constructor turns
 * FrameSkip off and sets ViewSpeed to 100 so that a tick is one frame. Dispose puts back the
 * static settings it changed and stops any playback.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IceTray;
using IceTray.Freeze;
using IceTray.IceKey;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using Xunit;

namespace IceTray.Tests
{
    /// <summary>
    /// Playback and the frame keys (jobs 4 and 13) on the first tray of a new IceForm.
    /// The tray's line gets cubes of 3, 1 and 4 frames (tray length 8); a second line,
    /// added where a test needs it, starts at frame 2 with cubes of 2 and 2.
    /// </summary>
    public class PreviewTests : IDisposable
    {
        readonly IceForm form;
        readonly Freezer fr;

        public PreviewTests()
        {
            IceParam.FrameSkip = false;
            IceParam.ViewSpeed = 100;
            form = new IceForm();
            fr = IceForm.Free;
            fr.Raw.ViewSet.FPS = 24;
            var cubes = Line(0).GetRaws(RawsMode.Joint);
            // Cube heads fall at frames 0, 3 and 4, and the line is 3 + 1 + 4 = 8 frames long.
            cubes[0].Len = 3;
            cubes[1].Len = 1;
            cubes[2].Len = 4;
        }

        public void Dispose()
        {
            // Stops playback that a failing test left on, since Preview's state is static and
            // would carry into the next test.
            if (Preview.IsPreview) Preview.TimerSwitch(false);
            IceParam.FrameSkip = true;
            IceParam.ViewSpeed = 100;
            form.Dispose();
        }

        RawBar Line(int i) { return fr.Raw.GetRaws(RawsMode.Joint)[i]; }

        void AddSecondLine()
        {
            var line = new NewLine(2);
            // With PreFrame 2, the second line's cube heads are at frames 2 and 4.
            line.PreFrame = 2;
            ((JointPrime)fr.Raw).AddJoinn(line);
        }

        void ClickContent(int frame, int row)
        {
            var p = new MapPoint(MapName.Content);
            p.Frame = frame;
            p.Row = row;
            // Sets up the markers as a click on that content cell would.
            FrClicker.MarkersSetUp(fr, p);
        }

        void Key(Keys k) { KeyMain.Down_Start(new KeyEventArgs(k), fr); }

        void Arrow(Keys k)
        {
            typeof(Freezer).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(fr, new object[] { k });
        }

        void Handler(string name)
        {
            typeof(IceForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
        }

        void Tick() { Preview.timerShow_Tick(null, EventArgs.Empty); }

        [Fact]
        public void FrameAndCubeKeysMoveTheViewPoint()
        {
            ClickContent(0, 0);

            // Period and Shift+Right step one frame, and comma and Shift+Left step back one; plain
            // arrows jump between cube heads.
            Key(Keys.OemPeriod);
            Assert.Equal(1, fr.ViewPoint.Frame);
            Arrow(Keys.Right | Keys.Shift);
            Assert.Equal(2, fr.ViewPoint.Frame);
            Key(Keys.Oemcomma);
            Arrow(Keys.Left | Keys.Shift);
            Assert.Equal(0, fr.ViewPoint.Frame);

            Arrow(Keys.Right);
            Assert.Equal(3, fr.ViewPoint.Frame);
            Arrow(Keys.Right);
            Assert.Equal(4, fr.ViewPoint.Frame);
            // Two steps from 4 reach 6, and Left returns to 4, the head of the cube holding frame
            // 6.
            Key(Keys.OemPeriod);
            Key(Keys.OemPeriod);
            Arrow(Keys.Left);
            Assert.Equal(4, fr.ViewPoint.Frame);
            Arrow(Keys.Left);
            Assert.Equal(3, fr.ViewPoint.Frame);
            Assert.Equal(MapName.Content, fr.ViewPoint.Map);
            Assert.Equal(0, fr.ViewPoint.Row);
        }

        [Fact]
        public void PlaybackTicksAdvanceUntilSwitchedOff()
        {
            Assert.False(Preview.IsPreview);

            Handler("tcStart_MouseDown");
            Assert.True(Preview.IsPreview);
            // Nothing was clicked yet, so playback starts on the compo strip at frame 0.
            Assert.Equal(MapName.Compo, fr.ViewPoint.Map);
            Assert.Equal(0, fr.ViewPoint.Frame);
            Tick();
            Tick();
            // Each tick advances one frame while FrameSkip is off.
            Assert.Equal(2, fr.ViewPoint.Frame);

            Handler("tcStart_MouseDown");
            Assert.False(Preview.IsPreview);
            // Stopping with the Start button leaves the view where playback stopped.
            Assert.Equal(2, fr.ViewPoint.Frame);
        }

        [Fact]
        public void PlayRangeLoopsThroughTrailingFrames()
        {
            ((MainTray)fr.Raw).RevFrame = 2;
            // Two trailing frames make play run over frames 0 to 9, past the 8 frames of cubes;
            // navigation starts here from frame 7.
            ClickContent(7, 0);

            Key(Keys.OemPeriod);
            Key(Keys.OemPeriod);
            Assert.Equal(9, fr.ViewPoint.Frame);
            Key(Keys.OemPeriod);
            // A step past 9 wraps to 0, and a step back from 0 wraps to 9.
            Assert.Equal(0, fr.ViewPoint.Frame);
            Key(Keys.Oemcomma);
            Assert.Equal(9, fr.ViewPoint.Frame);

            // Past the last cube head the cube keys wrap to the other end.
            Arrow(Keys.Right);
            Assert.Equal(0, fr.ViewPoint.Frame);
            Arrow(Keys.Left);
            Assert.Equal(4, fr.ViewPoint.Frame);
        }

        [Fact]
        public void UpDownMovesBetweenCompoAndRows()
        {
            AddSecondLine();
            ClickContent(3, 0);

            // Down from row 0 goes to row 1, and Down again stays there, as it is the last row.
            Arrow(Keys.Down);
            Assert.Equal(MapName.Content, fr.ViewPoint.Map);
            Assert.Equal(1, fr.ViewPoint.Row);
            Arrow(Keys.Down);
            Assert.Equal(1, fr.ViewPoint.Row);
            // Row 1 has its cube heads at 2 and 4.
            Arrow(Keys.Left);
            Assert.Equal(2, fr.ViewPoint.Frame);

            // Up twice climbs from row 1 to row 0 and then to the compo strip, keeping frame 2.
            Arrow(Keys.Up);
            Arrow(Keys.Up);
            Assert.Equal(MapName.Compo, fr.ViewPoint.Map);
            Assert.Equal(2, fr.ViewPoint.Frame);
            // On the compo strip every row's cube heads count: 0, 2, 3, 4.
            Arrow(Keys.Right);
            Assert.Equal(3, fr.ViewPoint.Frame);
            Arrow(Keys.Right);
            Assert.Equal(4, fr.ViewPoint.Frame);

            Arrow(Keys.Down);
            Assert.Equal(MapName.Content, fr.ViewPoint.Map);
            Assert.Equal(0, fr.ViewPoint.Row);
            // Down from the compo strip lands on row 0 at the same frame.
            Assert.Equal(4, fr.ViewPoint.Frame);
        }

        [Fact]
        public void ViewClickTogglesPlaybackAndReturnsToTheStart()
        {
            ClickContent(1, 0);

            Handler("View_MouseDown");
            Assert.True(Preview.IsPreview);
            Tick();
            Tick();
            Tick();
            // Playback starts at the clicked frame 1, so three ticks reach 4.
            Assert.Equal(4, fr.ViewPoint.Frame);

            Handler("View_MouseDown");
            Assert.False(Preview.IsPreview);
            // Unlike the Start button, a second View click puts the view back on the frame
            // playback began at.
            Assert.Equal(1, fr.ViewPoint.Frame);
            Assert.Equal(MapName.Content, fr.ViewPoint.Map);
        }

        [Fact]
        public void FrameSkipCatchesUpWithTimeAtTheViewSpeed()
        {
            // 24 fps: a 200 ms pause is at least 4 frames at 100 %, and 1 frame at 25 %.
            IceParam.FrameSkip = true;
            Handler("tcStart_MouseDown");
            Thread.Sleep(200);
            Tick();
            // The check is "at least" because Sleep can run longer than 200 ms.
            Assert.True(fr.ViewPoint.Frame >= 4);

            Handler("tcStart_MouseDown");
            IceParam.ViewSpeed = 25;
            // Back to frame 0 so the second run counts from zero: 0.2 s at 24 fps and 25 % is 1.2
            // frames, so one step.
            ClickContent(0, 0);
            Handler("tcStart_MouseDown");
            Thread.Sleep(200);
            Tick();
            Assert.Equal(1, fr.ViewPoint.Frame);
        }
    }
}
