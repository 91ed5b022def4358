/*
 * Empty tile of type 0 with no texture; Draw is overridden to do nothing, so nothing is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_Air : Tile
    {

        

        public Tile_Air(Vector2 pos1)
            : base(pos1)
        {
            type = 0;
            texture = null;
        }



        public override void Draw(SpriteBatch spriteBatch)
        {

        }
    }
}
