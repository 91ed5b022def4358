// Stand-in for the XNA Framework 4.0: the software rasterizer behind SpriteBatch. It maps every target
// pixel centre back into the texture (nearest texel) and blends premultiplied colours the way XNA's
// blend states do. Large draws are split into row bands over the available cores.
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

        private const int ParallelArea = 1 << 17;

        private byte* dst, src;
        private int dstStride, dstWidth, dstHeight, srcStride, texWidth, texHeight;
        private Mode mode;
        private Blend colorSource, colorDestination, alphaSource, alphaDestination;
        private bool wrapSampler, outside, multiplyAlpha;

        [ThreadStatic]
        private static uint[] buffer;
        private uint tint;
        private int x0, x1;
        private long uMin, uSpan, vMin, vSpan, du, dv;
        private double det, m11, m12, m21, m22, ox, oy;

        public void Begin(BitmapData destination, BlendState state, bool wrap)
        {
            dst = (byte*)destination.Scan0;
            dstStride = destination.Stride;
            dstWidth = destination.Width;
            dstHeight = destination.Height;
            wrapSampler = wrap;
            colorSource = state.ColorSourceBlend;
            colorDestination = state.ColorDestinationBlend;
            alphaSource = state.AlphaSourceBlend;
            alphaDestination = state.AlphaDestinationBlend;
            mode = Mode.Generic;
            if (Is(Blend.One, Blend.Zero))
            {
                mode = Mode.Opaque;
            }
            else if (Is(Blend.One, Blend.InverseSourceAlpha))
            {
                mode = Mode.Alpha;
            }
            else if (Is(Blend.SourceAlpha, Blend.One))
            {
                mode = Mode.Additive;
            }
            else if ((colorSource == Blend.DestinationColor && colorDestination == Blend.Zero)
                || (colorSource == Blend.Zero && colorDestination == Blend.SourceColor))
            {
                mode = Mode.Multiply;
                multiplyAlpha = (alphaSource == Blend.DestinationAlpha && alphaDestination == Blend.Zero)
                    || (alphaSource == Blend.Zero && alphaDestination == Blend.SourceAlpha);
            }
        }

        public void Draw(SpriteItem item, Bitmap target)
        {
            Rectangle s = item.Source;
            tint = item.Tint;
            if (tint == 0 && (mode == Mode.Alpha || mode == Mode.Additive) || s.Width <= 0 || s.Height <= 0)
            {
                return;
            }
            m11 = item.M11;
            m12 = item.M12;
            m21 = item.M21;
            m22 = item.M22;
            ox = item.Dx;
            oy = item.Dy;
            det = m11 * m22 - m12 * m21;
            if (Math.Abs(det) < 1e-9)
            {
                return;
            }
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < 4; i++)
            {
                double tx = (i & 1) == 0 ? s.X : s.X + s.Width, ty = (i & 2) == 0 ? s.Y : s.Y + s.Height;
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
            uMin = (long)s.X << 16;
            uSpan = (long)s.Width << 16;
            vMin = (long)s.Y << 16;
            vSpan = (long)s.Height << 16;
            Bitmap texture = item.Texture.Bitmap;
            if (texture == null)
            {
                throw new ObjectDisposedException("Texture2D");
            }
            // XNA leaves drawing a target into itself undefined; here it reads a copy.
            Bitmap copy = texture == target ? texture.Clone(new System.Drawing.Rectangle(0, 0, texture.Width, texture.Height), PixelFormat.Format32bppPArgb) : null;
            Bitmap source = copy ?? texture;
            texWidth = source.Width;
            texHeight = source.Height;
            outside = s.X < 0 || s.Y < 0 || s.Right > texWidth || s.Bottom > texHeight;
            BitmapData data = Texture2D.Lock(source);
            try
            {
                src = (byte*)data.Scan0;
                srcStride = data.Stride;
                int rows = y1 - y0;
                if ((long)rows * (x1 - x0) >= ParallelArea && Environment.ProcessorCount > 1 && rows >= 16)
                {
                    int bands = Environment.ProcessorCount * 2, top = y0;
                    Parallel.For(0, bands, band => Rows(top + rows * band / bands, top + rows * (band + 1) / bands));
                }
                else
                {
                    Rows(y0, y1);
                }
            }
            finally
            {
                source.UnlockBits(data);
                if (copy != null)
                {
                    copy.Dispose();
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

        // Narrows [first, end) to the steps k where min <= p + k * dp < min + span.
        private static void Clip(long p, long dp, long min, long span, ref int first, ref int end)
        {
            if (dp == 0)
            {
                if (p < min || p >= min + span)
                {
                    end = first;
                }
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

        private static long CeilDiv(long n, long d)
        {
            return n >= 0 ? (n + d - 1) / d : -(-n / d);
        }

        private static long FloorDiv(long n, long d)
        {
            return n >= 0 ? n / d : -((-n + d - 1) / d);
        }

        // One row: fetch the texels (straight from the texture row when it maps 1:1), tint, blend.
        private void Span(uint* d, int n, long u, long v, uint* temp)
        {
            uint* s = temp;
            if (outside)
            {
                for (int k = 0; k < n; k++, u += du, v += dv)
                {
                    temp[k] = ((uint*)(src + (long)Fold((int)(v >> 16), texHeight) * srcStride))[Fold((int)(u >> 16), texWidth)];
                }
            }
            else if (dv == 0)
            {
                uint* row = (uint*)(src + (v >> 16) * srcStride);
                if (du == 65536)
                {
                    s = row + (u >> 16);
                }
                else
                {
                    for (int k = 0; k < n; k++, u += du)
                    {
                        temp[k] = row[u >> 16];
                    }
                }
            }
            else
            {
                for (int k = 0; k < n; k++, u += du, v += dv)
                {
                    temp[k] = ((uint*)(src + (v >> 16) * srcStride))[u >> 16];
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
            switch (mode)
            {
                case Mode.Opaque:
                    for (int k = 0; k < n; k++)
                    {
                        d[k] = s[k];
                    }
                    break;
                case Mode.Alpha:
                    for (int k = 0; k < n; k++)
                    {
                        uint c = s[k];
                        if (c >= 0xFF000000)
                        {
                            d[k] = c;
                        }
                        else if (c != 0)
                        {
                            d[k] = AddSaturate(c, Scale(d[k], 255 - (c >> 24)));
                        }
                    }
                    break;
                case Mode.Additive:
                    for (int k = 0; k < n; k++)
                    {
                        uint c = s[k];
                        if (c > 0x00FFFFFF)
                        {
                            d[k] = AddSaturate(d[k], Scale(c, c >> 24));
                        }
                    }
                    break;
                case Mode.Multiply:
                    for (int k = 0; k < n; k++)
                    {
                        uint c = s[k], t = d[k];
                        d[k] = multiplyAlpha ? Multiply(c, t)
                            : (Multiply(c, t) & 0x00FFFFFF) | (uint)Channel(alphaSource, alphaDestination, c, t, 24) << 24;
                    }
                    break;
                default:
                    for (int k = 0; k < n; k++)
                    {
                        uint c = s[k], t = d[k];
                        d[k] = (uint)Channel(alphaSource, alphaDestination, c, t, 24) << 24
                            | (uint)Channel(colorSource, colorDestination, c, t, 16) << 16
                            | (uint)Channel(colorSource, colorDestination, c, t, 8) << 8
                            | (uint)Channel(colorSource, colorDestination, c, t, 0);
                    }
                    break;
            }
        }

        private int Fold(int i, int size)
        {
            if (wrapSampler)
            {
                i %= size;
                return i < 0 ? i + size : i;
            }
            return i < 0 ? 0 : (i >= size ? size - 1 : i);
        }

        // Per-channel a * b / 255, rounded.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint Multiply(uint a, uint b)
        {
            return Mul8(a >> 24, b >> 24) << 24 | Mul8((a >> 16) & 255, (b >> 16) & 255) << 16
                | Mul8((a >> 8) & 255, (b >> 8) & 255) << 8 | Mul8(a & 255, b & 255);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint Mul8(uint a, uint b)
        {
            uint t = a * b + 128;
            return (t + (t >> 8)) >> 8;
        }

        // All four channels times f / 255, rounded (two channels per 32-bit multiply).
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint Scale(uint c, uint f)
        {
            uint rb = (c & 0x00FF00FF) * f + 0x00800080;
            rb = ((rb + ((rb >> 8) & 0x00FF00FF)) >> 8) & 0x00FF00FF;
            uint ag = ((c >> 8) & 0x00FF00FF) * f + 0x00800080;
            ag = (ag + ((ag >> 8) & 0x00FF00FF)) & 0xFF00FF00;
            return rb | ag;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint AddSaturate(uint a, uint b)
        {
            uint rb = (a & 0x00FF00FF) + (b & 0x00FF00FF);
            rb = (rb | (0x01000100 - ((rb >> 8) & 0x00010001))) & 0x00FF00FF;
            uint ag = ((a >> 8) & 0x00FF00FF) + ((b >> 8) & 0x00FF00FF);
            ag = (ag | (0x01000100 - ((ag >> 8) & 0x00010001))) & 0x00FF00FF;
            return rb | ag << 8;
        }

        private static int Channel(Blend sourceBlend, Blend destinationBlend, uint s, uint d, int shift)
        {
            int value = (int)((s >> shift) & 255) * Factor(sourceBlend, s, d, shift)
                + (int)((d >> shift) & 255) * Factor(destinationBlend, s, d, shift);
            value = (value + 127) / 255;
            return value > 255 ? 255 : value;
        }

        private static int Factor(Blend blend, uint s, uint d, int shift)
        {
            switch (blend)
            {
                case Blend.One: return 255;
                case Blend.SourceColor: return (int)((s >> shift) & 255);
                case Blend.InverseSourceColor: return 255 - (int)((s >> shift) & 255);
                case Blend.SourceAlpha: return (int)(s >> 24);
                case Blend.InverseSourceAlpha: return 255 - (int)(s >> 24);
                case Blend.DestinationColor: return (int)((d >> shift) & 255);
                case Blend.InverseDestinationColor: return 255 - (int)((d >> shift) & 255);
                case Blend.DestinationAlpha: return (int)(d >> 24);
                case Blend.InverseDestinationAlpha: return 255 - (int)(d >> 24);
                default: return 0;
            }
        }
    }
}
