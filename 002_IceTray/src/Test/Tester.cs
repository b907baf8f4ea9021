/*
 * Helpers that make context-menu items running an Action on click, either added straight to a
 * menu, returned for the caller to place, or timed over many repetitions.
 */
using System;
using System.Windows.Forms;

namespace IceTray.Test
{
    static class Tester
    {
        internal static void SetItem(ContextMenuStrip cms, string name, Action action)
        {
            var item = new ToolStripMenuItem(name);
            item.Click += (a, b) => { action(); };
            cms.Items.Add(item);
        }

        internal static ToolStripMenuItem ToItem(string name, Action action)
        {
            var item = new ToolStripMenuItem(name);
            // The action is called at click time, not when the item is created.
            item.Click += (a, b) => { action(); };
            return item;
        }

        internal static ToolStripMenuItem TimeCheckItem(string name, int count, Action action)
        {
            var item = new ToolStripMenuItem(name);
            item.Click += (a, b) =>
            {
                // The measured span covers all count calls plus loop overhead, so dividing by
                // count gives a per-call estimate.
                GeneralO.TimeCheck.Start();
                for (int i = 0; i < count; i++)
                    action();
                GeneralO.TimeCheck.Result(false);
            };
            return item;
        }
    }
}
