using System.Collections.Generic;
using ColorPick;
using Xunit;

namespace IceTray.Tests
{
    public class PalletSettingFormTests
    {
        [Fact]
        public void UntouchedDialogGivesBackTheCurrentSettings()
        {
            using (var form = new PalletSettingForm())
            {
                form.SetList(new[] { "skin", "hair" }, new List<string> { "BlackOnly" });
                form.SetCurrent("renamed", "HairTest", "ab+");
                Assert.Equal(new[] { "renamed", "HairTest", "ab+" }, new[] { form.PalletName, form.AddName, form.FlagText });

                form.SetCurrent("hair", null, null);
                Assert.Equal(new[] { "hair", null, null }, new[] { form.PalletName, form.AddName, form.FlagText });
            }
        }
    }
}
