/*
 * Builds random strings of the given length from digits and upper and lower case letters.
 */
using System;

namespace GeneralO
{
    public static class MyRandom
    {
        public static string Get(int count)
        {
            // One Random is created lazily and shared, so quick repeated calls do not get
            // identical seeds.
            if (random == null) random = new Random();

            var st1 = "0123456789";
            var st2 = "ABCDEFGHIJKLNMOPQRSTUVWXYZ";
            var st3 = "abcdefghijklnmopqrstuvwxyz";

            // The combined pool has 62 characters, so Next(0, 62) picks an index from 0 to 61.
            var f = st1 + st2 + st3;

            // A count of 0 gives an empty string; a negative count throws when the array is
            // created.
            char[] cs = new char[count];
            for (int i = 0; i < count; i++)   //count 桁の乱数
            {
                int num = random.Next(0, f.Length);     //0 から文字列の長さまでの乱数を作る
                cs[i] = f[num];         //i 桁目に文字列から一文字選んで代入する
            }

            return new string(cs);
        }

        private static Random random;
    }
}
