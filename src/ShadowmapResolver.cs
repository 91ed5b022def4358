/*
 * Turns the shadow casters drawn into a light area into that area's light map. The casters become
 * distances from the light at the centre, the distances are distorted so that every ray from the
 * centre runs along one row, the rows are reduced to the nearest caster of each ray, and the area is
 * lit up to that caster, then blurred and faded toward its edge. Each step draws one full-screen
 * quad through an effect technique into a render target; the last step writes the result.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class ShadowmapResolver
    {
        GraphicsDevice graphicsDevice;
        QuadRenderComponent quadRender;

        int reductionChainCount;
        int baseSize;
        int depthBufferSize;

        Effect resolveShadowsEffect;
        Effect reductionEffect;

        RenderTarget2D distancesRT;
        RenderTarget2D distortRT;
        RenderTarget2D shadowsRT;
        RenderTarget2D processedShadowsRT;
        RenderTarget2D[] reductionRT;

        /// <summary>
        /// The sizes are powers of two: Size512 gives a 512-pixel shadow map, reduced in 8 halving
        /// steps to 2 columns, and Size1024 a 1024-pixel distance buffer.
        /// </summary>
        public ShadowmapResolver(GraphicsDevice device, QuadRenderComponent quadRender1, ShadowmapSize maxShadowmapSize, ShadowmapSize maxDepthBufferSize)
        {
            graphicsDevice = device;
            quadRender = quadRender1;

            reductionChainCount = (int)maxShadowmapSize;
            baseSize = 2 << reductionChainCount;
            depthBufferSize = 2 << (int)maxDepthBufferSize;
        }

        public void LoadContent(ContentManager content)
        {
            reductionEffect = content.Load<Effect>("reductionEffect");
            resolveShadowsEffect = content.Load<Effect>("resolveShadowsEffect");

            distancesRT = new RenderTarget2D(graphicsDevice, depthBufferSize, depthBufferSize, false, SurfaceFormat.HalfVector2, DepthFormat.None);
            distortRT = new RenderTarget2D(graphicsDevice, baseSize, baseSize, false, SurfaceFormat.HalfVector2, DepthFormat.None);
            shadowsRT = new RenderTarget2D(graphicsDevice, baseSize, baseSize);
            processedShadowsRT = new RenderTarget2D(graphicsDevice, baseSize, baseSize);

            reductionRT = new RenderTarget2D[reductionChainCount];
            for (int i = 0; i < reductionChainCount; i++)
            {
                reductionRT[i] = new RenderTarget2D(graphicsDevice, 2 << i, baseSize, false, SurfaceFormat.HalfVector2, DepthFormat.None);
            }
        }

        /// <summary>
        /// shadowCasters and result may be the same target: the casters are read by the first step
        /// and the result is written by the last. The light lies at the area's centre.
        /// </summary>
        public void ResolveShadows(Texture2D shadowCasters, RenderTarget2D result, Vector2 lightPosition)
        {
            ExecuteTechnique(shadowCasters, distancesRT, "ComputeDistances");
            ExecuteTechnique(distancesRT, distortRT, "Distort");
            ApplyHorizontalReduction(distortRT);

            resolveShadowsEffect.Parameters["ShadowMapTexture"].SetValue(reductionRT[0]);
            ExecuteTechnique(null, shadowsRT, "DrawShadows");
            ExecuteTechnique(shadowsRT, processedShadowsRT, "BlurHorizontally");
            ExecuteTechnique(processedShadowsRT, result, "BlurVerticallyAndFade");
        }

        /// <summary>
        /// A target is cleared to white, full light, before its quad is drawn over it.
        /// </summary>
        void ExecuteTechnique(Texture2D source, RenderTarget2D destination, string techniqueName)
        {
            graphicsDevice.SetRenderTarget(destination);
            graphicsDevice.Clear(Color.White);

            resolveShadowsEffect.Parameters["renderTargetSize"].SetValue(new Vector2(destination.Width, destination.Height));
            if (source != null)
            {
                resolveShadowsEffect.Parameters["InputTexture"].SetValue(source);
            }

            resolveShadowsEffect.CurrentTechnique = resolveShadowsEffect.Techniques[techniqueName];
            foreach (EffectPass pass in resolveShadowsEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                quadRender.Render(Vector2.One * -1, Vector2.One);
            }

            graphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Halves the width step by step, keeping the nearest distance of each pair, from the
        /// baseSize-wide distorted map down to the 2 columns of reductionRT[0], the shadow map.
        /// </summary>
        void ApplyHorizontalReduction(RenderTarget2D source)
        {
            RenderTarget2D s = source;
            reductionEffect.CurrentTechnique = reductionEffect.Techniques["HorizontalReduction"];

            for (int step = reductionChainCount - 1; step >= 0; step--)
            {
                graphicsDevice.SetRenderTarget(reductionRT[step]);
                graphicsDevice.Clear(Color.White);

                reductionEffect.Parameters["SourceTexture"].SetValue(s);
                reductionEffect.Parameters["TextureDimensions"].SetValue(new Vector2(1.0f / s.Width, 1.0f / s.Height));
                foreach (EffectPass pass in reductionEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    quadRender.Render(Vector2.One * -1, Vector2.One);
                }

                graphicsDevice.SetRenderTarget(null);
                s = reductionRT[step];
            }
        }
    }
}
