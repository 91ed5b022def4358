/*
 * Defines a sliding door of type 15. The holder tile stays at pos while the door attachment starts
 * one tile away on the rot side; opening slides the door back onto the holder, and closing slides
 * it out again. Actions1 and Actions2 only set state. Every Draw call then moves the door one
 * pixel toward its target and rebuilds the special rectangle at the door, so a full open or close
 * takes 32 calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using platformer01;

namespace platformer01
{
    class Tile_Door : Tile
    {
        /// <summary>
        /// Null until the first action, then "opening", "open", "closing" or "closed". While it is
        /// null or a finished state, Draw leaves the door where it is.
        /// </summary>
        string state;

        public Tile_Door(Vector2 pos1, int base_id, string rot) : base(pos1)
        {
            UseRotation = true;
           
            this.rot = rot;
            this.base_id = base_id;

            Attachment_Pos = new Vector2(pos.X, pos.Y);
            HasAttachment = true;

            Attachment = "door";

            if (rot == "up" || rot == "down")
            {
                texture = Textures.door_holder;
                Attachment_Texture = Textures.door;

                // Until the first Draw, this rectangle lies over the holder tile, because it is
                // built before the offset below is applied.
                tileSpecialRect = new Rectangle((int)Attachment_Pos.X + 10, (int)pos.Y, 12, 32);
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.door_holder_l;
                Attachment_Texture = Textures.door_l;

                tileSpecialRect = new Rectangle((int)Attachment_Pos.X, (int)pos.Y + 10, 32, 12);
            }

            // Sets the closed offset; for example, pos (64,64) facing "up" puts the door at
            // (64,32), 32 pixels above the holder.
            if (rot == "up")
            {
                Attachment_Pos.Y -= 32;

            }

            if (rot == "down")
            {
                Attachment_Pos.Y += 32;
            }

            if (rot == "left")
            {
                Attachment_Pos.X -= 32;
            }

            if (rot == "right")
            {
                Attachment_Pos.X += 32;
            }

            type = 15;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // Opening drives the offset back to 0. Facing "up", the door starts at a Y offset of
            // -32 and gains 1 per call until Attachment_Pos.Y equals pos.Y, and then state becomes
            // "open". The exact equality test relies on the door moving in whole steps of 1 from a
            // whole-pixel offset.
            if (state == "opening")
            {
                if (rot == "up")
                {
                    if (Attachment_Pos.Y - pos.Y != 0)
                    {
                        Attachment_Pos.Y += 1;
                    }
                    else
                    {
                        state = "open";
                    }


                }

                if (rot == "down")
                {
                    if (Attachment_Pos.Y - pos.Y != 0)
                    {
                        Attachment_Pos.Y -= 1;
                    }
                    else
                    {
                        state = "open";
                    }

                }

                if (rot == "left")
                {
                    if (Attachment_Pos.X - pos.X != 0)
                    {
                        Attachment_Pos.X += 1;
                    }
                    else
                    {
                        state = "open";
                    }

                }

                if (rot == "right")
                {
                    if (Attachment_Pos.X - pos.X != 0)
                    {
                        Attachment_Pos.X -= 1;
                    }
                    else
                    {
                        state = "open";
                    }

                }
            }

            // Closing mirrors opening toward the ±32 offset that the constructor set, and ends
            // with state "closed".
            if (state == "closing")
            {
                if (rot == "up")
                {
                    if (Attachment_Pos.Y - pos.Y != -32)
                    {
                        Attachment_Pos.Y -= 1;
                    }
                    else
                    {
                        state = "closed";
                    }


                }

                if (rot == "down")
                {
                    if (Attachment_Pos.Y - pos.Y != 32)
                    {
                        Attachment_Pos.Y += 1;
                    }
                    else
                    {
                        state = "closed";
                    }

                }

                if (rot == "left")
                {
                    if (Attachment_Pos.X - pos.X != -32)
                    {
                        Attachment_Pos.X -= 1;
                    }
                    else
                    {
                        state = "closed";
                    }

                }

                if (rot == "right")
                {
                    if (Attachment_Pos.X - pos.X != 32)
                    {
                        Attachment_Pos.X += 1;
                    }
                    else
                    {
                        state = "closed";
                    }

                }
            }

            // The rectangle is rebuilt on every call so that it stays 12 pixels thick, inset 10
            // from the door's edge, and follows the door while it slides.
            if (rot == "up" || rot == "down")
            {
                tileSpecialRect = new Rectangle((int)Attachment_Pos.X + 10, (int)Attachment_Pos.Y, 12, 32);
            }

            if (rot == "left" || rot == "right")
            {
                tileSpecialRect = new Rectangle((int)Attachment_Pos.X, (int)Attachment_Pos.Y + 10, 32, 12);
            }


            spriteBatch.Draw(Attachment_Texture, Attachment_Pos, Color.White);

            base.Draw(spriteBatch);

        }

        /// <summary>
        /// Opening starts from wherever the door is now, so it can reverse a close midway.
        /// </summary>
        public override void Actions1()
        {
           state = "opening";
        }

        /// <summary>
        /// Closing starts from the door's current offset, so it can reverse an opening midway.
        /// </summary>
        public override void Actions2()
        {
            state = "closing";
        }
    }
}
