/*
 * Opens the view settings dialog on the free raw's view parameters; on OK, saves the project and
 * refreshes frozen.
 */
using System.Windows.Forms;
using IceTray.Forms;
using IceTray.Datas;

namespace IceTray.Act
{
	static class Trigger
	{
		public static void SizeFpsConfig()
		{
			ViewParams vp = IceForm.Free.Raw.ViewSet;
			ViewSettingForm vsf = new ViewSettingForm(vp);
			if (vsf.ShowDialog() == DialogResult.OK)
			{
				vsf.ProjectSave();
				IceForm.ReFree(OnView.ViewReflect.Freeze);
			}
		}
	}
}
