/*
 * Defines a rotatable projector tile of type 3 that blocks the grapple and takes its vertical or
 * horizontal texture from rot. Any other rot leaves the texture unset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using platformer01;

namespace platformer01
{
    class Tile_WhiteProjector : Tile
    {
        public Tile_WhiteProjector(Vector2 pos1, string rotation) : base(pos1)
        {
            UseRotation = true;

            rot = rotation;

            type = 3;
            GrappleCanPassThrough = false;

            if (rot == "up" || rot == "down")
            {
                texture = Textures.whiteprojector;
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.whiteprojector_l;
            }
        }
    }
}
