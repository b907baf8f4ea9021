/*
 * Holds small path helpers for building output file names. PathFactory keeps a directory and an
 * extension and builds new paths by putting a head name between them. PathFactChecker records
 * which of those two parts is missing. PathKeeper splits one path into full, directory, head and
 * extension and can rebuild renamed paths. RenameMaker produces numbered names from a counter and,
 * with MyRename, finds the first name not already in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GeneralO
{
    public class PathFactChecker
    {
        private PathFactory Fact;
        /// <summary>
        /// Stays at 0 unless Check finds a missing part: -1 for no factory, 1 for a null Dir, 2 for
        /// a null EX.
        /// </summary>
        private int NothingCode;

        public PathFactChecker(PathFactory pf)
        {
            this.Fact = pf;
            this.Check();
        }

        private void Check()
        {
            if (this.Fact == null)
            {
                this.NothingCode = -1;
                return;
            }

            var dir = this.Fact.Dir;
            if (dir == null)
            {
                this.NothingCode = 1;
                return;
            }
            else
            {
                // DirCheck returns false, so a non-null Dir always goes on to the extension check.
                if (this.DirCheck(dir)) return;
            }

            var ex = this.Fact.EX;
            if (ex == null)
            {
                this.NothingCode = 2;
                return;
            }

        }

        private bool DirCheck(string dir)
        {
            return false;
        }
        /// <summary>
        /// True when the factory, Dir and EX are all non-null.
        /// </summary>
        public bool IsAllOK
        {
            get
            {
                return this.NothingCode == 0;
            }
        }
    }

    public class PathFactory
    {
        public string Dir { get; set; }
        public string EX { get; set; }

        public PathFactory()
        {

        }
        public PathFactory(string path)
        {
            // A null path leaves Dir and EX null, which PathFactChecker reports.
            if (path == null) return;

            this.Dir = Path.GetDirectoryName(path);
            // The extension keeps its dot: "C:\a\b.txt" gives Dir "C:\a" and EX ".txt".
            this.EX = Path.GetExtension(path);
        }

        public void SetSide(string path)
        {
            this.Dir = Path.GetDirectoryName(path);
            this.EX = Path.GetExtension(path);
        }
        public void SetSide(string dir, string ex)
        {
            this.Dir = dir;
            this.EX = ex;
        }

        public string GetNewPath(string hd)
        {
            // With Dir "C:\a" and EX ".txt", GetNewPath("c") gives "C:\a\c.txt".
            return Path.Combine(this.Dir, hd + this.EX);
        }
        public string GetNewPath(string hd, string ex)
        {
            return Path.Combine(this.Dir, hd + ex);
        }

        public void DirctoryNext(string under)
        {
            // Moves the factory one folder deeper; later GetNewPath calls build inside the
            // subfolder.
            this.Dir = Path.Combine(this.Dir, under);
        }
    }
    public class PathKeeper
    {
        public string Full { get; set; }
        public string Dir { get; set; }
        public string Head { get; set; }
        public string EX { get; set; }

        public PathKeeper(string path)
        {
            // A null path leaves every part null, so IsNullError is true.
            if (path == null) return;

            this.Full = path;
            this.Dir = Path.GetDirectoryName(path);
            this.Head = Path.GetFileNameWithoutExtension(path);
            this.EX = Path.GetExtension(path);
        }

        public string GetWithoutEx()
        {

            // Returns the literal text "Error" instead of a path when nothing was stored.
            if (this.IsNullError) return "Error";
            return Path.Combine(this.Dir, this.Head);
        }

        public string GetRenamePath(string newHead)
        {
            return Path.Combine(this.Dir, newHead + this.EX);
        }

        public bool ErrorCheck()
        {
            if (this.IsNullError) return true;
            // The null check runs first, so the file is only looked up when a path exists.
            if (this.IsMissingError) return true;

            return false;
        }

        public bool IsNullError
        {
            get
            {
                return this.Full == null;
            }
        }
        public bool IsMissingError
        {
            get
            {
                return !File.Exists(this.Full);
            }
        }
    }

    public class RenameMaker
    {
        public string Front { get; set; }
        public string Back { get; set; }
        public RenameMaker(string f, string b, int c)
        {
            this.Front = f;
            this.Back = b;
            this.Count = c;
        }
        public RenameMaker(string f, string b) : this(f, b, 0) { }
        public RenameMaker(string f) : this(f, null, 0) { }

        /// <summary>
        /// The number used for the next generated name; each Get call uses it and then adds one.
        /// </summary>
        public int Count { get; set; }
        public string GetKakkoAndNext()
        {
            // A null Front or Back counts as an empty string.
            var front = this.Front != null ? this.Front : "";
            var back = this.Back != null ? this.Back : "";

            // Front "img", Back ".png" and Count 0 give "img(0).png", and Count becomes 1.
            var next = front + MyRename.ToKakkoNum(this.Count) + back;
            this.Count++;

            return next;
        }
        public string GetZeroNumAndNext()
        {
            var front = this.Front != null ? this.Front : "";
            var back = this.Back != null ? this.Back : "";

            var next = front + MyRename.ToZeroNum(this.Count) + back;
            this.Count++;

            return next;
        }
        public string CheckAndGetKakko(List<string> list)
        {
            // At most 1000 names are tried. The counter keeps advancing, so a later call starts
            // after the last name tried.
            const int Limit = 1000;
            for (int i = 0; i < Limit; i++)
            {
                var next = this.GetKakkoAndNext();
                // If "img(0).png" is already in the list, the next candidate "img(1).png" is
                // returned.
                if (!list.Contains(next))
                {
                    return next;
                }
            }
            // "_Error" is returned as a name, not thrown, when all 1000 candidates are taken.
            return "_Error";
        }
    }


}
