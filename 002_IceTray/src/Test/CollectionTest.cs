/*
 * Small examples of LINQ, lambdas, delegates and collection lookups, each computing local values
 * or showing a message box. For example, with the list 1,2,3,4 the string built from ista is
 * "1234".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace IceTray.Test
{
    static class CollectionTest
    {
        public static void Collection()
        {
            //①コレクションを用意する
            List<int> list = new List<int>() { 1, 2, 3, 4 };

            //★延長:Select と Where
            IEnumerable<string> ista = list.Select(x => x.ToString());
            // Both queries are lazy and run only when enumerated; enumerating iwhe would give
            // "2","3","4".
            IEnumerable<string> iwhe = list.Where(x => x > 1).Select(x => x.ToString());
            string aaa = "";
            foreach (var item in ista)
            {
                aaa += item;
            }
            //★最後の統合処理
            // First LastとlinqのFunction

            {
                List<string> collection = ista.ToList();
                // a is "1", the first converted element.
                string a = collection[0];

                // All three give 2. If nothing matched, First would throw
                // InvalidOperationException, while FirstOrDefault and Find would return 0.
                int x1 = list.First(n => n > 1);
                int x2 = list.FirstOrDefault(n => n > 1);
                int x3 = list.Find(n => n > 1);

                // b is 4.
                int b = list.Last();
            }
        }
        public static void Lamda()
        {
            //② Action
            Action<int> act = x => { /*アクション*/ };

            //③ Func
            Func<int, bool> func = x => x > 1;

            //④ Predicate
            Action<int> ac = x => {/**/ };
            // The predicate is true for values above 1, so List.Find with it returns the first
            // such element.
            Predicate<int> pd = x => x > 1; //pd の条件が true にする参照を探して返す

            //⑤
            Func<int, int, bool> f1 = (x,y) => { return x>y; };
            // For example, f2(5,3) returns "2".
            Func<int, int, string> f2 = (x,y) => { return (x-y).ToString(); };
            Func<int, int, int, string> f3 = (x,y,z) => 
            {
                List<int> l = new List<int>() { x, y, z };
                // Sorting ascending and taking the last element gives the largest value: f3(3,7,5)
                // returns "一番大きな値は[7]".
                int m = l.OrderBy(n=>n).Last();
                return "一番大きな値は[" + m.ToString() + "]";
            };

            //⑤-2 lamda を引数に渡すデリゲートが受け取る
            Func<List<int>, int> f4 = list => list.OrderBy(i => i).LastOrDefault();

        }
        public static void IEnumerable()
        {
            //列挙可能な型
            //foreach出来る

            IEnumerable<string> iEnu = new List<string>();
            // A new string[3] holds three nulls, so the array and list copied below also contain
            // three nulls.
            iEnu = new string[3];

            //限定かつ速い
            string[] str = iEnu.ToArray();

            //カウントとか出来る
            List<string> sallie = iEnu.ToList();

            // first is null, because element 0 was never set.
            string first = sallie[0];
        }
        static void Test_First()
        {
            List<int> intList = new List<int>() { 1, 2, 3, 4, 5 };
            // No element equals 6, so FindIndex returns -1 and the message box shows "-1".
            int intNo = intList.FindIndex(
                new Predicate<int>(
                    delegate(int i)
                    {
                        return (i == 6);
                    }));

            MessageBox.Show(intNo.ToString());
        }


        static void Test_Intersect()
        {
            // Rectangle.Contains needs X <= p.X < X + Width, and with width 0 this fails for
            // (0,0), so the box shows "False---{X=0,Y=0,Width=0,Height=2}".
            Rectangle frame = new Rectangle(0, 0, 0, 2);
            Rectangle nest = new Rectangle(2, -2, 4, 1);
            Point pix = Point.Empty;
            MessageBox.Show(frame.Contains(pix) + "---" + frame.ToString());
        }
    }
}
