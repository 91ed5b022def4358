/*
 * Defines a non-solid gravity switcher tile of type 22 that blocks the grapple. Touching the
 * 4 by 4 square in its middle turns the scene toward its rot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_Gravity : Tile
    {
        public Tile_Gravity(Vector2 pos1, string rotation) : base(pos1)
        {
            UseRotation = true;

            rot = rotation;

            type = 22;
            HasPlayerCollisions = false;
            GrappleCanPassThrough = false;

            if (rot == "up" || rot == "down")
            {
                texture = Textures.gravity;
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.gravity_l;
            }

            tileSpecialRect = new Rectangle((int)pos.X + 14, (int)pos.Y + 14, 4, 4);
        }
    }
}
