/*
 * Defines a track tile of type 4 that can carry a moving cart. When cart is true, the constructor
 * adds an attachment with a constant velocity. Each Draw call then advances the cart, rebuilds the
 * collision and special rectangles around it, and draws it before the track.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_TrackCart : Tile
    {
        private bool cart;

        public Tile_TrackCart(Vector2 pos1, bool cart1, string rot) : base(pos1)
        {
            this.rot = rot;
            cart = cart1;

            int alpha = 255;
            int red = 255;
            int blue = 255;
            int multiplier = 200;
            
            // With red, blue and alpha all at 255, every subtraction is zero, so TileColor is
            // (200,200,200,200).
            TileColor = new Color(multiplier - (255 - red), multiplier - (255 - blue), multiplier - (255 - alpha), multiplier);

            if (cart)
            {
                Attachment_Pos = new Vector2(pos.X, pos.Y);
                HasAttachment = true;
                Attachment = "cart";

                Attachment_Texture = Textures.mover;

                if (rot == "up" || rot == "down")
                {
                    Attachment_Texture = Textures.mover;
                    // Both "up" and "down" give (0,2), and both "left" and "right" give (2,0), so
                    // the cart moves 2 pixels per Draw along +Y or +X whichever way the track
                    // faces.
                    Attachment_Velcoity = new Vector2(0, 2);
                }

                if (rot == "left" || rot == "right")
                {
                    Attachment_Texture = Textures.mover_l;
                    Attachment_Velcoity = new Vector2(2, 0);
                }
            }


            if (rot == "up" || rot == "down")
            {
                texture = Textures.track;
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.track_l;
            }

            type = 4;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Movement is tied to Draw calls. While lightoverride is set, the cart stays still and
            // the track is not drawn, but the rectangles and the cart sprite still are.
            if (!lightoverride)
            {
                Attachment_Pos += Attachment_Velcoity;
            }

            if (cart)
            {
                // A horizontal cart is drawn at 128 by 32 with a 96 by 24 collision box inset by
                // 16 and 4. The special rectangle is a 2-pixel strip just above its top edge.
                if (rot == "left" || rot == "right")
                {
                    tileRect = new Rectangle((int)Attachment_Pos.X + 16, (int)Attachment_Pos.Y + 4, 96, 24);
                    tileSpecialRect = new Rectangle((int)Attachment_Pos.X + 16, (int)Attachment_Pos.Y - 2, 96, 2);
                    
                    spriteBatch.Draw(Attachment_Texture, new Rectangle((int)Attachment_Pos.X, (int)Attachment_Pos.Y, 128, 32), Color.White);
                }
                else
                {
                    tileRect = new Rectangle((int)Attachment_Pos.X + 4, (int)Attachment_Pos.Y + 4, 24, 24);
                    tileSpecialRect = new Rectangle((int)Attachment_Pos.X + 4, (int)Attachment_Pos.Y - 2, 24, 2);

                    spriteBatch.Draw(Attachment_Texture, new Rectangle((int)Attachment_Pos.X, (int)Attachment_Pos.Y, 32, 32), Color.White);
                }

                
            }

            if (!lightoverride)
            {
                base.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Overridden with no body, so while a cart is present tileRect comes only from Draw.
        /// </summary>
        public override void SetupRectangle()
        {

        }
    }
}
