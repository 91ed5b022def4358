/*
 * Defines a solid ice tile of type 21; while the player touches it, movement slides.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_Ice : Tile
    {
        public Tile_Ice(Vector2 pos1) : base(pos1)
        {
            type = 21;
            texture = Textures.ice;
        }
    }
}
