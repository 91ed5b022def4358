// Stand-in for the XNA Framework 4.0: sprite enums and render states. Only BlendState changes what
// is drawn; the sampler, depth-stencil and rasterizer states are placeholders.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteSortMode
    {
        Deferred, Immediate, Texture, BackToFront, FrontToBack
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2
    }

    public enum Blend
    {
        One, Zero, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha,
        DestinationColor, InverseDestinationColor, DestinationAlpha, InverseDestinationAlpha
    }

    public class BlendState
    {
        private Blend colorSource = Blend.One, colorDestination = Blend.Zero, alphaSource = Blend.One, alphaDestination = Blend.Zero;
        private bool builtIn;

        /// <summary>
        /// XNA also offers Opaque and NonPremultiplied; only these two built-in states exist here.
        /// </summary>
        public static readonly BlendState AlphaBlend = BuiltIn(Blend.One, Blend.InverseSourceAlpha);
        public static readonly BlendState Additive = BuiltIn(Blend.SourceAlpha, Blend.One);

        public Blend ColorSourceBlend { get { return colorSource; } set { colorSource = Check(value); } }
        public Blend ColorDestinationBlend { get { return colorDestination; } set { colorDestination = Check(value); } }
        public Blend AlphaSourceBlend { get { return alphaSource; } set { alphaSource = Check(value); } }
        public Blend AlphaDestinationBlend { get { return alphaDestination; } set { alphaDestination = Check(value); } }

        private static BlendState BuiltIn(Blend source, Blend destination)
        {
            BlendState state = new BlendState
            {
                ColorSourceBlend = source, AlphaSourceBlend = source,
                ColorDestinationBlend = destination, AlphaDestinationBlend = destination
            };
            state.builtIn = true;
            return state;
        }

        private Blend Check(Blend value)
        {
            if (builtIn)
            {
                throw new InvalidOperationException("The built-in blend states cannot be changed.");
            }
            return value;
        }
    }

    /// <summary>
    /// XNA gives these classes public constructors and built-in instances. Here they cannot be
    /// created, so callers can only pass null.
    /// </summary>
    public class SamplerState
    {
        private SamplerState()
        {
        }
    }

    public class DepthStencilState
    {
        private DepthStencilState()
        {
        }
    }

    public class RasterizerState
    {
        private RasterizerState()
        {
        }
    }
}
