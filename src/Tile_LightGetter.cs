/*
 * Defines a colliding tile of type 20 that blocks the grapple. It stores a colour in
 * TileColorModified and draws a glow in TileColorModifiedDisplay beneath its texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_LightGetter : Tile
    {
        public Tile_LightGetter(Vector2 pos1, Color color, Color displayColor) : base(pos1)
        {

            TileColorModifiedDisplay = displayColor;
            TileColorModified = color;

            type = 20;

            HasPlayerCollisions = true;

            GrappleCanPassThrough = false;

            Layer = 1f;


            texture = Textures.light_getter;
            // A 4 by 4 square at offset 14, the centre of a 32-pixel tile.
            tileSpecialRect = new Rectangle((int)pos.X + 14, (int)pos.Y + 14, 4, 4);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The glow is drawn before the base texture so the tile covers it.
            spriteBatch.Draw(Textures.light_getter_glow, pos, TileColorModifiedDisplay);

            base.Draw(spriteBatch);
        }


    }

    
}
