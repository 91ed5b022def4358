/*
 * Tile of type 8 drawn with the shared dark texture from Textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_Dark : Tile
    {

        public Tile_Dark(Vector2 pos1)
            : base(pos1)
        {
            type = 8;
            texture = Textures.dark;
        }
        
    }
}
