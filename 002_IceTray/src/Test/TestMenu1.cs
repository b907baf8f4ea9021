/*
 * Fills context menus with sample items: assorted ToolStrip item types, thread and Invoke calls,
 * mock views of color controls, tree and row-length dumps of the selected JointRaw, and a uint
 * conversion. Each handler runs only when its item is clicked and writes its result to
 * IceForm.State or a message box.
 */
using ColorPick;
using IceTray;
using IceTray.Freeze;
using IceTray.Rawser.Analyze;
using IceTray.Raws.Joint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IceTray.Test
{
    static class TestMenu1
    {
        public static void __TestToolStrip(ContextMenuStrip cms)
        {
            //区切り線
            var inner1 = new ToolStripSeparator();
            cms.Items.Add(inner1);

            //インナーテキストボックス
            var text = new ToolStripTextBox();
            text.Text = "テキスト";
            // The lambda captures the text box, so the message shows its text as it is at click
            // time, not "テキスト" fixed at creation.
            inner1.Click += (a, b) => { MessageBox.Show(text.Text); };
            cms.Items.Add(text);

            //ラベル
            var label = new ToolStripStatusLabel("ラベル");
            label.Click += (a, b) => { MessageBox.Show(label.Text); };
            cms.Items.Add(label);

            //ボタン
            var button = new ToolStripButton("ボタン");
            button.Click += (a, b) => { MessageBox.Show(button.Text); };
            cms.Items.Add(button);

            //コントロール UpDown
            var control = new NumericUpDown();
            // ToolStripControlHost lets an ordinary control such as NumericUpDown sit inside the
            // menu.
            var item = new ToolStripControlHost(control);
            cms.Items.Add(item);

            //区切り線
            var inner2 = new ToolStripSeparator();
            cms.Items.Add(inner2);
        }

        /// <summary>
        /// The Sleep blocks the calling thread for one second before the tasks are created.
        /// </summary>
        public static void HidoukiTest()
        {
            //非同期処理チェック
            System.Threading.Thread.Sleep(1000);

            //Taskで新規スレッド
            Task task = new Task(()=> {});
            // Start queues the empty task on the thread pool. Neither task is awaited, so the
            // method returns without waiting for them.
            task.Start();

            Task.Factory.StartNew(() => { Console.Write("StartNew"); });

            //フォームからInvoke
            Label lb = new Label();
            // CreateControl makes the window handle that Invoke needs.
            lb.CreateControl();
            // Invoke runs the delegate synchronously on the thread that created the handle; here
            // that is the calling thread.
            lb.Invoke((MethodInvoker)(() => { }));
        }
        public static void MockViews(ContextMenuStrip cms)
        {
            //変更表示: PaletteName 
            var palete_item = new ToolStripMenuItem("PaletteName");
            // Each click creates a new MockForm around a new control instance and shows it without
            // blocking, so repeated clicks open more windows.
            palete_item.Click += (a, b) =>
            {
                var mock = new GeneralO.MockForm(new ColorPick.ViewForm.Append.PalletAndAppend());
                mock.Show();
            };

            //変更表示: ColorPick
            var pick_item = new ToolStripMenuItem("ColorPick");
            pick_item.Click += (a, b) =>
            {
                var mock = new GeneralO.MockForm(new ColorPick.ViewForm.Picker.ColorPickControl());
                mock.Show();
            };

            cms.Items.AddRange(new ToolStripMenuItem[] { palete_item, pick_item });
        }

        public static void B(ContextMenuStrip cms, Freezer free)
        {
            //ツリー化
            ToolStripMenuItem tree_item;
            ToolStripMenuItem len_item;
            tree_item = new ToolStripMenuItem("treeテスト");
            tree_item.Click += (a, b) =>
            {
                //選択Rawの子要素をJagに変換後
                var pa = free.Raw.GetOperateRaw() as JointRaw;
                if (pa != null)
                {
                    // Converts the selection's children into a jagged int list, which JagToString
                    // turns into status text.
                    List<List<int>> list = TreeMap.TrayToIntJag(pa);
                    IceForm.State.Text = TreeMap.JagToString(list);
                }
            };
            cms.Items.Add(tree_item);

            //長さ
            len_item = new ToolStripMenuItem("Lengths");
            len_item.Click += (a, b) =>
            {
                var pa = free.Raw.GetOperateRaw() as JointRaw;
                if (pa != null)
                {
                    // Uses the same JagToString output format as the tree item, applied to the row
                    // lengths.
                    var list = RawRowAnalyze.RowLengths(pa, false);
                    IceForm.State.Text = TreeMap.JagToString(list);
                }
            };
            cms.Items.Add(len_item);
        }
        public static void A(ContextMenuStrip cms , Freezer free)
        {
            cms.Items.Add(new ToolStripSeparator());
            //uintの挙動見たくなった
            var test_m = new ToolStripMenuItem("uintテスト");
            test_m.Click += (a, b) =>
            {
                //符号なし整数testが上手く動かない原因　int
                int i = -3;
                // In the default unchecked context the bits are reinterpreted, so -3 becomes
                // 4294967293.
                uint u = (uint)i;
                IceForm.State.Text = u.ToString();
            };
            cms.Items.Add(test_m);

            //選択範囲のiマーカー参照
            var item = new ToolStripMenuItem("marker");
            item.Click += (a, b) =>
            {
                // Reads IceForm.Free rather than the free argument and joins the markers with
                // commas.
                string text = string.Join(",", IceForm.Free.Raw.CMarkers);
                IceForm.State.Text = text;
            };
            cms.Items.Add(item);

            var dele = new ToolStripMenuItem("dele");
            // Runs the delegate examples, which end by setting the status text to "event".
            dele.Click += (a, b) => { DelegateTest.DELEGATE(); };
            cms.Items.Add(dele);
        }
    }
}
