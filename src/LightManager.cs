/*
 * Builds per-frame light maps for the scene. CreateLightManager stores the device, content loader,
 * quad renderer and sprite batch, then allocates render targets and the shadow resolver. Update
 * records the camera each frame, and CalculateShadows turns every entry in lights into an additive
 * light map. Each light is resolved twice: once with no casters, composited into
 * screenShadowsLights, and once with the contents of SceneDrawer as black casters, composited into
 * screenShadows. Update must run before CalculateShadows so that cameraMain is set.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    internal static class LightManager
    {
        /// <summary>
        /// Both light maps are cleared to this colour, so pixels reached by no light keep this dim
        /// grey instead of black.
        /// </summary>
        public static Color AmbientLight = new Color(30, 30, 30, 255);

        static ContentManager Loader;
        static ShadowmapResolver Resolver;

        public static GraphicsDevice device;

        static QuadRenderComponent quadRender;

        public static RenderTarget2D screenShadows;

        /// <summary>
        /// Every light in this shared list is resolved and composited by CalculateShadows on each
        /// call.
        /// </summary>
        public static List<Light> lights = new List<Light>();

        public static RenderTarget2D screenShadowsLights;

        public static RenderTarget2D Scene;

        public static RenderTarget2D SceneDrawer;

        static SpriteBatch spriteBatch;

        public static Camera cameraMain;

        /// <summary>
        /// Must run once before any other call, because Initiate sizes the targets from the current
        /// viewport and loads the resolver's content through the stored loader.
        /// </summary>
        public static void CreateLightManager(ContentManager Content, QuadRenderComponent render, SpriteBatch spritebatch, GraphicsDevice device1)
        {
            device = device1;
            Loader = Content;
            quadRender = render;
            spriteBatch = spritebatch;
            Initiate();
        }

        public static void AddLight(Vector2 pos, Color color, int size, string id)
        {
            lights.Add(new Light(pos, color, size, id));
        }

        /// <summary>
        /// Empties lights. Removal walks a copy, so the list is never changed while it is being
        /// enumerated.
        /// </summary>
        public static void RemoveAllLights()
        {
            List<Light> remove = new List<Light>();

            if (lights.Count > 0)
            {
                foreach (var light in lights)
                {
                    remove.Add(light);
                }

                foreach (var light in remove)
                {
                    lights.Remove(light);
                }

                remove.Clear();
            }
        }

        public static void Update(Camera camera)
        {
            cameraMain = camera;
        }

        public static void Initiate()
        {
            // Each target is 640 pixels wider and taller than the viewport; for example, a
            // 1280x720 viewport gives 1920x1360.
            Scene = new RenderTarget2D(device, device.Viewport.Width + 640, device.Viewport.Height + 640);
            SceneDrawer = new RenderTarget2D(device, device.Viewport.Width + 640, device.Viewport.Height + 640);
            screenShadows = new RenderTarget2D(device, device.Viewport.Width + 640, device.Viewport.Height + 640);
            screenShadowsLights = new RenderTarget2D(device, device.Viewport.Width + 640, device.Viewport.Height + 640);

           

            #region create new resolver

            // Created once here and reused for every light on every frame.
            Resolver = new ShadowmapResolver(device, quadRender, ShadowmapSize.Size512, ShadowmapSize.Size1024);
            Resolver.LoadContent(Loader);

            #endregion

        }

        /// <summary>
        /// Draws all of SceneDrawer tinted black into the light area being filled, offset by the
        /// area's camera-relative position, so everything drawn there blocks that light.
        /// </summary>
        public static void DrawCasters(LightArea lightArea)
        {

            spriteBatch.Begin();

            spriteBatch.Draw(SceneDrawer, lightArea.ToRelativePosition(cameraMain.pos), Color.Black);

            spriteBatch.End();

        }


        /// <summary>
        /// Resolves every light into its own area and then sums the areas additively. The resolver
        /// writes each result back into the same RenderTarget it reads from.
        /// </summary>
        public static void CalculateShadows()
        {
            
            foreach (var light in lights)
            {
                // The first pass begins and ends caster drawing with nothing drawn, so the
                // resolved map for this pass has no occluders.
                light.lightArea.LightPosition = light.lightPosition;
                light.lightArea.BeginDrawingShadowCasters();
                light.lightArea.EndDrawingShadowCasters();
                Resolver.ResolveShadows(light.lightArea.RenderTarget, light.lightArea.RenderTarget, light.lightPosition);
            }

            device.SetRenderTarget(screenShadowsLights);

            device.Clear(AmbientLight);

            foreach (var light in lights)
            {
                // Areas with zero width are skipped. Each area is centred on its light: a light at
                // (400,300) with a 256x256 area is drawn from (272,172). Additive blending adds
                // overlapping lights on top of AmbientLight.
                if (light.lightArea.LightAreaSize.X > 0)
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, null, cameraMain.transform);

                    spriteBatch.Draw(light.lightArea.RenderTarget, light.lightArea.LightPosition - light.lightArea.LightAreaSize * 0.5f, light.lightColor);

                    spriteBatch.End();
                }
            }
            device.SetRenderTarget(null);

            // The second pass overwrites each area's map with the casters drawn, so the unoccluded
            // composite has to be finished before this loop starts.
            foreach (var light in lights)
            {
                light.lightArea.LightPosition = light.lightPosition;
                light.lightArea.BeginDrawingShadowCasters();
                DrawCasters(light.lightArea);
                light.lightArea.EndDrawingShadowCasters();
                Resolver.ResolveShadows(light.lightArea.RenderTarget, light.lightArea.RenderTarget, light.lightPosition);
            }

            // The method returns with screenShadows still bound, so the caller must set the next
            // render target itself.
            device.SetRenderTarget(screenShadows);

            device.Clear(AmbientLight);

            foreach (var light in lights)
            {
                if (light.lightArea.LightAreaSize.X > 0)
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, null, cameraMain.transform);

                    spriteBatch.Draw(light.lightArea.RenderTarget, light.lightArea.LightPosition - light.lightArea.LightAreaSize * 0.5f, light.lightColor);

                    spriteBatch.End();
                }
            }
        }


    }
}
