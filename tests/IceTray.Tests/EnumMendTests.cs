/*
 * Checks that IceTop.LoL on the tray's top element does what each IceTopOpr value asks for. The
 * constructor shows a fresh IceForm, finds its one Tatch and counts Invalidated events on the
 * Freezer and on the view. Each test moves the Tatch to 0, so only a recalculation brings it back
 * to Free.Right - 100.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IceTray.Parts;
using Xunit;

namespace IceTray.Tests
{
    /// <summary>
    /// IceTopOpr lost Inval to a /// comment, so ReLoad was 1; these go through IceTop.LoL with the
    /// tray's own Freezer and view.
    /// </summary>
    public class EnumMendTests : IDisposable
    {
        readonly IceForm form;
        readonly Control menu;
        int freeInvalidated, viewInvalidated;

        public EnumMendTests()
        {
            form = new IceForm();
            form.Show();
            // Lets the shown form handle its pending messages before its controls are looked up.
            Application.DoEvents();
            menu = IceForm.Free.Controls.OfType<Tatch>().Single();
            IceForm.Free.Invalidated += (s, e) => freeInvalidated++;
            IceForm.MyView.Invalidated += (s, e) => viewInvalidated++;
        }

        public void Dispose() { form.Dispose(); }

        [Fact]
        public void ReLoadRecalculatesTheFreezerAndInvalOnlyRepaintsIt()
        {
            menu.Left = 0;

            IceTop.LoL(IceTopElm.TopFree, IceTopOpr.Inval);
            Assert.Equal(1, freeInvalidated);
            Assert.Equal(0, menu.Left);

            IceTop.LoL(IceTopElm.TopFree, IceTopOpr.ReLoad);
            Assert.Equal(IceForm.Free.Right - 100, menu.Left);
        }

        [Fact]
        public void CheckedOperationsKeepTheirReloadAndRepaint()
        {
            menu.Left = 0;

            IceTop.LoL(IceTopElm.TopFree, IceTopOpr.ReloadWithCheck);
            Assert.Equal(IceForm.Free.Right - 100, menu.Left);

            Images.PalletUsing.TrayReset();
            Assert.Equal(1, viewInvalidated);
        }
    }
}
