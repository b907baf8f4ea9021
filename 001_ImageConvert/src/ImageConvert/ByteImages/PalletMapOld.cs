/*
 * Keeps a palette-coded layer of two bytes per pixel: a colour code, found by looking up the
 * source pixel's exact Color in a dictionary, and that pixel's alpha. BaseCreate turns the codes
 * into a four-byte-per-pixel image, CreateData, through ColorRowLine entries and stores the
 * dictionary it used. MaskCover, MaskCover_B, BoderCover and CheekOn then blend other layers into
 * CreateData, so BaseCreate has to run first or they return without effect. Every cover method
 * aligns layers by their left and top positions L and T. The border constructor also gathers
 * negative codes into changeByte, which GetChangeNewMap turns into a new coded map using base
 * layers.
 */
using System.Collections.Generic;
using System.Drawing;
using ColorPick.PalletDatas;

namespace ImageConvert.ByteImages
{
    public class PalletMapOld
    {
        int W, H;
		/// <summary>
		/// Two bytes per pixel, with the code at even offsets and the alpha at odd offsets; left
		/// null when the source image is 0 by 0.
		/// </summary>
		byte[] bt;
        int L, T;
        /// <summary>
        /// Set by BaseCreate and read by the cover methods to turn codes into ColorRowLine entries.
        /// </summary>
        Dictionary<int, ColorRowLine> MainDic;
        /// <summary>
        /// Four-byte-per-pixel result of BaseCreate, changed in place by the cover methods.
        /// </summary>
        byte[] CreateData;
        /// <summary>
        /// Same two-byte layout as bt, filled only by the border constructor for negative codes;
        /// stays null when none occur.
        /// </summary>
        byte[] changeByte;

        public Size Size { get { return new Size(W, H); } }
        /// <summary>
        /// Centre computed as left edge plus half the width; e.g. L = -3 and W = 7 give x = 0.
        /// </summary>
        public Point Point
        {
            get
            {
                int x=L + W / 2;
                int y=T+ H / 2;
                return new Point(x,y);
            }
        }

		/// <summary>
		/// Returns null for an empty layer. Pixels with zero alpha, an unknown code or no colour
		/// available stay transparent. With AlphaActive the alpha is scaled by the entry's Alpha,
		/// e.g. 200 * 128 / 255 = 100; otherwise the coded alpha is copied.
		/// </summary>
		public byte[] BaseCreate(Dictionary<int, ColorRowLine> dictionary, int BaseCode)
		{
			int whole = W * H;
			if (whole == 0) { return null; }
			CreateData = new byte[whole * 4];
			MainDic = dictionary;

			for (int i = 0; i < whole; i++)
			{
				bool Can = bt[i * 2+1] != 0;
				if (!Can) { continue; }
				byte F = bt[i * 2];
				ColorRowLine MyCol = null;
				if (!MainDic.TryGetValue(F, out MyCol)) { continue; }

				Color result;
				if (!GetBaseColorStatic(MyCol,BaseCode, out result)) { continue; }
				ColorPick.ColorBit.SetColor(CreateData, i, result);

				if (MyCol.AlphaActive)
				{ CreateData[i * 4 + 3] = (byte)(bt[i * 2 + 1] * MyCol.Alpha / 255); }
				else { CreateData[i * 4 + 3] = bt[i * 2 + 1]; }
			}
			return CreateData;
		}

		/// <summary>
		/// Tries the requested row first, then falls back to row 1, or to row 2 when row 1 was the
		/// one requested.
		/// </summary>
		private static bool GetBaseColorStatic(ColorRowLine dic, int row, out Color Result)
		{
			bool b = dic.TryGet_Color(row, out Result);
			if (b) { return true; }
			int i = 1;
			if (row == 1) { i = 2; }
			return dic.TryGet_Color(i, out Result);
		}

		/// <summary>上からマスク</summary>
		public void MaskCover(byte[] dog, Size dogS, Point dLT)
        {
            // dog is a four-byte-per-pixel image of size dogS with its top-left at dLT; sl and st
            // shift its coordinates, so dog pixel (i, j) lands at (i - sl, j - st) in this layer.
            if (CreateData == null || dog == null) { return; }
            int dW = dogS.Width;
            int dH = dogS.Height;

            int sl = L - dLT.X;
            int st = T - dLT.Y;
            for (int j = 0; j < dH; j++)
            {
                if (j - st < 0) { continue; }
                if (H - 1 < j - st) { continue; }

                int idj = j * dW;
                int idjs = (j - st) * W - sl;
                for (int i = 0; i < dW; i++, idj++, idjs++)
                {
                    if (i - sl < 0) { continue; }
                    if (W - 1 < i - sl) { continue; }

                    byte F = dog[(idj << 2) + 3];
                    if (F == 0) { continue; }
                    byte Con = bt[(idjs << 1) + 1];
                    if (Con == 0) { continue; }
                    byte C = bt[idjs << 1];
                    Color result;
                    ColorRowLine cDo;
                    if (!MainDic.TryGetValue(C, out cDo)) { continue; }

                    // Where both dog and this layer are visible, blends row 1 of the code's
                    // colours into CreateData with the dog alpha F as strength.
                    if (cDo.TryGet_Color(1, out result))
                    { ByteComposit.PixelComposit_Mask(CreateData, idjs << 2, result, F); }
                }
            }
        }
        /// <summary>上からマスク</summary>
        public void MaskCover_B(byte[] dog, Size dogS, Point dLT)
        {
            // Like MaskCover, except the colour row depends on the sum of the dog pixel's first
            // three bytes: below 255 gives row 4, below 510 row 2, otherwise row 3. Example: 100 +
            // 100 + 100 = 300 selects row 2.
            if (CreateData == null || dog == null) { return; }
            int dW = dogS.Width;
            int dH = dogS.Height;

            int sl = L - dLT.X;
            int st = T - dLT.Y;
            for (int j = 0; j < dH; j++)
            {
                if (j - st < 0) { continue; }
                if (H - 1 < j - st) { continue; }

                int idj = j * dW;
                int idjs = (j - st) * W - sl;
                for (int i = 0; i < dW; i++, idj++, idjs++)
                {
                    if (i - sl < 0) { continue; }
                    if (W - 1 < i - sl) { continue; }

                    byte F = dog[(idj << 2) + 3];
                    if (F == 0) { continue; }
                    byte Con = bt[(idjs << 1) + 1];
                    if (Con == 0) { continue; }

                    int r=1;
                    int soco=dog[idj<<2] + dog[(idj<<2)+1] + dog[(idj<<2)+2];
                    if (soco < 255) { r = 4; }
                    else if (soco < 510) { r = 2; }
                    else { r = 3; }

                    byte C = bt[idjs << 1];
                    
                    ColorRowLine cDo;
                    if (!MainDic.TryGetValue(C, out cDo)) { continue; }

                    Color result;
                    if (cDo.TryGet_Color(r, out result))
                    { ByteComposit.PixelComposit_Mask(CreateData, idjs << 2, result, F); }
                }
            }
        }
        /// <summary>
        /// Here dog is another coded layer: its alpha byte gives the strength and its code byte
        /// chooses which colour row of this pixel's entry is blended in.
        /// </summary>
        public void BoderCover(PalletMapOld dog)
        {
            if (CreateData == null || dog.bt == null) { return; }
            int dW = dog.W;
            int dH = dog.H;

            int sl = L - dog.L;
            int st = T - dog.T;
            for (int j = 0; j < dH; j++)
            {
                if (j - st < 0) { continue; }
                if (H - 1 < j - st) { continue; }

                int idj = j * dW;
                int idjs = (j - st) * W - sl;
                for (int i = 0; i < dW; i++, idj++, idjs++)
                {
                    if (i - sl < 0) { continue; }
                    if (W - 1 < i - sl) { continue; }

                    byte F = dog.bt[(idj << 1) +1];
                    if (F == 0) { continue; }
                    byte Con = bt[(idjs << 1) + 1];
                    if (Con == 0) { continue; }
                    byte C = bt[idjs << 1];
                    Color result;
                    ColorRowLine cDo;
                    if (!MainDic.TryGetValue(C, out cDo)) { continue; }

                    byte MaskON = dog.bt[idj << 1];

                    if (cDo.TryGet_Color(MaskON, out result))
                    { ByteComposit.PixelComposit_Mask(CreateData, idjs << 2, result, F); }
                }
            }
        }



		/// <summary>
		/// Reads the image's FullData as four bytes per pixel with alpha at offset 3. A 0 by 0
		/// image returns early and leaves bt null; Reverse selects the inverted scan.
		/// </summary>
		public PalletMapOld(IceDatas.IceImage ly, Dictionary<Color, int> reacts, bool Reverse)
		{
			this.W = ly.Size.Width;
			this.H = ly.Size.Height;
			if (W == 0 && H == 0) { return; }
			this.L = ly.L;
			this.T = ly.T;
			byte[] Full = ly.FullData;
			bt = new byte[W * H * 2];
			if (Reverse)
			{
				ColorScan_Reverse(Full, reacts);
				return;
			}
			ColorScan(Full, reacts);		

 
		}

		/// <summary>
		/// Codes only pixels with non-zero alpha whose exact Color is a key in reacts; all other
		/// pixels keep code 0 and alpha 0.
		/// </summary>
		private void ColorScan(byte[] Full, Dictionary<Color, int> reacts)
		{
			for (int i = 0; i < W; i++)
			{
				for (int j = 0; j < H; j++)
				{
					int Index1 = W * j + i;
					byte F = Full[Index1 * 4 + 3];
					if (F == 0) { continue; }
					Color c = ColorPick.ColorBit.GetColor(Full, Index1);
					int myCode;
					if (!reacts.TryGetValue(c, out myCode)) { continue; }
					bt[Index1 * 2] = (byte)myCode;
					bt[Index1 * 2 + 1] = F;
				}
			}
		}

		/// <summary>
		/// Marks each visible pixel whose colour is not in reacts with code 0 and alpha 255;
		/// matched and transparent pixels stay zero.
		/// </summary>
		private void ColorScan_Reverse(byte[] Full, Dictionary<Color, int> reacts)
		{
			for (int i = 0; i < W; i++)
			{
				for (int j = 0; j < H; j++)
				{
					int Index1 = W * j + i;
					byte F = Full[Index1 * 4 + 3];
					if (F == 0) { continue; }
					Color c = ColorPick.ColorBit.GetColor(Full, Index1);
					int myCode;
					if (reacts.TryGetValue(c, out myCode)) { continue; }
					bt[Index1 * 2] = 0;
					bt[Index1 * 2 +1] = 255;
				}
			}
		}

		/// <summary>
		/// Border variant: same scan as ColorScan, but negative codes go to changeByte instead of
		/// bt.
		/// </summary>
		public PalletMapOld(IceDatas.IceImage ly,Dictionary<Color, int> reacts)
        {
            this.W=ly.Size.Width;
            this.H=ly.Size.Height;
            if(W==0&& H ==0) { return; }
            this.L=ly.L;
            this.T=ly.T;
            byte[] Full=ly.FullData;
            bt=new byte[W * H * 2];
            ColorScan_Border(Full,reacts);

        }

      
        private void ColorScan_Border(byte[] Full, Dictionary<Color, int> reacts)
        {
            for (int i = 0; i < W; i++)
            {
                for (int j = 0; j < H; j++)
                {
                    int Index1 = W * j + i;
                    byte F = Full[(Index1 << 2) + 3];
                    if(F == 0) { continue; }
                    Color c = ColorPick.ColorBit.GetColor(Full, Index1);
                    int myCode;
                    if (!reacts.TryGetValue(c, out myCode)) { continue; }

                    if (myCode < 0)
                    {
                        if (changeByte == null) { changeByte = new byte[bt.Length]; }
                        // Stored negated, so code -3 is kept as byte 3, with the alpha beside it
                        // as in bt.
                        changeByte[Index1 << 1] = (byte)(-myCode);
                        changeByte[(Index1 << 1)+1] = F;
                    }
                    else
                    {
                        bt[Index1 << 1] = (byte)myCode;
                        bt[(Index1 << 1) + 1] = F;
                    }
                }
            }
        }
        /// <summary>
        /// Copies only the geometry; bt becomes a zeroed buffer of the same length.
        /// </summary>
        private PalletMapOld(PalletMapOld prime)
        {
            W = prime.W;
            H = prime.H;
            L = prime.L;
            T = prime.T;
            bt = new byte[prime.bt.Length];
        }
        public bool IsColorChange { get { return (changeByte != null); } }
        /// <summary>
        /// For every base layer overlapping this one, takes each pixel where this layer's
        /// changeByte alpha and the base alpha are both non-zero. It looks up the base code in dic,
        /// asks for the colour at row -changeByte (stored 3 is read back as -3) and maps that
        /// colour through reacts. It then writes a non-negative result code, with this layer's
        /// alpha, into a new map. Later bases overwrite earlier ones. Returns null when changeByte
        /// is null or nothing matched.
        /// </summary>
        public PalletMapOld GetChangeNewMap(List<PalletMapOld> Bases, Dictionary<int, ColorRowLine> dic, Dictionary<Color, int> reacts)
        {
            if (changeByte == null) { return null; }

            PalletMapOld myResult=null;

            foreach (PalletMapOld ly in Bases)
            {
                if (ly.bt == null) { continue; }
                int dW = ly.W;
                int dH = ly.H;
                // Offsets are reversed relative to the cover methods because the loop runs over
                // this layer's pixels: pixel (i, j) here is (i - sl, j - st) in ly.
                int sl = ly.L - L;
                int st = ly.T - T;
                for (int j = 0; j < H; j++)
                {
                    if (j - st < 0) { continue; }
                    if (dH - 1 < j - st) { continue; }
                    int idj = j * W;
                    int idjs = (j - st) * dW - sl;
                    for (int i = 0; i < W; i++, idj++, idjs++)
                    {
                        if (i - sl < 0) { continue; }
                        if (dW - 1 < i - sl) { continue; }

                        byte T1 = changeByte[(idj << 1) + 1];
                        if (T1 == 0) { continue; }
                        byte T2 = ly.bt[(idjs << 1) + 1];
                        if (T2 == 0) { continue; }
                        byte Co = ly.bt[idjs << 1];

                        ColorRowLine FindDic;
                        if (!dic.TryGetValue(Co, out FindDic)) { continue; }
                        int TR1 =-changeByte[idj<< 1];
                        Color result;
                        if (!FindDic.TryGet_Color(TR1, out result)) { continue; }
                        int FindCode;
                        if (!reacts.TryGetValue(result, out FindCode)) { continue; }
                        if(FindCode < 0) { continue; }

                        if (myResult == null) { myResult = new PalletMapOld(this); }
                        myResult.bt[idj << 1] = (byte)FindCode;
                        myResult.bt[(idj << 1) + 1] = T1;
                    }

                }
            }
            return myResult;
        
        }
        /// <summary>
        /// Where dog and this layer are both visible and the pixel's entry has CheekOK set, passes
        /// the dog pixel to ByteComposit.PixelComposit_Jozan_Mask for the matching CreateData
        /// pixel.
        /// </summary>
        public void CheekOn(byte[] dog, Size dSize, Point dLT)
        {
            if (CreateData == null || dog == null) { return; }
            int dW = dSize.Width;
            int dH = dSize.Height;

            int sl = L - dLT.X;
            int st = T - dLT.Y;
            for (int j = 0; j < dH; j++)
            {
                if (j - st < 0) { continue; }
                if (H - 1 < j - st) { continue; }

                int idj = j * dW;
                int idjs = (j - st) * W - sl;
                for (int i = 0; i < dW; i++, idj++, idjs++)
                {
                    if (i - sl < 0) { continue; }
                    if (W - 1 < i - sl) { continue; }

                    byte F = dog[(idj<<2) + 3];
                    if (F == 0) { continue; }
                    byte Con = bt[(idjs << 1) + 1];
                    if (Con == 0) { continue; }
                    byte C = bt[idjs << 1];

                    ColorRowLine cDo;
                    if (!MainDic.TryGetValue(C, out cDo)) { continue; }
                    
                    if(cDo.CheekOK)
                    { ByteComposit.PixelComposit_Jozan_Mask(CreateData, idjs<<2, dog, idj <<2); }
                }
            }
        }
    }
}
