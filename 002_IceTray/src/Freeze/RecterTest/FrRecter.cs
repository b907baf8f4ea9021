/*
 * Builds one outline rectangle for each row length of the wrapped RawBar, stacks them downward
 * from a starting y, and draws them. SetHeads must run before DrawHeads, because the rectangle
 * array stays null until then.
 */
namespace IceTray.Freeze.RecterTest {
    using IceTray.Raws;
    using IceTray.Rawser.Analyze;
    using System.Collections.Generic;
    using System.Drawing;

    class FrRecter {
        RawBar prime;
        Rectangle[] ItemsHeads;

        public FrRecter(RawBar rw) {
            prime = rw;
        }

        public void SetHeads(float y, float zoomY) {
            SetRecter.Heads(y, zoomY, this);
        }
        public void DrawHeads(Graphics g) {
            foreach (Rectangle r in ItemsHeads)
                g.DrawRectangle(DrawToolI.Pen, r);
        }

        private static class SetRecter {
            /// <summary>
            /// Each height is the row length times zoomY, and each gap is SpaceH times zoomY. For
            /// example, lengths 10 and 20 with zoomY 2, SpaceH 5 and y 0 give tops 0 and 30 and
            /// heights 20 and 40.
            /// </summary>
            internal static void Heads(float y, float zoomY, FrRecter fr) {
                int X = FreezeSize.DrawX;
                int w = FreezeSize.HeadW;
                List<int> List = RawRowAnalyze.RowLengths(fr.prime, false);
                fr.ItemsHeads = new Rectangle[List.Count];
                for (int i = 0; i < List.Count; i++) {
                    float h = List[i] * zoomY;
                    fr.ItemsHeads[i] = new Rectangle(X, (int)y, w, (int)h); ;
                    // y stays a float, so truncation happens only in each Rectangle and does not
                    // add up across rows.
                    y += h + (FreezeSize.SpaceH * zoomY);
                }
            }
        }
    }
}
