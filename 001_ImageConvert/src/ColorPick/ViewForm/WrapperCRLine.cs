/*
 * Wraps one ColorRowLine, given at construction, in an internal field.
 */
using ColorPick.PalletDatas;

namespace ColorPick.ViewForm
{
    class WrapperCRLine
    {
        internal ColorRowLine Line;

        internal WrapperCRLine(ColorRowLine ln)
        {
            Line = ln;
        }
    }
}
