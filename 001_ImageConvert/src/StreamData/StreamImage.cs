/*
 * Stores four-byte-per-pixel buffers, with alpha at offset 3, in a run-length form. Each
 * transparent run becomes a 0 byte followed by its length, and each visible pixel becomes its
 * alpha followed by its first three bytes. StreamChange_Ver1 writes and reads rows back to back,
 * and StreamChange_Ver2 writes each row as a length-prefixed block. StreamImage puts a Ver1 stream
 * into a temporary file behind a size and length header.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;

namespace StreamData
{
    public static class StreamImage
    {
        /// <summary>
        /// Holds every temp file path created, for the life of the process.
        /// </summary>
        static List<string> Ps = new List<string>();
        private static string SetStorage(byte[] bt, int w, int h)
        {
            // File layout is width and height as two ushorts, the compressed length as an int,
            // then the Ver1 data; sizes above 65535 keep only their low 16 bits.
            string path = Path.GetTempFileName();
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                byte[] bData = GetCompByteData(bt, w, h);
                WriteSize(bw, w, h);
                WriteImageLen(bw, bData.Length);
                bw.Write(bData);
            }
            Ps.Add(path);
            return path;
        }
        private static void SeekStorate()
        { 
            
        }

        static byte[] GetCompByteData(byte[] bt, int w, int h)
        {
            byte[] bRes;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                StreamChange_Ver1.WriteAll(bw, bt, new System.Drawing.Size(w, h));
                bRes = ms.ToArray();
            }
            return bRes;
        }

        private static void WriteSize(BinaryWriter bw, int w, int h)
        {
            bw.Write((ushort)w);
            bw.Write((ushort)h);
        }
        static void WriteImageLen(BinaryWriter bw, int len)
        {
            bw.Write(len);
        }
        static void ReadSize(BinaryReader br, out int w, out int h)
        {
            w = br.ReadUInt16();
            h = br.ReadUInt16();
        }
        static void ReadImageLen(BinaryReader br, out int len)
        {
            len = br.ReadInt32();
        }
    }
    public static class StreamChange_Ver1
    {
        #region Publics

        /// <summary>
        /// No size is written into the stream, so ReadAll must be given the same size; row i starts
        /// at i * W * 4.
        /// </summary>
        public static void WriteAll(BinaryWriter bw, byte[] prime, Size size)
        {
            int w = size.Width;
            int h = size.Height;

            for (int i = 0; i < h; i++)
            {
                int start = i * (w << 2);
                WriteLine(bw, prime, start, w);
            }
        }
        /// <summary>
        /// Transparent pixels only raise the run count, which is flushed before the next visible
        /// pixel and at row end. Visible pixels begin with a non-zero alpha, so a 0 byte always
        /// means a run to the reader.
        /// </summary>
        private static void WriteLine(BinaryWriter bw, byte[] bt, int start, int w)
        {
            int zero = 0;
            for (int i = 0; i < w; i++)
            {
                byte F = bt[start+3];
                if (F == 0)
                {
                    zero++;
                    start += 4;
                    continue;
                }
                if (0 < zero)
                {
                    WriteLine_Zero(bw, zero);
                    zero = 0;
                }
                bw.Write(F);
                bw.Write(bt, start, 3);
                start += 4;
            }
            if (0 < zero) { WriteLine_Zero(bw, zero); }
        }
        /// <summary>
        /// Writes false as one 0 byte, then a 255 byte while 255 or more remain, and a final byte
        /// below 255. Example: 300 gives 0, 255, 45, and exactly 255 gives 0, 255, 0.
        /// </summary>
        private static void WriteLine_Zero(BinaryWriter bw, int count)
        {
            bw.Write(false);
            while (true)
            {
                if (count < 255)
                {
                    bw.Write((byte)count);
                    return;
                }
                bw.Write((byte)255);
                count -= 255;

            }

        }

        /// <summary>
        /// Skipped pixels stay zero because the new result array starts zeroed.
        /// </summary>
        public static byte[] ReadAll(BinaryReader br, Size size)
        {
            int w = size.Width;
            int h = size.Height;
            byte[] result = new byte[w * h * 4];

            for (int i = 0; i < h; i++)
            {
                int start = i * (w << 2);
                ReadLine(br, result, start, w);
            }
            return result;
        }
        private static void ReadLine(BinaryReader br, byte[] bt, int start, int w)
        {
            int i = 0;
            while (i < w)
            {
                // A 0 byte starts a run, and its length bytes are added to i until one below 255
                // ends it; any other byte is the alpha, followed by the three channel bytes.
                byte C = br.ReadByte();
                if (C == 0)
                {
                    byte b;
                    do
                    {
                        b = br.ReadByte();
                        i += b;
                    }
                    while (255 <= b);
                    continue;
                }
                int j = start + (i << 2);
                bt[j] = br.ReadByte();
                bt[j + 1] = br.ReadByte();
                bt[j + 2] = br.ReadByte();
                bt[j + 3] = C;
                i++;
            }

        }
        #endregion
    }
    public static class StreamChange_Ver2
    {

        /// <summary>
        /// Each row is compressed on its own and preceded by its byte length as a uint, so rows can
        /// be found without decoding them.
        /// </summary>
        public static void ByteToComp(BinaryWriter bw, byte[] prime, int w, int h)
        {
            for (int i = 0; i < h; i++)
            {
                int start = i * (w << 2);
                byte[] bt = WriteOneLine(prime, start,w);
                bw.Write((uint)bt.Length);
                bw.Write(bt);
            }
        }
        private static byte[] WriteOneLine(byte[] bt, int start,int w)
        {
            byte[] result;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                int zero = 0;
                for (int i = 0; i < w; i++)
                {
                    byte F = bt[start + 3];
                    if (F == 0)
                    {
                        zero++;
                        start += 4;
                        continue;
                    }
                    if (0 < zero)
                    {
                        WriteOneLine_Zero(bw, zero);
                        zero = 0;
                    }
                    bw.Write(F);
                    bw.Write(bt, start, 3);
                    start += 4;
                }
                if (0 < zero) { WriteOneLine_Zero(bw, zero); }
                result = ms.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Same run encoding as the Ver1 writer.
        /// </summary>
        private static void WriteOneLine_Zero(BinaryWriter bw, int count)
        {
            bw.Write(false);
            while (true)
            {
                if (count < 255)
                {
                    bw.Write((byte)count);
                    return;
                }
                bw.Write((byte)255);
                count -= 255;
            }
        }

    }
}
