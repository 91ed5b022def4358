/*
 * Draws straight lines with SpriteBatch by stretching and rotating a single white pixel. Init must
 * run once with the graphics device before any DrawLine call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    public static class LineDrawer
    {
        private static Texture2D _empty_texture;
        private static bool _set_data = false;

        public static void Init(GraphicsDevice device)
        {
            _empty_texture = new Texture2D(device, 1, 1, true, SurfaceFormat.Color);
        }

        public static void DrawLine(SpriteBatch batch, Color color, Vector2 point1, Vector2 point2, int linewidth)
        {
            // Draws on layer 0.
            DrawLine(batch, color, point1, point2, 0, linewidth);
        }

        public static void DrawLine(SpriteBatch batch, Color color, Vector2 point1, Vector2 point2, float Layer, int linewidth)
        {
            // The pixel is made white once, on the first draw.
            if (!_set_data)
            {
                _empty_texture.SetData(new[] { Color.White });
                _set_data = true;
            }

            // For example, from (0,0) to (3,4) the angle is atan2(4,3) ≈ 0.93 rad and the length
            // is 5. Because the origin is zero, the width spreads to one side of the line rather
            // than being centred on it.
            float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);
            float length = (point2 - point1).Length();
            batch.Draw(_empty_texture, point1, null, color, angle, Vector2.Zero, new Vector2(length, linewidth), SpriteEffects.None, Layer);
        }
    }
}
