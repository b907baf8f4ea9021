using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IceTray.Freeze;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;

namespace IceTray.Tests
{
    /// <summary>
    /// What the tests do as a user does it: points in the tray, its right-click menus, controls of a form.
    /// </summary>
    internal static class TrayUi
    {
        internal static Freezer Fr { get { return IceForm.Free; } }

        internal static List<RawBar> Kids(RawBar rw) { return rw.GetRaws(RawsMode.Joint); }

        internal static MapPoint At(MapName map, int frame = 0, int row = 0)
        {
            var mp = new MapPoint(map);
            mp.Frame = frame;
            mp.Row = row;
            return mp;
        }

        /// <summary>The right click in the tray: operate point, then the item's menus.</summary>
        internal static ToolStripItemCollection RightClick(MapPoint mp)
        {
            Fr.OperatePoint = mp;
            var cms = IceForm.ClearMenu;
            Fr.Raw.GetMenus(cms, mp);
            return cms.Items;
        }

        internal static ToolStripMenuItem Item(ToolStripItemCollection items, params string[] path)
        {
            ToolStripMenuItem found = null;
            foreach (var name in path)
            {
                found = items.OfType<ToolStripMenuItem>().First(i => i.Text == name);
                items = found.DropDownItems;
            }
            return found;
        }

        internal static void Click(ToolStripItemCollection items, params string[] path)
        {
            Item(items, path).PerformClick();
        }

        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        internal static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (var d in AllControls(k)) yield return d;
            }
        }
    }

    /// <summary>
    /// A real IceForm (created, not shown) and a temp folder for one tray test; the watcher a test
    /// switched on is switched off again.
    /// </summary>
    public abstract class TrayFixture : IDisposable
    {
        protected readonly IceForm form;
        protected readonly string dir;

        protected TrayFixture(string prefix)
        {
            form = new IceForm();
            dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            if (IceForm.Watch != null) { IceForm.Watch.EnableRaisingEvents = false; IceForm.Watch = null; }
            form.Dispose();
            try { Directory.Delete(dir, true); } catch { }
        }

        private protected static MainTray Tray { get { return (MainTray)IceForm.Free.Raw; } }
    }
}
