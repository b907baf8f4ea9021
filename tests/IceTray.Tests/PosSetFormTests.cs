/*
 * Checks the numeric-entry dialog behind the Position button's menu. EnterThroughMenu makes a
 * fresh IceForm and gives the current position an Alpha of 80. It queues Dialog.Answer to type X,
 * Y, Zoom and Alpha and press OK or Cancel, then clicks the menu item and reads back
 * IceForm.Free.Raw.Pos.
 */
using System.Linq;
using System.Windows.Forms;
using IceDatas;
using IceTray.Forms;
using Xunit;

namespace IceTray.Tests
{
    public class PosSetFormTests
    {
        // Position button, right click, 数値入力: the dialog edits the operated item's Pos.
        static Pos EnterThroughMenu(DialogResult answer)
        {
            using (var frm = new IceForm())
            {
                IceForm.Free.OperatePoint = new MapPoint(Freeze.MapName.Top);
                var start = IceForm.Free.CurrentPos;
                start.Alpha = 80;
                IceForm.Free.CurrentPos = start;

                var cms = new ContextMenuStrip();
                MenusC.RawPos1(cms);
                // Queued before the click, because the modal dialog blocks PerformClick until it
                // closes.
                Dialog.Answer<PosSetForm>(f =>
                {
                    f.Controls["txX"].Text = "12.5";
                    f.Controls["txY"].Text = "-30";
                    f.Controls["txZoom"].Text = "150";
                    f.Controls["txAlpha"].Text = "40";
                }, answer);
                cms.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "数値入力").PerformClick();
                return IceForm.Free.Raw.Pos;
            }
        }

        [Fact]
        public void OK_PutsTheEnteredValuesIntoTheItemsPos()
        {
            var pos = EnterThroughMenu(DialogResult.OK);
            Assert.Equal(12.5f, pos.PointX);
            Assert.Equal(-30f, pos.PointY);
            Assert.Equal(150f, pos.Zoom);
            Assert.Equal(40f, pos.Alpha);
        }

        [Fact]
        public void Cancel_LeavesTheItemAsItWas()
        {
            // Cancel must leave exactly the default Pos plus the Alpha of 80 set before the
            // dialog.
            var expected = Pos.Default;
            expected.Alpha = 80;
            Assert.True(EnterThroughMenu(DialogResult.Cancel).Equals(expected));
        }
    }
}
