/*
 * Tile of type 19 on layer 1, with HasPlayerCollisions and GrappleCanPassThrough both false. Its
 * special rectangle is a 4-by-4 square offset 14 from pos on each axis.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_LightRemover : Tile
    {


        public Tile_LightRemover(Vector2 pos1)
            : base(pos1)
        {
            type = 19;
            HasPlayerCollisions = false;
            GrappleCanPassThrough = false;
            Layer = 1;
            texture = Textures.light_remover;
            tileSpecialRect = new Rectangle((int)pos.X+14, (int)pos.Y+14,4,4);
        }


        /// <summary>
        /// Adds nothing to the base draw.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            
            base.Draw(spriteBatch);
        }
    }
}
