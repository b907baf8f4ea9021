/*
 * Builds a head row with a fixed cube height of 20, either by copying another OldLine's name and
 * cube frames or by reading cube and position blocks from a saved text stream. The stream reading
 * stops at the end marker or at the end of the stream.
 */
using IceTray.Files;
using System.IO;

namespace IceTray.Raws.OldLines
{
    class TopOnLine : OldLine
    {
        public override string HeadName { get { return "TopTest"; } }

        public override bool IsParallel { get { return false; } }

        public override bool ReadCount { get { return false; } }

        public TopOnLine(OldLine ln)
        {
            // The height is fixed at 20 whatever the source line uses.
            CubeH = 20;
            Name = ln.Name;
            foreach (var item in ln.Cubes)
            {
                // Each copy is a new OldCube owned by this line; only the Frame is taken from the
                // source cube, and it is assigned after CubeAdd.
                var cb = new OldCube(true, this);
                CubeAdd(cb);
                cb.Frame = item.Frame;
            }
        }

        public TopOnLine(StreamReader sr,string path)
        {
            CubeH = 20;
            var line = sr.ReadLine();
            // Lines are matched exactly; any line that is not one of the three markers is skipped.
            while (line != null)
            {
                if (line == "Cube------")
                {
                    // Adds one "■" to the status text for each cube read, and Refresh repaints it
                    // at once as a progress mark.
                    IceForm.State.Text += "■";
                    IceForm.State.Refresh();
                    // OldCube reads its own data from the same reader, so the stream has moved
                    // past the cube when the loop reads its next line.
                    var cb = new OldCube(sr,path, this);
                    CubeAdd(cb);
                }

                if (line == "Position---")
                    Pos = SaveLoad.Position_Read(sr);

                // The end marker stops reading and leaves the reader just after it for whoever
                // reads next.
                if (line == "LineEnd------")
                    break;
                line = sr.ReadLine();
            }
        }
    }
}
