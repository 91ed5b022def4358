// Stand-in for the XNA Framework 4.0: keyboard and mouse input, fed by the game window's events.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0,
        Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40, Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
        OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
        OemTilde = 192, OemOpenBrackets = 219, OemPipe = 220, OemCloseBrackets = 221, OemQuotes = 222
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    // A 256-bit set of key codes; a plain value, so an old state never changes under its holder.
    public struct KeyboardState
    {
        private ulong k0, k1, k2, k3;

        public KeyboardState(params Keys[] keys)
        {
            k0 = k1 = k2 = k3 = 0;
            if (keys != null)
            {
                foreach (Keys key in keys)
                {
                    Set(key, true);
                }
            }
        }

        public bool IsKeyDown(Keys key)
        {
            int code = (int)key;
            if (code <= 0 || code > 255)
            {
                return false;
            }
            ulong mask = 1UL << (code & 63);
            switch (code >> 6)
            {
                case 0: return (k0 & mask) != 0;
                case 1: return (k1 & mask) != 0;
                case 2: return (k2 & mask) != 0;
                default: return (k3 & mask) != 0;
            }
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            List<Keys> keys = new List<Keys>();
            for (int code = 1; code < 256; code++)
            {
                if (IsKeyDown((Keys)code))
                {
                    keys.Add((Keys)code);
                }
            }
            return keys.ToArray();
        }

        internal void Set(Keys key, bool down)
        {
            int code = (int)key;
            if (code <= 0 || code > 255)
            {
                return;
            }
            ulong mask = 1UL << (code & 63);
            switch (code >> 6)
            {
                case 0: k0 = down ? k0 | mask : k0 & ~mask; break;
                case 1: k1 = down ? k1 | mask : k1 & ~mask; break;
                case 2: k2 = down ? k2 | mask : k2 & ~mask; break;
                default: k3 = down ? k3 | mask : k3 & ~mask; break;
            }
        }
    }

    public static class Keyboard
    {
        private static readonly object sync = new object();
        private static KeyboardState state;

        public static KeyboardState GetState()
        {
            lock (sync)
            {
                return state;
            }
        }

        // Stand-in only: lets tests and hosts without a window set the keys that are down.
        public static void SetState(KeyboardState keyboardState)
        {
            lock (sync)
            {
                state = keyboardState;
            }
        }

        internal static void SetKey(Keys key, bool down)
        {
            lock (sync)
            {
                state.Set(key, down);
            }
        }
    }

    public struct MouseState
    {
        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton,
            ButtonState rightButton, ButtonState xButton1, ButtonState xButton2)
            : this()
        {
            X = x;
            Y = y;
            ScrollWheelValue = scrollWheel;
            LeftButton = leftButton;
            MiddleButton = middleButton;
            RightButton = rightButton;
        }

        public int X { get; internal set; }
        public int Y { get; internal set; }
        public int ScrollWheelValue { get; internal set; }
        public ButtonState LeftButton { get; internal set; }
        public ButtonState MiddleButton { get; internal set; }
        public ButtonState RightButton { get; internal set; }
    }

    public static class Mouse
    {
        private static readonly object sync = new object();
        private static MouseState state;

        // The game window, if one is open; SetPosition moves the real cursor over it.
        internal static System.Windows.Forms.Control Window;

        public static MouseState GetState()
        {
            lock (sync)
            {
                return state;
            }
        }

        public static void SetPosition(int x, int y)
        {
            lock (sync)
            {
                state.X = x;
                state.Y = y;
            }
            System.Windows.Forms.Control window = Window;
            if (window != null && window.IsHandleCreated)
            {
                System.Windows.Forms.Cursor.Position = window.PointToScreen(new System.Drawing.Point(x, y));
            }
        }

        // Stand-in only: lets tests and hosts without a window set the mouse state.
        public static void SetState(MouseState mouseState)
        {
            lock (sync)
            {
                state = mouseState;
            }
        }

        internal static void Move(int x, int y)
        {
            lock (sync)
            {
                state.X = x;
                state.Y = y;
            }
        }

        internal static void Button(System.Windows.Forms.MouseButtons button, bool down)
        {
            ButtonState value = down ? ButtonState.Pressed : ButtonState.Released;
            lock (sync)
            {
                switch (button)
                {
                    case System.Windows.Forms.MouseButtons.Left: state.LeftButton = value; break;
                    case System.Windows.Forms.MouseButtons.Middle: state.MiddleButton = value; break;
                    case System.Windows.Forms.MouseButtons.Right: state.RightButton = value; break;
                }
            }
        }

        internal static void Wheel(int delta)
        {
            lock (sync)
            {
                state.ScrollWheelValue += delta;
            }
        }
    }
}
