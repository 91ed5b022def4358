// Stand-in for the XNA Framework 4.0: the graphics device, textures and render targets. Pixels are
// kept in 32bpp premultiplied-ARGB System.Drawing bitmaps, the format libgdiplus uses natively.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color, Bgr565, Bgra5551, Bgra4444, Alpha8, Single, Vector2, Vector4, HalfSingle, HalfVector2, HalfVector4
    }

    public enum DepthFormat
    {
        None, Depth16, Depth24, Depth24Stencil8
    }

    public enum PrimitiveType
    {
        TriangleList, TriangleStrip, LineList, LineStrip
    }

    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice(int width, int height)
        {
            BackBuffer = Texture2D.NewBitmap(width, height);
        }

        internal Bitmap BackBuffer { get; private set; }
        internal RenderTarget2D RenderTarget { get; private set; }

        /// <summary>
        /// Read-only here and always the whole current target; XNA's Viewport can also be set, and
        /// has X, Y and a depth range besides Width and Height.
        /// </summary>
        public Viewport Viewport
        {
            get
            {
                Bitmap target = RenderTarget != null ? RenderTarget.Bitmap : BackBuffer;
                return new Viewport { Width = target.Width, Height = target.Height };
            }
        }

        public void Clear(Color color)
        {
            Texture2D.Fill(RenderTarget != null ? RenderTarget.Bitmap : BackBuffer, color.ToArgb());
        }

        public void SetRenderTarget(RenderTarget2D renderTarget)
        {
            if (renderTarget != null && renderTarget.Bitmap == null)
            {
                throw new ObjectDisposedException("RenderTarget2D");
            }
            RenderTarget = renderTarget;
        }

        // Checks its arguments like the real call and draws nothing: no shader pipeline exists here.
        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
            short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
            if (vertexData == null || indexData == null)
            {
                throw new ArgumentNullException(vertexData == null ? "vertexData" : "indexData");
            }
            int indices = primitiveType == PrimitiveType.TriangleList ? primitiveCount * 3 : primitiveType == PrimitiveType.LineList
                ? primitiveCount * 2 : primitiveType == PrimitiveType.TriangleStrip ? primitiveCount + 2 : primitiveCount + 1;
            if (vertexOffset < 0 || numVertices <= 0 || vertexOffset + numVertices > vertexData.Length
                || primitiveCount <= 0 || indexOffset < 0 || indexOffset + indices > indexData.Length)
            {
                throw new ArgumentOutOfRangeException("primitiveCount", "The counts and offsets do not fit the arrays.");
            }
            for (int i = indexOffset; i < indexOffset + indices; i++)
            {
                if (indexData[i] < 0 || indexData[i] >= numVertices)
                {
                    throw new ArgumentOutOfRangeException("indexData", "Index " + indexData[i] + " is not a vertex.");
                }
            }
        }

        public void GetBackBufferData<T>(T[] data) where T : struct
        {
            Texture2D.CopyPixels(BackBuffer, data, false);
        }
    }

    public abstract class Texture : IDisposable
    {
        public GraphicsDevice GraphicsDevice { get; internal set; }

        public abstract void Dispose();
    }

    public class Texture2D : Texture
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(graphicsDevice, width, height, false, SurfaceFormat.Color)
        {
        }

        // Whatever the format, the pixels are stored as 32bpp colours.
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat format)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
            // Only sizes of zero or less are refused; XNA also refuses a texture larger than its
            // profile allows, 2048 in Reach and 4096 in HiDef.
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException(width <= 0 ? "width" : "height");
            }
            GraphicsDevice = graphicsDevice;
            // mipMap is ignored and one level is made, where XNA builds the whole mip chain when
            // it is true.
            Bitmap = NewBitmap(width, height);
        }

        // Wraps a premultiplied-ARGB bitmap: loaded content and rendered text.
        internal Texture2D(GraphicsDevice graphicsDevice, Bitmap bitmap)
        {
            GraphicsDevice = graphicsDevice;
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; private set; }

        public int Width { get { return Live.Width; } }
        public int Height { get { return Live.Height; } }
        public Rectangle Bounds { get { return new Rectangle(0, 0, Width, Height); } }

        private Bitmap Live
        {
            get
            {
                if (Bitmap == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return Bitmap;
            }
        }

        /// <summary>
        /// Nothing checks whether the texture is set on the device; XNA throws
        /// InvalidOperationException for SetData on a resource that is still set on the device.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct { CopyPixels(Live, data, true); }

        public override void Dispose()
        {
            if (Bitmap != null)
            {
                Bitmap.Dispose();
                Bitmap = null;
            }
        }

        internal static Bitmap NewBitmap(int width, int height)
        {
            return new Bitmap(width, height, PixelFormat.Format32bppPArgb);
        }

        internal static BitmapData Lock(Bitmap bitmap)
        {
            return bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
        }

        internal static unsafe void Fill(Bitmap bitmap, uint argb)
        {
            BitmapData d = Lock(bitmap);
            try
            {
                uint* first = (uint*)d.Scan0;
                for (int x = 0; x < d.Width; x++)
                {
                    first[x] = argb;
                }
                for (int y = 1; y < d.Height; y++)
                {
                    Buffer.MemoryCopy(first, (byte*)first + y * d.Stride, d.Width * 4, d.Width * 4);
                }
            }
            finally
            {
                bitmap.UnlockBits(d);
            }
        }

        // Copies between the bitmap and an array of exactly Width * Height colours.
        internal static unsafe void CopyPixels<T>(Bitmap bitmap, T[] data, bool write)
        {
            // Only Color[] is taken here; XNA's GetData and SetData also take other element types
            // whose size fits the format, such as uint[] or byte[].
            Color[] colors = (object)data as Color[];
            if (colors == null || colors.Length != bitmap.Width * bitmap.Height)
            {
                throw data == null ? new ArgumentNullException("data")
                    : new ArgumentException(colors == null ? "Only Color data is supported." : "The array must hold Width * Height colours.", "data");
            }
            BitmapData d = Lock(bitmap);
            try
            {
                for (int y = 0, i = 0; y < d.Height; y++)
                {
                    uint* row = (uint*)((byte*)d.Scan0 + y * d.Stride);
                    for (int x = 0; x < d.Width; x++, i++)
                    {
                        if (write)
                        {
                            row[x] = colors[i].ToArgb();
                        }
                        else
                        {
                            colors[i] = Color.FromArgb(row[x]);
                        }
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(d);
            }
        }
    }

    public class RenderTarget2D : Texture2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice, width, height)
        {
        }

        /// <summary>
        /// preferredDepthFormat is ignored and no depth buffer exists, whereas XNA creates one of
        /// that format.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap,
            SurfaceFormat preferredFormat, DepthFormat preferredDepthFormat)
            : base(graphicsDevice, width, height, mipMap, preferredFormat)
        {
        }
    }
}
