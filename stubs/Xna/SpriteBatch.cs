// Stand-in for the XNA Framework 4.0: SpriteBatch. Sprites and text are collected until End(),
// sorted, and then drawn by the Rasterizer into the target that was bound at Begin().
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// XNA's SpriteBatch derives from GraphicsResource; this one only implements IDisposable, and
    /// Dispose only drops the queued sprites.
    /// </summary>
    public class SpriteBatch : IDisposable
    {
        private readonly List<SpriteItem> items = new List<SpriteItem>();
        private readonly Rasterizer rasterizer = new Rasterizer();
        private bool begun;
        private SpriteSortMode sortMode;
        private BlendState blendState;
        private Matrix transform;
        private RenderTarget2D target;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public void Begin()
        {
            Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.Identity);
        }

        public void Begin(SpriteSortMode sortMode, BlendState blendState)
        {
            Begin(sortMode, blendState, null, null, null, null, Matrix.Identity);
        }

        // The sampler, depth, rasterizer and effect arguments are accepted and have no effect.
        public void Begin(SpriteSortMode sortMode, BlendState blendState, SamplerState samplerState,
            DepthStencilState depthStencilState, RasterizerState rasterizerState, Effect effect, Matrix transformMatrix)
        {
            if (begun)
            {
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            }
            begun = true;
            this.sortMode = sortMode;
            this.blendState = blendState ?? BlendState.AlphaBlend;
            transform = transformMatrix;
            target = GraphicsDevice.RenderTarget;
        }

        public void End()
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called before End.");
            }
            begun = false;
            try
            {
                Flush();
            }
            finally
            {
                items.Clear();
            }
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = Source(texture, sourceRectangle);
            Vector2 scale = new Vector2(source.Width == 0 ? 0 : destinationRectangle.Width / (float)source.Width,
                source.Height == 0 ? 0 : destinationRectangle.Height / (float)source.Height);
            Add(texture, source, color, rotation, origin, scale, new Vector2(destinationRectangle.X, destinationRectangle.Y), effects, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Add(texture, Source(texture, sourceRectangle), color, rotation, origin, scale, position, effects, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Add(texture, Source(texture, sourceRectangle), color, rotation, origin, new Vector2(scale), position, effects, layerDepth);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null || text == null)
            {
                throw new ArgumentNullException(spriteFont == null ? "spriteFont" : "text");
            }
            Texture2D glyphs = spriteFont.Render(text);
            if (glyphs != null)
            {
                Add(glyphs, glyphs.Bounds, color, rotation, origin, new Vector2(scale), position, effects, layerDepth);
            }
        }

        public void Dispose()
        {
            items.Clear();
        }

        private static Rectangle Source(Texture2D texture, Rectangle? sourceRectangle)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            return sourceRectangle ?? texture.Bounds;
        }

        // The map from texture pixels to target pixels: flip inside the source rectangle, move the
        // origin to (0,0), scale, rotate clockwise (y down), move to the position, apply the batch matrix.
        private void Add(Texture2D texture, Rectangle source, Color color, float rotation, Vector2 origin,
            Vector2 scale, Vector2 position, SpriteEffects effects, float layerDepth)
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called before Draw.");
            }
            if (texture.Bitmap == null)
            {
                throw new ObjectDisposedException("Texture2D");
            }
            bool flipX = (effects & SpriteEffects.FlipHorizontally) != 0, flipY = (effects & SpriteEffects.FlipVertically) != 0;
            float a = flipX ? -scale.X : scale.X, b = flipY ? -scale.Y : scale.Y;
            float ex = ((flipX ? source.Right : -source.X) - origin.X) * scale.X;
            float ey = ((flipY ? source.Bottom : -source.Y) - origin.Y) * scale.Y;
            float cos = (float)Math.Cos(rotation), sin = (float)Math.Sin(rotation);
            float m11 = a * cos, m12 = a * sin, m21 = -b * sin, m22 = b * cos;
            float dx = ex * cos - ey * sin + position.X, dy = ex * sin + ey * cos + position.Y;
            Matrix t = transform;
            items.Add(new SpriteItem
            {
                Texture = texture,
                Source = source,
                M11 = m11 * t.M11 + m12 * t.M21,
                M12 = m11 * t.M12 + m12 * t.M22,
                M21 = m21 * t.M11 + m22 * t.M21,
                M22 = m21 * t.M12 + m22 * t.M22,
                Dx = dx * t.M11 + dy * t.M21 + t.M41,
                Dy = dx * t.M12 + dy * t.M22 + t.M42,
                Tint = color.ToArgb(),
                Depth = layerDepth,
                Order = items.Count
            });
        }

        // Deferred, Immediate and Texture keep the call order; the depth sorts keep it among equal depths.
        private void Flush()
        {
            if (items.Count == 0)
            {
                return;
            }
            // In XNA, Immediate draws each sprite inside its Draw call and Texture sorts the
            // sprites by texture. Here both wait for End, and Texture keeps the call order.
            if (sortMode == SpriteSortMode.FrontToBack || sortMode == SpriteSortMode.BackToFront)
            {
                int sign = sortMode == SpriteSortMode.FrontToBack ? 1 : -1;
                items.Sort((x, y) => x.Depth != y.Depth ? sign * x.Depth.CompareTo(y.Depth) : x.Order.CompareTo(y.Order));
            }
            System.Drawing.Bitmap bitmap = target != null ? target.Bitmap : GraphicsDevice.BackBuffer;
            if (bitmap == null)
            {
                throw new ObjectDisposedException("RenderTarget2D");
            }
            BitmapData destination = Texture2D.Lock(bitmap);
            try
            {
                rasterizer.Begin(destination, blendState);
                foreach (SpriteItem item in items)
                {
                    rasterizer.Draw(item, bitmap);
                }
            }
            finally
            {
                bitmap.UnlockBits(destination);
            }
        }
    }

    internal struct SpriteItem
    {
        public Texture2D Texture;
        public Rectangle Source;
        public float M11, M12, M21, M22, Dx, Dy, Depth;
        public uint Tint;
        public int Order;
    }
}
