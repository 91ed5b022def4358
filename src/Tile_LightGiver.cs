/*
 * Defines a non-solid light source tile that the grapple cannot pass through. It keeps two colors,
 * one stored as TileColorModified and one used for all of its drawing. When drawn, it layers a
 * large glow, a glow sprite and then the tile texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace platformer01
{
    class Tile_LightGiver : Tile
    {
        public Tile_LightGiver(Vector2 pos1, Color color, Color displayColor)
            : base(pos1)
        {
            this.TileColorModifiedDisplay = displayColor;

            this.TileColorModified = color;
            this.type = 18;
            this.HasPlayerCollisions = false;
            this.GrappleCanPassThrough = false;
            this.Layer = 1f;

            this.texture = Textures.light_giver;

            // A 4 by 4 square at offsets 14 to 18, in the middle of the tile.
            this.tileSpecialRect = new Rectangle((int)pos.X + 14, (int)pos.Y + 14, 4, 4);

        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 64 by 64 glow starts 14 to the left of and 16 above pos, so it spreads well past
            // the tile on every side.
            spriteBatch.Draw(ParticleManager.glow, new Rectangle((int)pos.X - 14, (int)pos.Y - 16, 64, 64), this.TileColorModifiedDisplay);

            spriteBatch.Draw(Textures.light_giver_glow, pos, this.TileColorModifiedDisplay);
            base.Draw(spriteBatch);
        }

    }
}
