/*
 * Defines a rotatable, solid frame tile of type 10 that portals are set into. It blocks the grapple
 * and takes its vertical or horizontal texture from rot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_PortalHolder : Tile
    {
        public Tile_PortalHolder(Vector2 pos1, string rotation) : base(pos1)
        {
            UseRotation = true;

            rot = rotation;

            type = 10;
            GrappleCanPassThrough = false;

            if (rot == "up" || rot == "down")
            {
                texture = Textures.portalholder;
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.portalholder_l;
            }
        }
    }
}
