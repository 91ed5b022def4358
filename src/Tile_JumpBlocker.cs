/*
 * Defines a jump-blocker tile of type 6 that blocks the grapple; it stores rot but uses one
 * texture for every direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_JumpBlocker : Tile
    {
        public Tile_JumpBlocker(Vector2 pos1, string rotation) : base(pos1)
        {
            rot = rotation;

            type = 6;
            texture = Textures.jumpblocker;
            GrappleCanPassThrough = false;
        }
    }
}
