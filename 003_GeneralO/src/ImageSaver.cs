/*
 * Holds a bitmap and a name that are set separately; Save writes the bitmap to the path
 * PathKeeper.GetRenamePath gives for that name, and does nothing until both are set.
 */
using System.Drawing;

namespace GeneralO
{
    public class ImageSaver
    {
        Bitmap img = null;
        string name = null;

        public void Set(Bitmap i)
        {
            this.img = i;
        }

        public void Set(string s)
        {
            this.name = s;
        }

        public void Save(PathKeeper pather)
        {
            if (img == null) return;
            if (name == null) return;

            var path = pather.GetRenamePath(name);

            img.Save(path);
        }

    }
}
