/*
 * Defines a plain tile of type 1 drawn with the white texture, keeping all base collision
 * settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_White : Tile
    {
        public Tile_White(Vector2 pos1) : base(pos1)
        {
            type = 1;

            texture = Textures.white;
        }
    }
}
