/*
 * Routes keyboard input to the freeze view. On key-down the key data is logged and the Shift
 * modifier is recorded; when a Freezer is given, copy, cut, paste and frame-step shortcuts are
 * tried first, and any other key goes to the raw bar if the operate point is in the content map.
 * The static Shift flag is shared: any key-down carrying Shift sets it and every key-up clears it.
 * Separate helpers turn digit keys into a number push and arrow keys into cube or frame moves,
 * with KeySub masking key codes and modifiers.
 */
using System.Windows.Forms;
using IceTray.Act;

namespace IceTray.IceKey
{
    static class KeyMain
    {
        /// <summary>
        /// Set by Down_Start when the event carries Shift, and cleared by Up.
        /// </summary>
        public static bool Shift = false;
        public static void Up(KeyEventArgs e)
        {
            // Cleared on every key-up, whichever key was released, so letting go of any key drops
            // the flag.
            Shift = false;
        }

        public static void Down_Start(KeyEventArgs e, Freeze.Freezer fr)
        {
            string debug = e.KeyData.ToString();
            IceForm.DebugState(debug);

            // Recorded before the null check, so Shift is tracked even when no freezer is active.
            if(e.Shift == true) Shift = true;
            if (fr == null) return;
            Down_Freeze(e, fr);
        }

        static void Down_Freeze(KeyEventArgs e, Freeze.Freezer fr)
        {
            // Shortcuts take priority: when one matches, the view is refreshed and the key never
            // reaches the raw bar.
            if (FreezeKeyMethod(e.KeyData, fr))
            {
                IceForm.ReView(OnView.ViewReflect.Freeze);
                return;
            }
            Down_Raw(e, fr.Raw, fr.OperatePoint);
        }

        static void Down_Raw(KeyEventArgs e, Raws.RawBar tray, MapPoint operate)
        {
            // Keys are forwarded only when the operate point lies in the Content map; in any other
            // map the key is dropped without effect.
            if (operate.Map == Freeze.MapName.Content)
            {
                tray.KeyDown(operate.ToPoint, e);
                IceForm.ReFree(OnView.ViewReflect.Freeze);
            }
        }

        static bool FreezeKeyMethod(Keys k, Freeze.Freezer fr)
        {
            // Compared against the full KeyData, so modifiers must match exactly: Ctrl+Shift+C is
            // not copy. The second PosCopy argument is false for copy and true for cut.
            if (k == (Keys.C | Keys.Control))
            {
                Rawser.RawSub.PosCopy(fr, false);
                return true;
            }
            if (k == (Keys.X | Keys.Control))
            {
                Rawser.RawSub.PosCopy(fr, true);
                return true;
            }
            if (k == (Keys.V | Keys.Control))
            {
                Rawser.RawSub.PosPaste(fr);
                return true;
            }
            // Period and comma step one frame forward or back, the same as Shift+Right and
            // Shift+Left in ArrowKey.
            if (k == Keys.OemPeriod)
            {
                Freeze.Preview.NextFrame(fr, 1);
                return true;
            }
            if (k == Keys.Oemcomma)
            {
                Freeze.Preview.NextFrame(fr, -1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the top-row keys D0 to D9 match. Keypad digits, and any digit held with a modifier,
        /// fall to default and return false. For example, Keys.D3 gives index 3, which is passed to
        /// NumberPush.
        /// </summary>
        public static bool NumkeyCheckAndRun(Keys e, Raws.RawBar Target)
        {
            int index = -1;
            switch (e)
            {
                case Keys.D0:
                    index = 0;
                    break;
                case Keys.D1:
                    index = 1;
                    break;
                case Keys.D2:
                    index = 2;
                    break;
                case Keys.D3:
                    index = 3;
                    break;
                case Keys.D4:
                    index = 4;
                    break;
                case Keys.D5:
                    index = 5;
                    break;
                case Keys.D6:
                    index = 6;
                    break;
                case Keys.D7:
                    index = 7;
                    break;
                case Keys.D8:
                    index = 8;
                    break;
                case Keys.D9:
                    index = 9;
                    break;
                default:
                    break;
            }
            // The -1 start value means no digit matched.
            if (index < 0) return false;
            StateAction.NumberPush(Target, index);
            return true;
        }

        public static void ArrowKey(Freeze.Freezer fr, Keys k)
        {
            // KeyCheck strips the modifiers, so Shift+Right still counts as Right; KeyCheckM then
            // tests the Shift bit on its own.
            if (KeySub.KeyCheck(k, Keys.Right))          //右
            {
                if (KeySub.KeyCheckM(k, Keys.Shift))
                {
                    Freeze.Preview.NextFrame(fr, 1);
                }
                else
                {
                    Freeze.Preview.NextCube(fr, true);
                }
            }
            else if (KeySub.KeyCheck(k, Keys.Left))      //左
            {
                if (KeySub.KeyCheckM(k, Keys.Shift))
                {
                    Freeze.Preview.NextFrame(fr, -1);
                }
                else
                {
                    Freeze.Preview.NextCube(fr, false);
                }
            }
            else if (KeySub.KeyCheck(k, Keys.Up))        //上
            {
                // Up passes false and Down passes true to UpDownFrame.
                Freeze.Preview.UpDownFrame(fr, false);
            }
            else if (KeySub.KeyCheck(k, Keys.Down))      //下
            {
                Freeze.Preview.UpDownFrame(fr, true);
            }
            else
            {
                string debug = "■DialogKey■ " + k.ToString();
                IceForm.DebugState(debug);           //デバッグ用
            }
        }
    }

    static class KeySub
    {
        public static bool KeyCheck(Keys data, Keys code)
        {
            // Masking with Keys.KeyCode drops the modifier bits, so Ctrl+Right compares equal to
            // Right.
            return ((data & Keys.KeyCode) == code);
        }

        /// <summary>
        /// True when every bit of code is set in data, so code may combine modifiers such as
        /// Shift|Control and data may carry extra ones.
        /// </summary>
        public static bool KeyCheckM(Keys data, Keys code)
        {
            //+（加算）と |（論理和）は同様、Shiftの後にCtrlとかもつけれるしや！
            return ((data & code) == code);
        }
    }
}
