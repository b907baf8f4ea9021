/*
 * Timing and memory experiments wired to menu items through GeneralO.TimeCheck, comparing ways of
 * reading color channels and filling byte arrays, bitmaps and memory streams. Objects that need to
 * stay allocated go into a shared static list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace IceTray.Test
{
    static class TimeCheckTest
    {
        /// <summary>
        /// Everything added here stays reachable for the life of the process, so the garbage
        /// collector cannot reclaim it. Nothing removes entries, so each click adds more.
        /// </summary>
        private static List<object> stock = new List<object>();
        public static void TimeCheckTest3(ContextMenuStrip cms)
        {
            // Each item runs its body 1,000,000 times; the byte-array variants also allocate a new
            // array on every call.
            var color = Tester.TimeCheckItem("color", 1000000, () => {
                Color c = Color.Gray;
                int r = c.R;
                int g = c.G;
                int b = c.B;
            });

            var cint = Tester.TimeCheckItem("cint", 1000000, () => {
                byte[] b = new byte[] { 128, 128, 128 };
                byte r = b[0];
                byte g = b[1];
                byte bb = b[2];
            });

            var cint2 = Tester.TimeCheckItem("cint2", 1000000, () => {
                byte[] b = new byte[3];
                b[0] = 128;
                b[1] = 128; 
                b[2] = 128;
                byte r = b[0];
                byte g = b[1];
                byte bb = b[2];
            });

            cms.Items.Add(color);
            cms.Items.Add(cint);
            cms.Items.Add(cint2);
        }
        public static void TimeCheckTest2(ContextMenuStrip cms)
        {
            ToolStripMenuItem pix_m = new ToolStripMenuItem("color");
            pix_m.Click += (a, b) =>
            {
                GeneralO.TimeCheck.Start();
                // Reads Color.Pink on every pass, 10,000,000 times, while the next item fetches it
                // once into c before the loop.
                for (int i = 0; i < 10000000; i++)
                    Color.Pink.ToArgb();                
                GeneralO.TimeCheck.Result(false);
            };
            cms.Items.Add(pix_m);

            ToolStripMenuItem pix_m2 = new ToolStripMenuItem("color2");
            pix_m2.Click += (a, b) =>
            {
                GeneralO.TimeCheck.Start();
                Color c = Color.Pink;
                for (int i = 0; i < 10000000; i++)
                    c.ToArgb();
                GeneralO.TimeCheck.Result(false);
            };
            cms.Items.Add(pix_m2);

            ToolStripMenuItem pix_m3 = new ToolStripMenuItem("colorint");
            pix_m3.Click += (a, b) =>
            {
                //byte の取得方法が遅いのか　
                GeneralO.TimeCheck.Start();
                for (int i = 0; i < 10000000; i++)
                {
                    Color c = Color.Pink;
                    var r = c.R;
                    var g = c.G;
                    var bb = c.B;
                }
                GeneralO.TimeCheck.Result(false);
            };
            cms.Items.Add(pix_m3);
        }
        public static void TimeCheckTest1(ContextMenuStrip cms)
        {
            ToolStripMenuItem byte_m = new ToolStripMenuItem("byte");
            byte_m.Click += (a, b) =>
            {
                GeneralO.TimeCheck.Start();
                for (int i = 0; i < 15; i++)
                {
                    // Each array is 4,000,000 bytes, so 15 arrays take about 60 MB.
                    var barr = new byte[1000 * 1000 * 4]; //巨大配列作成して適当な間隔で乗せておく
                    for (int j = 0; j < barr.Length; j++)
                    {
                        // Every 12th byte gets 0x80: indices 0, 12 and so on up to 3,999,996,
                        // which is 333,334 bytes per array.
                        if (j % (4 * 3) == 0)
                            barr[j] = 0x80;
                    }
                    stock.Add(barr);
                }
                GeneralO.TimeCheck.Result(false);
            };
            cms.Items.Add(byte_m);

            ToolStripMenuItem img_m = new ToolStripMenuItem("img");
            img_m.Click += (a, b) =>
            {
                GeneralO.TimeCheck.Start();
                for (int i = 0; i < 15; i++)
                {
                    // The default pixel format for Bitmap(int, int) is 32 bits per pixel, about 4
                    // MB of pixels for each of the 15 bitmaps.
                    var im = new Bitmap(1000 , 1000);
                    stock.Add(im);
                }
                GeneralO.TimeCheck.Result(false);
            };
            cms.Items.Add(img_m);

            ToolStripMenuItem memory_m = new ToolStripMenuItem("memory");
            memory_m.Click += (a, b) =>
            {
                GeneralO.TimeCheck.Start();
                for (int i = 0; i < 1000000; i++)
                {
                    var mem = new MemoryStream();
                    // Only streams whose index is a multiple of 12 get the 15 bytes 0 to 14:
                    // 83,334 of the 1,000,000 streams. The rest stay empty but are still kept in
                    // stock.
                    if (i % 12 == 0)
                    {
                        for (int j = 0; j < 15; j++)
                        {
                            mem.WriteByte(((byte)j));
                        }
                    }
                    stock.Add(mem);
                }
                GeneralO.TimeCheck.Result(false);
            };
            cms.Items.Add(memory_m);
        }
    }
}
