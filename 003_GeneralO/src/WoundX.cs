using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralO
{
	/// <summary>
	/// Hosts a UserControl in a resizable tool window that does not show in the taskbar.
	/// </summary>
	public class MockForm : Form
	{
		public MockForm(){ }
		public MockForm(UserControl cont)
		{
			MockSet(cont);			
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
		}
		/// <summary>
		/// The client area takes the control's current size, and the anchors on all four sides make
		/// the control follow later window resizes.
		/// </summary>
		protected void MockSet(UserControl cont)
		{
			cont.Parent = this;
			ClientSize = cont.Size;
			cont.BorderStyle = BorderStyle.FixedSingle;
			cont.Anchor = AnchorStyles.Top | AnchorStyles.Bottom| AnchorStyles.Left | AnchorStyles.Right;
			this.Text = cont.Text;
		}
		
	}

	public static class MockStatic
	{
		public static void Show(UserControl cont)
		{
			MockForm f = new MockForm(cont);
			f.Show();
		}
		/// <summary>
		/// One window per control. When its window closes, the control is detached from the form
		/// and the entry is removed, so the control can be shown again in a new window.
		/// </summary>
		static Dictionary<UserControl, MockForm> dic;
		public static void ShowOnDic(UserControl cont)
		{
			if(cont==null) throw new Exception();
			if(cont.IsDisposed) throw new Exception();

			if(dic == null) dic = new Dictionary<UserControl, MockForm>();
			MockForm f;
			dic.TryGetValue(cont, out f);
			if(f == null)
			{
				f = new MockForm(cont);
				f.FormClosed += delegate { cont.Parent = null; dic.Remove(cont); };
				dic.Add(cont, f);
				f.Show();				
			}
			else
				f.Activate();
		}
		
		
	}
}
