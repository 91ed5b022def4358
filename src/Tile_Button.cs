/*
 * Defines a solid button tile made of a base sprite and a red button attachment drawn at the same
 * position. Only a thin strip at the bottom of the tile collides with the player. A slightly
 * larger rectangle, tileSpecialRect, covers the button face.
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
    class Tile_Button : Tile
    {
        public Tile_Button(Vector2 pos1, int base_id)
            : base(pos1)
        {
            this.base_id = base_id;

            this.type = 16;
            this.HasPlayerCollisions = true;

            this.Attachment_Pos = new Vector2(pos.X, pos.Y);
            this.HasAttachment = true;
            this.Attachment = "button";
            this.texture = Textures.button_base;
            this.Attachment_Texture = Textures.button_button;
            this.Attachment_Color = Color.Red;
            // With the pos Y of 0 this spans x 3 to 32 and y 25 to 32, so it sits just above and
            // around the 5-pixel collision strip.
            this.tileSpecialRect = new Rectangle((int)this.Attachment_Pos.X + 3, (int)this.pos.Y + 25, 29, 7);
        }

        public override void SetupRectangle()
        {
            // Only the bottom 5 of 32 pixels (y+27 to y+32) are solid.
            this.tileRect = new Rectangle((int)pos.X, (int)pos.Y + 27, 32, 5);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The attachment is drawn first, so the base sprite overlaps it.
            spriteBatch.Draw(Attachment_Texture, Attachment_Pos, Attachment_Color);
            base.Draw(spriteBatch);
        }


    }

}
