/*
 * Builds ToolStripDropDown popups that host any control through a ToolStripControlHost with zero
 * margin and padding. CreateHost wraps a control directly, while CreateHostOnPanel first reparents
 * the control onto a new Panel and hosts that panel. The two SetNewDropDown overloads add the host
 * to a fresh dropdown. The colored overload also gives the host a 2-pixel padding, so the
 * dropdown's back color shows as a border. Public methods combine these steps and either return
 * the dropdown or show it under a sender control.
 */
using System.Windows.Forms;
using System.Drawing;

namespace GeneralO
{
    public static class ControlHostFactory
    {
        #region テスト用

        /// <summary>
        /// Shows the control on a panel framed by a blue border beneath sender, through the
        /// Show_ControlUnder extension.
        /// </summary>
        public static void ShowTest(Control ctrl, Control sender)
        {
            var host = CreateHostOnPanel(ctrl);
            var dd = SetNewDropDown(host, Color.Blue);
            dd.Show_ControlUnder(sender);
        }
        public static void ShowTest1(Control ctrl, Control sender)
        {
            var host = CreateHost(ctrl);
            var dd = SetNewDropDown(host);
            dd.Show_ControlUnder(sender);
        }
        #endregion

        public static ToolStripDropDown GetDDStraight(Control ctrl)
        {
            var host = CreateHost(ctrl);
            var dd = SetNewDropDown(host);
            return dd;
        }


        /// <summary>
        /// Uses the same host settings as CreateHost, but puts the host into a ContextMenuStrip
        /// instead of a plain ToolStripDropDown.
        /// </summary>
        public static ToolStripDropDown GetDDTest(Control ctrl)
        {
            ToolStripControlHost host = new ToolStripControlHost(ctrl);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            host.BackColor = SystemColors.Control;

            // Create a ToolStripDropDown control.
            ToolStripDropDown toolStripDropDown = new ContextMenuStrip();
            toolStripDropDown.Items.Add(host);

            return toolStripDropDown;
        }

        public static ToolStripDropDown GetDDOnPanelBorder(Control ctrl)
        {
            var host = CreateHostOnPanel(ctrl);
            var dd = SetNewDropDown(host, Color.Blue);
            return dd;
        }



        private static ToolStripControlHost CreateHost(Control c)
        {
            var host = new ToolStripControlHost(c);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            host.BackColor = SystemColors.Control;
            return host;
        }
        private static ToolStripControlHost CreateHostOnPanel(Control c)
        {
            Panel p = new Panel();
            // Setting Parent moves the control into the panel's Controls, taking it out of any
            // previous parent.
            c.Parent = p;
            return CreateHost(p);
        }




        private static ToolStripDropDown SetNewDropDown(ToolStripControlHost host)
        {
            var dd = new ToolStripDropDown();
            dd.Items.Add(host);
            return dd;
        }
        private static ToolStripDropDown SetNewDropDown(ToolStripControlHost host, Color color)
        {
            ToolStripDropDown dd = new ToolStripDropDown();
            dd.Items.Add(host);
            dd.Margin = Padding.Empty;
            dd.Padding = Padding.Empty;
            // The gap comes from host padding, not dropdown padding: with 2 pixels on each side, a
            // 2-pixel strip of the dropdown color surrounds the hosted control.
            host.Padding = new Padding(2);
            dd.BackColor = color;
            return dd;
        }
    }


    /// <summary>
    /// グループにして　パネル上で表示
    /// </summary>
	internal class ControlHostRef
	{
		/// <summary>
		/// Shows a blue-framed dropdown holding a panel with an inner panel; ctrl is used only as
		/// the coordinate origin for placing it.
		/// </summary>
		void SourceView(Rectangle rect, Control ctrl)
		{
            #region 入力対象コントロール

            var p = new Panel();
            var panel = new Panel();
            p.Parent = panel;

            ToolStripControlHost host = new ToolStripControlHost(panel);

            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;

            // This assignment replaces the empty padding set just above, leaving a 2-pixel border
            // for the blue back color to show through.
            host.Padding = new Padding(2);

            host.BackColor = SystemColors.Control;
            #endregion

            #region ツールストリップ
            // Create a ToolStripDropDown control.
            ToolStripDropDown toolStripDropDown = new ToolStripDropDown();
            toolStripDropDown.Margin = Padding.Empty;
            toolStripDropDown.Padding = Padding.Empty;
            toolStripDropDown.Items.Add(host);

            toolStripDropDown.BackColor = Color.Blue;

            // Places the popup 5 pixels left of rect and 3 pixels below it in ctrl's client
            // coordinates; for example, rect (10,20,100,30) gives (5,53) before the conversion to
            // screen coordinates.
            Point pPan = new Point(rect.Left - 5, rect.Bottom + 3);
            pPan = ctrl.PointToScreen(pPan);

            toolStripDropDown.Show(pPan);
            #endregion

        }
	}
}
