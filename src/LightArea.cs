/*
 * The area around one light, LightAreaSize wide and high and centred on LightPosition. Its
 * RenderTarget first receives the shadow casters, between BeginDrawingShadowCasters and
 * EndDrawingShadowCasters, and then holds the light map that the resolver writes back into it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class LightArea
    {
        GraphicsDevice device;

        public RenderTarget2D RenderTarget;
        public Vector2 LightPosition;
        public Vector2 LightAreaSize;

        public LightArea(GraphicsDevice device1, Vector2 size)
        {
            device = device1;
            LightAreaSize = size;
            UpdateSize();
        }

        /// <summary>
        /// Makes the target LightAreaSize big. A size of 0 still gets a 1 by 1 target, since a target
        /// cannot be empty; LightManager leaves such an area out of its light maps.
        /// </summary>
        public void UpdateSize()
        {
            if (RenderTarget != null)
            {
                RenderTarget.Dispose();
            }

            RenderTarget = new RenderTarget2D(device, Math.Max(1, (int)LightAreaSize.X), Math.Max(1, (int)LightAreaSize.Y));
        }

        /// <summary>
        /// Where a world position lies inside the area: a light at (400,300) with a 256x256 area
        /// starts at (272,172), so the world position (300,200) is (28,28) in the area.
        /// </summary>
        public Vector2 ToRelativePosition(Vector2 worldPosition)
        {
            return worldPosition - (LightPosition - LightAreaSize * 0.5f);
        }

        public void BeginDrawingShadowCasters()
        {
            device.SetRenderTarget(RenderTarget);
            device.Clear(Color.Transparent);
        }

        public void EndDrawingShadowCasters()
        {
            device.SetRenderTarget(null);
        }
    }
}
