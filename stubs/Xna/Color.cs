// Stand-in for the XNA Framework 4.0: the Color structure (premultiplied-alpha colours).
using System;

namespace Microsoft.Xna.Framework
{
    public struct Color : IEquatable<Color>
    {
        /// <summary>
        /// Alpha is kept private here with no A property. XNA's Color has an A property and a
        /// PackedValue, so outside this assembly alpha can only be set through a constructor.
        /// </summary>
        private byte r, g, b, a;

        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            this.r = Clamp(r);
            this.g = Clamp(g);
            this.b = Clamp(b);
            this.a = Clamp(a);
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Transparent { get { return new Color(0, 0, 0, 0); } }
        public static Color Cyan { get { return new Color(0, 255, 255); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color HotPink { get { return new Color(255, 105, 180); } }
        public static Color IndianRed { get { return new Color(205, 92, 92); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color Lime { get { return new Color(0, 255, 0); } }
        public static Color LimeGreen { get { return new Color(50, 205, 50); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        public static Color operator *(Color value, float scale)
        {
            return new Color((int)(value.r * scale), (int)(value.g * scale), (int)(value.b * scale), (int)(value.a * scale));
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public bool Equals(Color other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return (int)ToArgb();
        }

        // The pixel layout of the 32bpp bitmaps behind textures: 0xAARRGGBB.
        internal uint ToArgb()
        {
            return (uint)a << 24 | (uint)r << 16 | (uint)g << 8 | b;
        }

        internal static Color FromArgb(uint argb)
        {
            Color c = new Color();
            c.a = (byte)(argb >> 24);
            c.r = (byte)(argb >> 16);
            c.g = (byte)(argb >> 8);
            c.b = (byte)argb;
            return c;
        }

        private static byte Clamp(int value)
        {
            return (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
        }

        private static int ToByte(float value)
        {
            return (int)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }
    }
}
