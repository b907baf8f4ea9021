/*
 * Test helpers. One method adds two items to a menu: one runs a name check, and the other's
 * handler does nothing. LongTimeObject's constructor blocks the creating thread.
 */
using System.Windows.Forms;

namespace IceTray.Test
{
    static class OtherTest
    {
        public static void Tempkaikikaki(ContextMenuStrip cms)
        {
            ToolStripMenuItem tempItem = new ToolStripMenuItem("tempテスト");
            tempItem.Click += (s, e) =>
            {
                Files.Out.SourceListTest.nameCheck();
            };
            cms.Items.Add(tempItem);


            ToolStripMenuItem readItem = new ToolStripMenuItem("Readテスト");
            readItem.Click += (s, e) =>
            {

            };
            cms.Items.Add(readItem);
        }
    }
    class LongTimeObject
    {
        public LongTimeObject()
        {
            // Blocks the calling thread for 2000 ms, i.e. 2 seconds.
            System.Threading.Thread.Sleep(2000);
        }
    }

}
