/*
 * A sign tile that players pass through, drawn as a 32-pixel sprite with its title on it and,
 * while Special_DrawSignText is set, its longer text above the tile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Lidgren.Network;

namespace platformer01
{
    class Tile_Sign : Tile
    {
        public Tile_Sign(Vector2 pos1, string title, string text)
            : base(pos1)
        {
            Special_SignTextTitle = title;
            Special_SignText = text;
            HasPlayerCollisions = false;
            type = 7;
            texture = Textures.sign;
            // The special area reaches 32 pixels beyond each side of the tile, so a tile at
            // (64,64) gets (32,32,96,96).
            tileSpecialRect = new Rectangle((int)pos.X - 32, (int)pos.Y - 32, 96, 96);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.DrawString(Textures.spritefont2, Special_SignTextTitle, new Vector2(pos.X + 6, pos.Y + 3), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
            if (Special_DrawSignText)
            {
                // Shifts left 3 pixels per character, so a 10-character text starts 30 pixels left
                // of the tile.
                spriteBatch.DrawString(Textures.spritefont1, Special_SignText, new Vector2(pos.X - Special_SignText.Length * 3, pos.Y - 32), Color.Gray, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            }
        }
    }
}
