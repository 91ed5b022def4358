/*
 * Tile of type 17 that draws with the shared whiter texture from Textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_Whiter : Tile
    {

        
        public Tile_Whiter(Vector2 pos1)
            : base(pos1)
        {
            type = 17;
            texture = Textures.whiter;
        }

    }
}
