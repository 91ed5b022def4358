// Stand-in for the XNA Framework 4.0: the software rasterizer behind SpriteBatch. Each target pixel
// centre is mapped back into the texture (nearest texel, none outside the source rectangle or the
// texture), and premultiplied colours are blended the way XNA's blend states do. Large draws are
// split into row bands over the cores.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Graphics
{
    internal unsafe sealed class Rasterizer
    {
        private enum Mode { Opaque, Alpha, Additive, Multiply, Generic }

        [ThreadStatic]
        private static uint[] buffer;
        private byte* dst, src;
        private int dstStride, dstWidth, dstHeight, srcStride, x0, x1;
        private Mode mode;
        private Blend colorSource, colorDestination, alphaSource, alphaDestination;
        private bool multiplyAlpha;
        private uint tint;
        private long uMin, uSpan, vMin, vSpan, du, dv;
        private double det, m11, m12, m21, m22, ox, oy;

        public void Begin(BitmapData destination, BlendState state)
        {
            dst = (byte*)destination.Scan0;
            dstStride = destination.Stride;
            dstWidth = destination.Width;
            dstHeight = destination.Height;
            // Only the four blend factors are read; the BlendState's ColorBlendFunction,
            // AlphaBlendFunction, BlendFactor and ColorWriteChannels are ignored, so every mode
            // adds, where XNA can subtract, take the min or max, or mask channels.
            colorSource = state.ColorSourceBlend;
            colorDestination = state.ColorDestinationBlend;
            alphaSource = state.AlphaSourceBlend;
            alphaDestination = state.AlphaDestinationBlend;
            mode = Is(Blend.One, Blend.Zero) ? Mode.Opaque : Is(Blend.One, Blend.InverseSourceAlpha) ? Mode.Alpha
                : Is(Blend.SourceAlpha, Blend.One) ? Mode.Additive : Mode.Generic;
            if ((colorSource == Blend.DestinationColor && colorDestination == Blend.Zero)
                || (colorSource == Blend.Zero && colorDestination == Blend.SourceColor))
            {
                mode = Mode.Multiply;
                multiplyAlpha = (alphaSource == Blend.DestinationAlpha && alphaDestination == Blend.Zero)
                    || (alphaSource == Blend.Zero && alphaDestination == Blend.SourceAlpha);
            }
        }

        public void Draw(SpriteItem item, Bitmap target)
        {
            Bitmap texture = item.Texture.Bitmap;
            if (texture == null)
            {
                throw new ObjectDisposedException("Texture2D");
            }
            Rectangle s = item.Source;
            tint = item.Tint;
            m11 = item.M11;
            m12 = item.M12;
            m21 = item.M21;
            m22 = item.M22;
            ox = item.Dx;
            oy = item.Dy;
            det = m11 * m22 - m12 * m21;
            if ((tint == 0 && (mode == Mode.Alpha || mode == Mode.Additive)) || s.Width <= 0 || s.Height <= 0 || Math.Abs(det) < 1e-9)
            {
                return;
            }
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < 4; i++)
            {
                double tx = (i & 1) == 0 ? s.X : s.Right, ty = (i & 2) == 0 ? s.Y : s.Bottom;
                double x = tx * m11 + ty * m21 + ox, y = tx * m12 + ty * m22 + oy;
                minX = Math.Min(minX, x);
                maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y);
                maxY = Math.Max(maxY, y);
            }
            x0 = (int)Math.Max(0, Math.Floor(minX));
            x1 = (int)Math.Min(dstWidth, Math.Ceiling(maxX));
            int y0 = (int)Math.Max(0, Math.Floor(minY)), y1 = (int)Math.Min(dstHeight, Math.Ceiling(maxY));
            if (x0 >= x1 || y0 >= y1)
            {
                return;
            }
            du = (long)Math.Round(m22 / det * 65536);
            dv = (long)Math.Round(-m12 / det * 65536);
            uMin = (long)Math.Max(0, s.X) << 16;
            uSpan = ((long)Math.Min(texture.Width, s.Right) << 16) - uMin;
            vMin = (long)Math.Max(0, s.Y) << 16;
            vSpan = ((long)Math.Min(texture.Height, s.Bottom) << 16) - vMin;
            // XNA leaves drawing a target into itself undefined; here it reads a copy.
            Bitmap source = texture != target ? texture
                : texture.Clone(new System.Drawing.Rectangle(0, 0, texture.Width, texture.Height), PixelFormat.Format32bppPArgb);
            BitmapData data = Texture2D.Lock(source);
            try
            {
                src = (byte*)data.Scan0;
                srcStride = data.Stride;
                int rows = y1 - y0, bands = Environment.ProcessorCount * 2;
                if ((long)rows * (x1 - x0) >= 1 << 17 && bands > 2 && rows >= 16)
                {
                    Parallel.For(0, bands, band => Rows(y0 + rows * band / bands, y0 + rows * (band + 1) / bands));
                }
                else
                {
                    Rows(y0, y1);
                }
            }
            finally
            {
                source.UnlockBits(data);
                if (source != texture)
                {
                    source.Dispose();
                }
            }
        }

        private bool Is(Blend source, Blend destination)
        {
            return colorSource == source && alphaSource == source && colorDestination == destination && alphaDestination == destination;
        }

        private void Rows(int y0, int y1)
        {
            if (buffer == null || buffer.Length < dstWidth)
            {
                buffer = new uint[dstWidth];
            }
            fixed (uint* temp = buffer)
            {
                for (int y = y0; y < y1; y++)
                {
                    // Each pixel takes the one texel under its centre whatever the sampler state;
                    // XNA's SpriteBatch defaults to LinearClamp and filters between texels, so
                    // scaled or rotated sprites look blockier here.
                    double cx = x0 + 0.5 - ox, cy = y + 0.5 - oy;
                    long u = (long)Math.Floor((cx * m22 - cy * m21) / det * 65536);
                    long v = (long)Math.Floor((cy * m11 - cx * m12) / det * 65536);
                    int first = 0, end = x1 - x0;
                    Clip(u, du, uMin, uSpan, ref first, ref end);
                    Clip(v, dv, vMin, vSpan, ref first, ref end);
                    if (first < end)
                    {
                        Span((uint*)(dst + (long)y * dstStride) + x0 + first, end - first, u + first * du, v + first * dv, temp);
                    }
                }
            }
        }

        // Narrows [first, end) to the steps k where min <= p + k * dp < min + span, in exact integers.
        private static void Clip(long p, long dp, long min, long span, ref int first, ref int end)
        {
            if (dp == 0)
            {
                end = p < min || p >= min + span ? first : end;
            }
            else if (dp > 0)
            {
                first = (int)Math.Max(first, CeilDiv(min - p, dp));
                end = (int)Math.Min(end, CeilDiv(min + span - p, dp));
            }
            else
            {
                first = (int)Math.Max(first, FloorDiv(p - min - span, -dp) + 1);
                end = (int)Math.Min(end, FloorDiv(p - min, -dp) + 1);
            }
        }

        private static long CeilDiv(long n, long d) { return n >= 0 ? (n + d - 1) / d : -(-n / d); }
        private static long FloorDiv(long n, long d) { return n >= 0 ? n / d : -((-n + d - 1) / d); }

        // One row: fetch the texels (read in place when the row maps 1:1), tint them, blend them.
        private void Span(uint* d, int n, long u, long v, uint* temp)
        {
            uint* s = temp;
            if (dv != 0)
            {
                for (int k = 0; k < n; k++, u += du, v += dv)
                {
                    temp[k] = ((uint*)(src + (v >> 16) * srcStride))[u >> 16];
                }
            }
            else if (du == 65536)
            {
                s = (uint*)(src + (v >> 16) * srcStride) + (u >> 16);
            }
            else
            {
                uint* row = (uint*)(src + (v >> 16) * srcStride);
                for (int k = 0; k < n; k++, u += du)
                {
                    temp[k] = row[u >> 16];
                }
            }
            if (tint != 0xFFFFFFFF)
            {
                for (int k = 0; k < n; k++)
                {
                    temp[k] = Multiply(s[k], tint);
                }
                s = temp;
            }
            for (int k = 0; k < n; k++)
            {
                uint c = s[k], t = d[k];
                switch (mode)
                {
                    case Mode.Opaque:
                        d[k] = c;
                        break;
                    case Mode.Alpha:
                        d[k] = c >= 0xFF000000 ? c : c == 0 ? t : AddSaturate(c, Scale(t, 255 - (c >> 24)));
                        break;
                    case Mode.Additive:
                        d[k] = c <= 0x00FFFFFF ? t : AddSaturate(t, Scale(c, c >> 24));
                        break;
                    case Mode.Multiply:
                        d[k] = multiplyAlpha ? Multiply(c, t)
                            : (Multiply(c, t) & 0x00FFFFFF) | (uint)Channel(alphaSource, alphaDestination, c, t, 24) << 24;
                        break;
                    default:
                        d[k] = (uint)Channel(alphaSource, alphaDestination, c, t, 24) << 24
                            | (uint)Channel(colorSource, colorDestination, c, t, 16) << 16
                            | (uint)Channel(colorSource, colorDestination, c, t, 8) << 8
                            | (uint)Channel(colorSource, colorDestination, c, t, 0);
                        break;
                }
            }
        }

        // Per channel a * b / 255, rounded.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint Multiply(uint a, uint b)
        {
            uint t0 = (a >> 24) * (b >> 24) + 128, t1 = (a >> 16 & 255) * (b >> 16 & 255) + 128;
            uint t2 = (a >> 8 & 255) * (b >> 8 & 255) + 128, t3 = (a & 255) * (b & 255) + 128;
            return (t0 + (t0 >> 8)) >> 8 << 24 | (t1 + (t1 >> 8)) >> 8 << 16 | (t2 + (t2 >> 8)) >> 8 << 8 | (t3 + (t3 >> 8)) >> 8;
        }

        // All four channels times f / 255, rounded, two channels per multiply.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint Scale(uint c, uint f)
        {
            uint rb = (c & 0x00FF00FF) * f + 0x00800080, ag = (c >> 8 & 0x00FF00FF) * f + 0x00800080;
            return (rb + (rb >> 8 & 0x00FF00FF)) >> 8 & 0x00FF00FF | (ag + (ag >> 8 & 0x00FF00FF)) & 0xFF00FF00;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint AddSaturate(uint a, uint b)
        {
            uint rb = (a & 0x00FF00FF) + (b & 0x00FF00FF), ag = (a >> 8 & 0x00FF00FF) + (b >> 8 & 0x00FF00FF);
            rb = (rb | 0x01000100 - (rb >> 8 & 0x00010001)) & 0x00FF00FF;
            ag = (ag | 0x01000100 - (ag >> 8 & 0x00010001)) & 0x00FF00FF;
            return rb | ag << 8;
        }

        private static int Channel(Blend sourceBlend, Blend destinationBlend, uint s, uint d, int shift)
        {
            int value = (int)(s >> shift & 255) * Factor(sourceBlend, s, d, shift) + (int)(d >> shift & 255) * Factor(destinationBlend, s, d, shift);
            return Math.Min(255, (value + 127) / 255);
        }

        private static int Factor(Blend blend, uint s, uint d, int shift)
        {
            switch (blend)
            {
                case Blend.One: return 255;
                case Blend.SourceColor: return (int)(s >> shift & 255);
                case Blend.InverseSourceColor: return 255 - (int)(s >> shift & 255);
                case Blend.SourceAlpha: return (int)(s >> 24);
                case Blend.InverseSourceAlpha: return 255 - (int)(s >> 24);
                case Blend.DestinationColor: return (int)(d >> shift & 255);
                case Blend.InverseDestinationColor: return 255 - (int)(d >> shift & 255);
                case Blend.DestinationAlpha: return (int)(d >> 24);
                case Blend.InverseDestinationAlpha: return 255 - (int)(d >> 24);
                // Blend.BlendFactor, InverseBlendFactor and SourceAlphaSaturation land here and
                // weigh 0, where XNA weights them by the device blend factor or by min(source
                // alpha, 1 - destination alpha).
                default: return 0;
            }
        }
    }
}
