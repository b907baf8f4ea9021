/*
 * Holds the context-menu and header-menu logic shared by line-shaped joint raws. ContMenusAdd
 * finds which visible child the click hit and lets that child add its own items. Unless the mode
 * says NotOption, it then adds insert, erase and batch-convert items, chosen by whether the click
 * hit nothing, hit a direct child, or hit something nested deeper. Subclasses hook in through
 * ContMenus_LineChild and MenuAdd_Selected. HeadMenusAdd builds the header menu from visibility,
 * output, source and palette sections.
 */
using System.Drawing;
using System.Windows.Forms;
using IceTray.OnView;
using IceTray.Raws.Joint.Table;
using IceTray.Rawser;

namespace IceTray.Raws.Joint
{
    abstract class JointRaw_Line : JointRaw_Plus
    {
        public override void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode)
        {
            RawSearchInfo info = this.RSInfo(false);
            // MapSearch turns p into a child index and a point local to that child.
            MapPoint MapPoint = MapSearch(p, info);
            int cindex = MapPoint.SideIndex;
            RawBar lastraw = null;
            if (MapPoint.SideIn)
            {
                if (MapPoint.SideIn) lastraw = ViewRaws[cindex].GetOperateRaw(MapPoint);
                // The target is a direct child when the raw found at the click is that child
                // itself rather than something nested inside it.
                if (lastraw == this.ViewRaws[cindex]) mode.IsLastTarget = true;       //直属の最後の子である
            }
            else mode.NonTartet = true;

            // When the point lies past the end, the index becomes Count so that an insert appends
            // after the last child.
            if (MapPoint.SideOver) cindex = this.ViewRaws.Count;       //終端部分（次の段になる）

            //子がいるならば子に伝える
            if (MapPoint.SideIn) this.ContMenus_LineChild(cms, this.ViewRaws[cindex], MapPoint.ToPoint, mode);

            // The child's items are added before this check, so they appear even when this line's
            // own options are suppressed.
            if (mode.NotOption) return;
            this.ContMenus_LineSub(cms, lastraw, cindex, mode);
        }

        protected virtual void ContMenus_LineChild(ContextMenuStrip cms, RawBar Target, Point p, MenuOption mode)
        {
            Target.ContMenusAdd(cms, p, mode);
        }

        protected void ContMenus_LineSub(ContextMenuStrip cms, RawBar Last, int c, MenuOption mode)
        {
            // The click hit no child, so only an insert at c is offered.
            if (mode.NonTartet)
            {
                MenuRM.Insert(cms, this, c);
                return;
            }

            // A direct child gets erase and insert at c. DualLine then adds the cube-or-tray
            // switch, while other lines offer batch conversion of selected children.
            if (mode.IsLastTarget)
            {
                MenuRM.Erase(cms, this, c);

                MenuRM.Insert(cms, this, c);
                if (this is DualLine) cms.Items.Add(new ToolStripSeparator());
                if (this is DualLine) MenuEXC.CubeOrTray(cms, this, Last);

                if (!(this is DualLine)) this.MenuAdd_Selected(cms);
            }
            else
            {
                // For a nested target, BoxTable offers batch conversion only if the clicked raw is
                // among that row's joint raws; DualLine always offers it.
                if (this is BoxTable)
                {
                    System.Collections.Generic.List<RawBar> lineraws = this.ViewRaws[c].GetRaws(RawsMode.Joint);
                    if (lineraws.Contains(Last)) this.MenuAdd_Selected(cms);
                }

                if (this is DualLine) this.MenuAdd_Selected(cms);
            }
        }

        protected virtual void MenuAdd_Selected(ContextMenuStrip cms)
        {
            System.Collections.Generic.List<RawBar> selects = this.GetRaws(RawsMode.Selected);
            if (selects.Count == 0) return;
            //selectsの中にあるElementを持っている自分はどいつだ
            
            //代入
            System.Collections.Generic.List<RawBar> catchsRaws = new System.Collections.Generic.List<RawBar>();
            // Only selected raws that are direct children of this line count, and selected
            // ChildLine rows are skipped; the batch menu appears only if at least one remains.
            foreach (RawBar element in selects)
            {
                if (element is ChildLine) continue;         //チャイルドの段の選択はパス
                if (this.JoinRaws.Contains(element)) catchsRaws.Add(element);
            }

            ToolStripMenuItem menu;

            if (catchsRaws.Count != 0)      //selectの内容がある場合
            {
                //一括変換
                {
                    cms.Items.Add(new ToolStripSeparator());
                    menu = new ToolStripMenuItem("一括変換");
                    MenuRM.StatesChange(menu.DropDownItems, catchsRaws);
                    cms.Items.Add(menu);
                }
            }
        }

        /// <summary>
        /// The header menu is built in this order: visibility, output, source, then palette, with
        /// separators between.
        /// </summary>
        public override void HeadMenusAdd(ContextMenuStrip cms, int row, MenuOption mode)
        {
            MenuRM.Visible(cms, this);
            cms.Items.Add(new ToolStripSeparator());

            MenuRS.OutPut(cms, this);
            cms.Items.Add(new ToolStripSeparator());

            MenuRS.Source(cms, this, false);
            cms.Items.Add(new ToolStripSeparator());

            MenuRM.PalletMenu(cms, this);
        }
    }
}
