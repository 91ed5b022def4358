/*
 * Defines a rotatable, animated fan tile of type 5 that blocks the grapple. Its special rectangle
 * marks a 128-pixel strip, four tiles deep, in front of the face it points to.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_Fan : Tile
    {
        public Tile_Fan(Vector2 pos1, string rotation) : base(pos1)
        {
            UseRotation = true;
            rot = rotation;

            type = 5;

            IsAnimated = true;

            GrappleCanPassThrough = false;

            // Each strip touches the tile's facing edge; for example, pos (32,256) facing "up"
            // gives (32,128,32,128), ending at y 256. Vertical fans use Textures.fan and
            // horizontal ones use Textures.fan_l, and any other rot leaves both the rectangle and
            // the animation unset.
            if (rot == "up")
            {
                tileSpecialRect = new Rectangle((int)pos.X, (int)pos.Y - 128, 32, 128);
                textureAnimated = new AnimatedTexture(Textures.fan, 6, 1, true, false, rot);
            }

            if (rot == "down")
            {
                tileSpecialRect = new Rectangle((int)pos.X, (int)pos.Y + 32, 32, 128);
                textureAnimated = new AnimatedTexture(Textures.fan, 6, 1, true, false, rot);

            }

            if (rot == "left")
            {
                tileSpecialRect = new Rectangle((int)pos.X - 128, (int)pos.Y, 128, 32);
                textureAnimated = new AnimatedTexture(Textures.fan_l, 6, 1, true, false, rot);

            }

            if (rot == "right")
            {
                tileSpecialRect = new Rectangle((int)pos.X +32, (int)pos.Y, 128, 32);
                textureAnimated = new AnimatedTexture(Textures.fan_l, 6, 1, true, false, rot);

            }
        }
    }
}
