/*
 * Shows how delegates combine and how a method can be assigned to an EventHandler.
 */
using System;
using System.Windows.Forms;

namespace IceTray.Test
{
    static class DelegateTest
    {
        private delegate int TestMethod(int n);
        public static void DELEGATE()
        {
            int num = 3;

            TestMethod Method;

            //メソッドをデリゲートへ返す key
            Method = n => n * 2;

            //メソッドを登録
            Method = n => { return n * 2; };

            //全部呼ばれる
            Method += n => { return n + 2; ; };
            Method += n => { return n + 2; ; };
            // All three handlers run, but only the last return value comes back: for 3 this is 5.
            Method(num);

            //既存メソッドから
            Method = dele_Child;
            // If invoked, dele_Child would now run twice, and for 3 the call would return 9.
            Method += dele_Child;

            //イベント to メソッドのキー
            EventHandler eve;
            eve = event_Child; //同じ型のイベントには入れる
            // Calls event_Child right away, which sets the status text to "event".
            eve(null, EventArgs.Empty);
        }
        static void event_Child(object s, EventArgs e)
        {
            IceForm.State.Text = "event";
        }
        static int dele_Child(int n)
        {
            return n + n + n;
        }
    }
}
