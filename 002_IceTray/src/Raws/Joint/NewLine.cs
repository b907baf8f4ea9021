/*
 * A plain line of MainCube children, three by default, that accepts only MainCube, SpritCube and
 * ChildLine as children. One constructor converts an OldLine cube by cube. Clicking on a MainCube
 * child gives length, convert and split items directly; any other child builds its own menu and
 * gets a cube-or-split switch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IceTray.Raws.OldLines;

namespace IceTray.Raws.Joint
{
    class NewLine : JointRaw_Line
    {
        public NewLine()
            : this(3)
        {
        }

        public NewLine(int count)
        {
            // A count of zero or less gives an empty line.
            for (int i = 0; i < count; i++) this.AddJoinn(new MainCube());
        }

        public override string HeadName
        {
            get
            {
                return "Line";
            }
        }

        protected override bool RawCheck(RawBar rw)
        {
            // Exact type comparison, so subclasses of these types are refused.
            if (rw.GetType() == typeof(MainCube)) return true;
            if (rw.GetType() == typeof(SpritCube)) return true;
            if (rw.GetType() == typeof(ChildLine)) return true;
            return false;
        }

        public NewLine(OldLine ln)
        {
            for (int i = 0; i < ln.Cubes.Count; i++)
            {
                OldCube oldcube = ln.Cubes[i];  

                // The first cube's source path becomes the line's own. Any later cube with a
                // source starts a ChildLine, which receives i by ref and may move it; i-- cancels
                // the loop's increment so scanning resumes at the index ChildLine leaves.
                if (oldcube.SourcePath != null)
                {
                    if (i == 0)
                    {
                        this.SourcePath = oldcube.SourcePath;
                    }
                    else
                    {
                        ChildLine linecube = new ChildLine(ln, ref i);
                        this.AddJoinn(linecube);
                        i--;    //リピートのため
                        continue;  //Cass JointRaw.IceCube の while(true) の束縛がかからないため
                    }
                }
                RawBar nw = new MainCube();
                nw.Len = oldcube.Len;
                nw.Invisible = oldcube.Invisible;
                nw.IsCross = oldcube.IsCrossCube;
                nw.Selected = oldcube.Selected;
                // IsEmpty is the inverse of the old ReadCount flag.
                nw.IsEmpty = !oldcube.ReadCount;
                nw.Pos = oldcube.Pos;
                this.AddJoinn(nw);
            }
            this.Pos = ln.Pos;
            this.OutData = ln.OutData;
        }

        protected override void ContMenus_LineChild(ContextMenuStrip cms, RawBar Target, Point p, MenuOption mode)
        {
            MainCube target = Target as MainCube;
            // For a MainCube target, the menu is built here rather than by the cube, and the split
            // uses the local X of the click.
            if (target != null)     //自分の下にトレイが入っている時(子トレイの時)
            {
                MenuRM.LenChange(cms, target);
                cms.Items.Add(new ToolStripSeparator());

                target.MenuAdd_State(cms);
                MenuRM.Split(cms, this, target, p.X);
                cms.Items.Add(new ToolStripSeparator());
            }
            else
            {
                Target.ContMenusAdd(cms, p, mode);
                if (mode.IsLastTarget) MenuEXC.CubeOrSprit(cms, this, Target);
                cms.Items.Add(new ToolStripSeparator());
            }
        }

        protected override void MenuAdd_Selected(ContextMenuStrip cms)
        {
            base.MenuAdd_Selected(cms);
            // The exact type check keeps subclasses of NewLine from offering split-from-multi.
            if (this.GetType() == typeof(NewLine)) MenuEXC.SpritFromMulti(cms, this);
        }
    }
}
