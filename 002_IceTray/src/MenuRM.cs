/*
 * Builds the entries of a bar's right-click menu, one group per public method. Each method creates
 * ToolStripMenuItems, reads the bar's current state for the label or check mark, and attaches a
 * click handler. The handler either flips a property on the bar itself or passes the bar to
 * StateAction, ActRigger, IceAction or PalletUsing. It then appends the item to the strip or
 * collection it was given. Callers build a menu by calling several methods in turn, so item order
 * follows call order. Erase, Split and the shrink entry of LenChange add nothing when their
 * precondition fails.
 */
using GeneralO;

using IceTray.Act;
using IceTray.Datas;
using IceTray.Files.Out;
using IceTray.Forms;
using IceTray.Images;
using IceTray.OnView;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using IceTray.Rawser.Remad;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace IceTray
{
    static class MenuRM
    {
        /// <summary>
        /// タグアクションでの可変させるか否かのアクションだけでなくて隠す処理も
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="raw"></param>
        public static void Open(ContextMenuStrip cms, RawBar raw)
        {
            Open(cms, raw, "開く", "閉じる");
        }
        public static void Open(ContextMenuStrip cms, RawBar raw, string oName, string cName)
        {
            // The state is read once, when the menu is built. The label and the value sent on
            // click both come from that snapshot. For example, if Open is true, the item reads 閉じる
            // and clicking sends false.
            bool state = raw.Open;
            var name = state ? cName : oName;
            var tsm = new ToolStripMenuItem(name);
            tsm.Click += delegate { StateAction.ParaState(raw, Para.Open, !state); };
            cms.Items.Add(tsm);
        }
        /// <summary>
        /// 非表示 checkタグ 付きの切り替え処理
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="raw"></param>
        public static void Visible(ContextMenuStrip cms, RawBar raw)
        {
            var tsm = new ToolStripMenuItem("非表示");
            // The check mark mirrors Invisible as it was when the menu was built. The click
            // handler negates the live value instead.
            if (raw.Invisible == true)
            { tsm.Checked = true; }
            tsm.Click += delegate
            {
                raw.Invisible = !raw.Invisible;
                // The view is redrawn after the flag changes, so the bar appears or disappears at
                // once.
                IceForm.ReFree( ViewReflect.Freeze);
            };
            cms.Items.Add(tsm);
        }
        /// <summary>
        /// Cubeの長さを変える命令
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="Target"></param>
        public static void LenChange(ContextMenuStrip cms, RawBar Target)
        {
            var tsm = new ToolStripMenuItem("伸ばす");
            tsm.Click += delegate
            { ActRigger.LenChange(Target, true); };
            cms.Items.Add(tsm);

            // Shrinking is only offered while Len is above 1. With Len 1 the menu shows only 伸ばす,
            // so this menu cannot shrink a bar below length 1.
            if (Target.Len > 1)
            {
                var tsmM = new ToolStripMenuItem("縮める");
                tsmM.Click += delegate
                { ActRigger.LenChange(Target, false); };
                cms.Items.Add(tsmM);
            }
        }
        public static void StatesChange(ToolStripItemCollection Items, RawBar rw)
        {
            // The single bar is wrapped in a one-element list, so it gets the same entries as a
            // multi-bar selection.
            StatesChange(Items, new List<RawBar> { rw });
        }
        /// <summary>
        /// ステートの切り替えリスト。
        /// これはCubeの時だけ。
        /// 3つが親をなす
        /// </summary>
        /// <param name="Items"></param>
        /// <param name="Raws"></param>
        public static void StatesChange(ToolStripItemCollection Items, List<RawBar> Raws)
        {
            //個々
            {
                //元
                Dictionary<string, StateName> f = new Dictionary<string, StateName>
                {
                    {"通常",StateName.Nomal },
                    {"非表示",StateName.InVisivle },
                    {"補完",StateName.Cross },
                    {"空",StateName.Empty },
                    {"左を参照",StateName.IsLeft },
                    {"空＋補完",StateName.EmptyCross },
                    {"空＋左参照",StateName.EmptyIsLeft }
                };
                // Each handler captures its own state local, so every item applies the value
                // paired with its own label.
                foreach (var sv in f.Keys)
                {
                    string key = sv;
                    var state = f[key];
                    var item = new ToolStripMenuItem(key);
                    item.Click += delegate
                    {
                        // The whole list goes to one call, so a single click sets the chosen state
                        // on every selected bar.
                        StateAction.CubeStateArray(Raws, state);
                    };
                    Items.Add(item);
                }
            }
            //区切り
            Items.Add(new ToolStripSeparator());
            //数字をリセット
            {
                var item = new ToolStripMenuItem("数字リセット");
                item.Click += delegate
                {
                    // Unlike the state items, the number reset is applied bar by bar in a loop.
                    foreach (RawBar Target in Raws)
                        StateAction.NumberReset(Target);
                };
                Items.Add(item);
            }
        }
        /// <summary>
        /// Backgroundの背景色にも使われるだけど、アクティブの切り替えコマンド
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="Target"></param>
        public static void ActiveOn(ContextMenuStrip cms, RawBar Target)
        {
            var item = new ToolStripMenuItem("アクティブ");
            // The check mark shows Active at build time. The click passes only Para.CubeActive and
            // no target value, so the new value is left to ParaState.
            item.Checked = Target.Active;
            item.Click += delegate
            {
                StateAction.ParaState(Target, Para.CubeActive);
            };
            cms.Items.Add(item);
        }

        /// <summary>
        /// Cubeの実績値とOUTDATAの一致を切り替えるコマンド
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="raw"></param>
        public static void ReadTrain(ContextMenuStrip cms, RawBar raw)
        {
            var item = new ToolStripMenuItem("データ直列");
            if (raw.TrainReading == true)
            { item.Checked = true; }
            item.Click += delegate
            {
                // The flag is flipped before MainWatchChange runs, so that call already sees the
                // new TrainReading value.
                raw.TrainReading = !raw.TrainReading;
                raw.MainWatchChange(null, true);
            };
            cms.Items.Add(item);
        }
        /// <summary>
        /// Jointの一時的なパレット編集機能
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="Target"></param>
        public static void PalletMenu(ContextMenuStrip cms, JointRaw Target)
        {
            // With palette use on, two entries are added: a palette selection and the palette
            // settings form. With it off, only the non-palette selection is added.
            if (PalletUsing.IsPalletUse)
            {
                PalletUsing.PalletSellect_UsePalette(cms, Target);
                PalletUsing.PalletSettingFormShow(cms, Target);
            }
            else
            { PalletUsing.PalletSellect_NonPalette(cms, Target); }
        }
        /// <summary>
        /// 削除命令
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="jr"></param>
        /// <param name="index"></param>
        public static void Erase(ContextMenuStrip cms, JointRaw jr, int index)
        {
            // The index is resolved against the joint's bar list in RawsMode.Joint. An index that
            // IndexContains rejects adds no item.
            var list = jr.GetRaws(RawsMode.Joint);
            if (list.IndexContains(index) == false)
            { return; }
            var target_raw = list[index];
            Erase(cms, jr, target_raw);
        }
        /// <summary>
        /// JointRaw専用
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="parent"></param>
        /// <param name="rw"></param>
        public static void Erase(ContextMenuStrip cms, RawBar parent, RawBar rw)
        {
            Erase(cms, parent, rw, "削除");
        }
        public static void Erase(ContextMenuStrip cms, RawBar parent, RawBar rw,string name)
        {
            // Only a JointRaw parent can remove a child. Any other parent, or null, silently adds
            // no item.
            var target_jr = parent as JointRaw;
            if (target_jr == null) { return; }
            //削除できないときはコマンドを作成しない。
            if (Checker.IsCanRemove(target_jr) == false) { return; }
            var tsm2 = new ToolStripMenuItem(name);
            cms.Items.Add(tsm2);
            // The handler removes the bar captured at build time from the captured joint.
            tsm2.Click += delegate
            { IceAction.RemoveRaw(target_jr, rw); };
        }
        /// <summary>
        /// 挿入
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="Target"></param>
        /// <param name="i"></param>
        public static void Insert(ContextMenuStrip cms, JointRaw Target, int i)
        {
            var tsm1 = new ToolStripMenuItem("挿入");
            tsm1.Click += delegate
            { ActRigger.DefaultInsert(Target, i); };
            cms.Items.Add(tsm1);
        }
        /// <summary>
        /// RawBaroのMove。
        /// Raw或はRaws何れかのItemの番地
        /// 
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="jr"></param>
        /// <param name="rw"></param>
        /// <param name="index"></param>
        public static void MoveUp(ContextMenuStrip cms, JointRaw jr, RawBar rw, int index)
        {
            var tsm1 = new ToolStripMenuItem("上へ");
            tsm1.Click += delegate
            { IceAction.MoveRaw(jr, index, rw, null); };
            cms.Items.Add(tsm1);
        }
        /// <summary>
        /// Cubeの分割の表示命令
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="jr"></param>
        /// <param name="cb"></param>
        /// <param name="amari"></param>
        public static void Split(ContextMenuStrip cms, JointRaw jr, MainCube cb, int amari)
        {
            int split_max = 0;
            // When the precheck fails, no 分割 item is added. When it passes, amari is handed
            // unchanged to IceAction.Split on click.
            if (ExMove.Split_PreCheck(jr, cb, amari, ref split_max) == false)
            { return; }

            var tsm1 = new ToolStripMenuItem("分割");
            tsm1.Click += delegate
            { IceAction.Split(jr, cb, amari); };
            cms.Items.Add(tsm1);
        }
    }
}
