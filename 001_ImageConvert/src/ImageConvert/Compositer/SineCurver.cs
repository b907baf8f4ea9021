/*
 * Builds a 0..255 tone curve from a half sine wave and serves it as a lookup table. SineCurver
 * holds a seed, a split point, a boost and a pattern that applies the base curve once, twice or
 * three times, or averages one and two passes. DataRead sets these values from a text block.
 * SineConv precomputes UserConvert for every input byte, and IceConv is the pass-through base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ImageConvert.Compositer
{
    public class SineCurver
    {
        public enum ConvPtn { Normal, Dual, Three, OneHalf, None }
        public ConvPtn MyPtn = ConvPtn.Normal;
        /// <summary>
        /// Percent scale applied before the curve, clamped to 0..1000; 100 means no scaling.
        /// </summary>
        int boostP = 100;
        public int BoostPer
        {
            set { boostP = Math.Min(Math.Max(0, value),1000); }
        } 
        bool IsBoost { get { return boostP != 100; } }
        float Boost { get { float f = (float)boostP / 100.0f;  return f;} }
        int seedInt = 50;
        int SeedInt { set { seedInt = Math.Min(Math.Max(0, value), 100); } }
        double Seed
        { get { return (double)seedInt / 100.0; } }

        int sepInt = 50;
        int SepInt { set { sepInt = Math.Min(Math.Max(0, value), 100); } }
        /// <summary>
        /// Input level where the curve shape switches; the default 50 gives 50 * 255 / 100 = 127.
        /// </summary>
        byte SepByte
        {
            get { byte b = (byte)(sepInt * 255 / 100); return b; }
        }
        public SineCurver() { }
        public SineCurver(int a, int b = 50)
        {
            SeedInt = a;
            SepInt = b;
        }

        /// <summary>
        /// First scales num by Boost and clamps it to 0..255, e.g. 200 with BoostPer 178 gives 356,
        /// which is held at 255. Then applies the curve chosen by MyPtn; None returns the scaled
        /// value.
        /// </summary>
        public byte UserConvert(byte num)
        {
            if (IsBoost)
            {
                int TheNum = (int)((float)num * Boost);
                if (TheNum < 0) { num = 0; }
                else if (255 < TheNum) { num = 255; }
                else { num = (byte)TheNum; }
            }

            if (MyPtn == ConvPtn.Normal) { return Convert(num); }
            else if (MyPtn == ConvPtn.Dual) { return DualConvert(num); }
            else if (MyPtn == ConvPtn.Three) { return ThreeConvert(num); }
            else if (MyPtn == ConvPtn.OneHalf) { return OneHalfConvert(num); }
            else { return num; }
        }
        public byte Convert(byte num)
        {
           int TheNum = (int)( ConvertD(num) * 255.0 );
            if (TheNum < 0) { return 0; }
            if (255 < TheNum) { return 255; }
            return (byte)TheNum;
        }
        public byte DualConvert(byte num)
        {
            byte Th = Convert(num);
            byte Th2 = Convert(Th);
            return Th2;
        }
        byte ThreeConvert(byte num)
        {
            num = Convert(num);
            num = Convert(num);
            num = Convert(num);
            return num;
        }
        byte OneHalfConvert(byte num)
        {
            byte b1 = Convert(num);
            byte b2 = Convert(b1);
            // The sum is taken as an int, so averaging 200 and 250 gives 225 without byte
            // overflow.
            byte b = (byte)((b1+b2)/2);
            return b;
        }
        /// <summary>
        /// Maps 0..255 onto -π/2..π/2 and returns sin * normSeedL + normSeedR clamped to 0..1. Up
        /// to SepByte the amplitude and offset are both Seed; above it the amplitude becomes 1 -
        /// Seed while the offset stays Seed. With Seed 0.8, input 0 gives 0 and input 255 gives 0.2
        /// + 0.8 = 1.
        /// </summary>
        public double ConvertD(byte num)
        {
            double radian = Math.PI * (double)num / 255.0 - Math.PI / 2.0;

            double normSeedL = Seed;
            double normSeedR = Seed;
            if (num > SepByte)
            {
                normSeedL = 1.0 - normSeedL;
                normSeedR = 1.0 - normSeedL;
            }
            double y = Math.Sin(radian) * normSeedL + normSeedR;
            if (y < 0) { return 0; }
            else if (y > 1) { return 1; }
            return y;
        }
        /// <summary>
        /// Reads lines up to &lt;/ConvertCurve&gt; or the end of the stream. NumA and Boost take
        /// the next line as an integer, Using takes the next line as a pattern name only if it is
        /// one character long, and preset names on any line overwrite settings. Returns the
        /// collected names.
        /// </summary>
        public List<string> DataRead(StreamReader sr)
        {
            List<string> PtnHolders = new List<string>();
            for (string line = sr.ReadLine(); line != null; line = sr.ReadLine())
            {
                if (line.Length == 0) { continue; }
                if (line == "</ConvertCurve>") { return PtnHolders; }
                CurvePreSet(line);
                if (line == "NumA") { SetFromText(sr.ReadLine(), 1); }
                if (line == "Boost") { SetFromText(sr.ReadLine(), 0); }
                if (line == "Using")
                {
                    string st = sr.ReadLine();
                    PtnAdd(PtnHolders, st);
                }
            }
            return PtnHolders;
        }
        void CurvePreSet(string st)
        {
            if (st == "PreSetE") { SeedInt = 60; MyPtn = ConvPtn.Dual; }
            if (st == "PreSetC") { SeedInt = 80; MyPtn = ConvPtn.Dual; }
            if (st == "PreSetL") { BoostPer = 178; }
        }
        private void PtnAdd(List<string> Ptns, string ptn)
        {
            if (ptn == null) { return; }
            if (ptn.Length != 1) { return; }
            Ptns.Add(ptn);
        }
        void SetFromText(string st, int ptn)
        {
            if (st == null) { return; }
            int value;
            if (int.TryParse(st, out value))
            {
                if (ptn == 0) { BoostPer = value; }
                else if (ptn == 1) { SeedInt = value; }
                else if (ptn == 2) { SepInt = value; }
            }
        }
    }
    public class IceConv
    {
        /// <summary>
        /// Identity mapping; the two-argument indexer always returns 0.
        /// </summary>
        public virtual byte this[byte b]
        { get { return b; } }
        public byte this[byte x, byte floor]
        {get {return 0;}}
    }
    public class SineConv : IceConv
    {
        byte[] list;
        public SineConv(SineCurver sn)
        {
            list = new byte[256];
            // Uses a short counter because a byte counter could never reach 256 and the loop would
            // not end.
            for (short i = 0; i < list.Length; i++)
            {
                list[i] = sn.UserConvert((byte)i);
            }
        }
        public override byte this[byte b]
        {
            get
            {
                return list[b];
            }
        }
    }
}
