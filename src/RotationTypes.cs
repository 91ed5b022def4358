/*
 * Holds the sprite rotation angles, in radians, for the four directions; Down is zero and the
 * others are quarter-turn steps from it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace platformer01
{
    public static class RotationTypes
    {
        /// <summary>
        /// Up is a half turn (pi) from Down, and Left and Right are a quarter and three quarters of
        /// a turn.
        /// </summary>
        public static float Up = MathHelper.ToRadians(180);
        public static float Down = MathHelper.ToRadians(0);
        public static float Left = MathHelper.ToRadians(90);
        public static float Right = MathHelper.ToRadians(270);
    }
}
