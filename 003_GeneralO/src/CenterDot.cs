/*
 * Wraps WinForms mouse handling into small toggle objects. Each one has its own lock object and an
 * on flag, so a repeated call does nothing. SwitchSystem runs one callback on the first ON and the
 * other on the first OFF after it. ClickSystem subscribes to MouseDown when it is built and hooks
 * MouseUp only after a press; it fires its action when the release point lies inside the control's
 * draw rectangle. ClickSystemLR overrides that firing step to split left and right buttons, and
 * OnMoveSystem attaches or detaches a MouseMove handler that forwards each point to its callback.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralO
{
    public class SwitchSystem
    {
        object locker = new object();

        bool on = false;

        Action onAct;
        Action offAct;

        public SwitchSystem(Action a1, Action a2)
        {
            onAct = a1;
            offAct = a2;
        }


        public void ON()
        {
            lock (locker)
            {
                // The flag makes ON idempotent, so a second ON without an OFF in between does not
                // run onAct again.
                if (!on)
                {
                    if (onAct != null) onAct();
                    // The flag is set only after onAct returns, so if onAct throws, the switch
                    // stays off and the next ON runs it again.
                    on = true;
                }
            }
        }


        public void OFF()
        {
            lock (locker)
            {
                if (on)
                {
                    if (offAct != null) offAct();
                    on = false;
                }
            }
        }
    }

    /// <summary>
    /// トグルで動作。
    /// </summary>
    public class ClickSystem
    {
        object locker = new object();

        bool on = false;
        Control c;

        protected Action act;
        public ClickSystem(Control cc, Action aa)
        {
            c = cc;
            act = aa;

            c.MouseDown += new MouseEventHandler(c_MouseDown);
        }

        private void c_MouseDown(object sender, MouseEventArgs e)
        {
            lock (locker)
            {
                if (!on)
                {
                    // MouseUp is subscribed only while a press is pending, so a click counts only
                    // as a press followed by a release on this control.
                    c.MouseUp += new MouseEventHandler(c_MouseUp);
                    on = true;
                }
            }
        }


        private void c_MouseUp(object sender, MouseEventArgs e)
        {
            lock (locker)
            {
                if (on)
                {
                    var _r = c.GetDrawRect();
                    var _p = e.GetPoint();

                    // Releasing outside the rectangle cancels the click, but the MouseUp handler
                    // is still removed and the flag cleared below.
                    if (_r.Contains(_p))
                    {
                        ActRun(e);
                    }

                    // Removing a new delegate instance works because delegates to the same method
                    // on the same target compare equal.
                    c.MouseUp -= new MouseEventHandler(c_MouseUp);
                    on = false;
                }
            }
        }


        /// <summary>
        /// Subclasses override this to pick a callback from the release's mouse button.
        /// </summary>
        protected virtual void ActRun(MouseEventArgs e)
        {
            if (act != null) act();
        }
    }

    public class ClickSystemLR : ClickSystem
    {
        enum MousePtn { DoubleOne, DoubleTwo }


        Action actR;
        MousePtn ptn = MousePtn.DoubleTwo;
        public ClickSystemLR(Control cc, Action aL, Action aR)
            : base(cc, aL)
        {
            actR = aR;
        }

        protected override void ActRun(MouseEventArgs e)
        {
            // With DoubleTwo a left release runs act, a right release runs actR, and any other
            // button runs nothing; DoubleOne would run act for any button.
            switch (ptn)
            {
                case MousePtn.DoubleOne:
                    if (act != null) act();
                    break;
                case MousePtn.DoubleTwo:
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            if (act != null) act();
                            break;
                        case MouseButtons.Right:
                            if (actR != null) actR();
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }
    }



    public class OnMoveSystem
    {
        object locker = new object();

        Control cont;
        Action<Point> act;
        public OnMoveSystem(Control c, Action<Point> a)
        { cont = c; act = a; }


        bool on = false;

        private void c_MouseMove(object sender, MouseEventArgs e)
        {
            if (act != null)
                act(e.GetPoint());
        }

        public void ON()
        {
            lock (locker)
            {
                if (!on)
                {
                    // The on flag stops the handler from being added twice, which would make each
                    // move invoke act twice.
                    cont.MouseMove += c_MouseMove;
                    on = true;
                }
            }
        }


        public void OFF()
        {
            lock (locker)
            {
                if (on)
                {
                    cont.MouseMove -= c_MouseMove;
                    on = false;
                }
            }
        }
    }
}
