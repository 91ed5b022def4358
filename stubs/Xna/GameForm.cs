// Stand-in for the XNA Framework 4.0: the game window, a Windows Forms form that shows the back
// buffer and feeds Mouse from its events, and Keyboard from the keys of every window of the game,
// as the keyboard state of XNA's thread sees them.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Input;
using WinKeys = System.Windows.Forms.Keys;
using XnaKeys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    internal sealed class GameForm : Form, IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

        private readonly Game game;
        private bool cursorHidden, mouseInside;

        public GameForm(Game game)
        {
            this.game = game;
            Text = AppDomain.CurrentDomain.FriendlyName.Replace(".exe", "");
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = game.GraphicsDevice.BackBuffer.Size;
            Application.AddMessageFilter(this);
        }

        public void UpdateCursor()
        {
            bool hide = mouseInside && !game.IsMouseVisible;
            if (hide != cursorHidden)
            {
                cursorHidden = hide;
                if (hide)
                {
                    Cursor.Hide();
                }
                else
                {
                    Cursor.Show();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap backBuffer = game.GraphicsDevice.BackBuffer;
            e.Graphics.CompositingMode = CompositingMode.SourceCopy;
            e.Graphics.DrawImage(backBuffer, new System.Drawing.Rectangle(System.Drawing.Point.Empty, backBuffer.Size));
        }

        protected override void OnPaintBackground(PaintEventArgs e) { }

        // Arrows, Tab and Enter reach the game instead of moving the focus.
        protected override bool IsInputKey(WinKeys keyData) { return true; }
        protected override bool ProcessDialogKey(WinKeys keyData) { return false; }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN || m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                WinKeys code = (WinKeys)((int)m.WParam.ToInt64() & 0xFFFF);
                bool down = m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN;
                // In this stub RightShift, RightControl and RightAlt are never reported as down,
                // because the generic codes always map to the left-hand keys; XNA reports each
                // side.
                XnaKeys key = Map(code);
                Keyboard.SetKey(key, down);
                // Releasing the generic Shift, Control or Alt key releases both sides.
                if (!down && (code == WinKeys.ShiftKey || code == WinKeys.ControlKey || code == WinKeys.Menu))
                {
                    Keyboard.SetKey(key + 1, false);
                }
            }
            return false;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            Keyboard.SetState(new KeyboardState());
            base.OnDeactivate(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // In this stub Mouse changes only on the window's own events, so moves outside the
            // window with no button held go unseen; XNA reads the cursor at each GetState.
            Mouse.Move(e.X, e.Y);
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Mouse.Move(e.X, e.Y);
            Mouse.Button(e.Button, true);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Mouse.Move(e.X, e.Y);
            Mouse.Button(e.Button, false);
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Mouse.Wheel(e.Delta);
            base.OnMouseWheel(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseInside = true;
            UpdateCursor();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseInside = false;
            UpdateCursor();
            base.OnMouseLeave(e);
        }

        // The generic Shift, Control and Alt codes become the left-hand keys.
        private static XnaKeys Map(WinKeys code)
        {
            return code == WinKeys.ShiftKey ? XnaKeys.LeftShift : code == WinKeys.ControlKey ? XnaKeys.LeftControl
                : code == WinKeys.Menu ? XnaKeys.LeftAlt : (XnaKeys)(int)code;
        }
    }
}
