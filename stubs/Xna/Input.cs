// Stand-in for the XNA Framework 4.0: keyboard and mouse input, fed by the game window (see GameForm).
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Only some of XNA's Keys members are defined here; those given keep the Windows virtual-key
    /// codes that XNA uses.
    /// </summary>
    public enum Keys
    {
        None = 0, Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40, Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 160, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        OemSemicolon = 186, OemPlus, OemComma, OemMinus, OemPeriod, OemQuestion, OemTilde,
        OemOpenBrackets = 219, OemPipe, OemCloseBrackets, OemQuotes
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    // The keys that are down, as 256 bits in a plain value: a kept state never changes afterwards.
    public struct KeyboardState
    {
        private ulong k0, k1, k2, k3;

        public KeyboardState(params Keys[] keys)
        {
            k0 = k1 = k2 = k3 = 0;
            foreach (Keys key in keys ?? new Keys[0])
            {
                Set(key, true);
            }
        }

        public bool IsKeyDown(Keys key)
        {
            int code = (int)key;
            ulong word = code < 64 ? k0 : code < 128 ? k1 : code < 192 ? k2 : k3;
            return code > 0 && code < 256 && (word >> (code & 63) & 1) != 0;
        }

        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }

        internal void Set(Keys key, bool down)
        {
            int code = (int)key;
            ulong bit = 1UL << (code & 63), set = down ? bit : 0;
            switch (code > 0 && code < 256 ? code >> 6 : -1)
            {
                case 0: k0 = k0 & ~bit | set; break;
                case 1: k1 = k1 & ~bit | set; break;
                case 2: k2 = k2 & ~bit | set; break;
                case 3: k3 = k3 & ~bit | set; break;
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
            // xButton1 and xButton2 are dropped, and this struct has no XButton1 or XButton2
            // property, both of which XNA's MouseState has.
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

        public static MouseState GetState()
        {
            lock (sync)
            {
                return state;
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

        internal static void Button(MouseButtons button, bool down)
        {
            ButtonState value = down ? ButtonState.Pressed : ButtonState.Released;
            lock (sync)
            {
                state.LeftButton = button == MouseButtons.Left ? value : state.LeftButton;
                state.MiddleButton = button == MouseButtons.Middle ? value : state.MiddleButton;
                state.RightButton = button == MouseButtons.Right ? value : state.RightButton;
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
