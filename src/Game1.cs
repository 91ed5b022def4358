using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Lidgren.Network;

namespace platformer01
{
	#region custom_stuff

    class Tile
    {

        public string rot;
        public bool HasPlayerCollisions = true;
        public bool GrappleCanPassThrough = true;

        public Rectangle tileRect;
        public Texture2D texture;
        public Vector2 pos;
        public int type;

       


        public bool TouchingPlayer;

        public Color TileColor = Color.White;
        public bool Grappled;

        public float Layer = 0.5f;

        public bool HasTouchedPlayer;
        public bool UseRotation;

        public bool HasAttachment;
        public string Attachment;

        // animated texture
        public bool IsAnimated;
        public AnimatedTexture textureAnimated;

        public bool option1;

		// lights

		public int base_id;
        public bool lightoverride;

        public int bgtextureindex;

        // Special :

        public string Special_SignText;
        public string Special_SignTextTitle;

        public bool PlayerInSpecialRect;
        public Rectangle tileSpecialRect;

        public bool Special_DrawSignText;

        public int Special_PortalID;

        public string Special_FunctionRot;

        public string Special_Liquid_Type;
        public int Special_Type_Index;


        // attachments adv

        // ~ common ~
        public Vector2 Attachment_Pos;
        public Texture2D Attachment_Texture;
        public Color Attachment_Color;
        public Vector2 Attachment_Velcoity;

        // ~ cart ~
        public bool Attachment_cartPlayerRiding;
        public bool Attachment_button_once;

        // tile modifiling engine
        // ~ 1 ~

        public Color TileColorModified;
        public Color TileColorModifiedDisplay;
        public string Attachment_button_status;

        public Tile(Vector2 pos1)
        {
            pos = pos1;
            SetupRectangle();
        }

        public void DrawBackgrounds(SpriteBatch spriteBatch)
        {

            Texture2D use_texture = null;

            if (bgtextureindex == 1)
            {
                use_texture = Textures.back_x;
            }

            if (bgtextureindex == 2)
            {
                use_texture = Textures.back_x_medium;
            }

            if (bgtextureindex == 3)
            {
                use_texture = Textures.back_x_dark;
            }

            if (bgtextureindex == 4)
            {
                use_texture = Textures.back_d_window;
            }

            if (use_texture != null)
            {
                spriteBatch.Draw(use_texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), Color.White);
            }



        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {

            if (!IsAnimated)
            {
                if (!UseRotation)
                {
                    spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.None, Layer);
                }

                if (UseRotation)
                {
                    if (rot == "up" || rot == "right")
                    {
                        spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.None, Layer);
                    }

                    if (rot == "down")
                    {
                        spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.FlipVertically, Layer);
                    }

                    if (rot == "left")
                    {
                        spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, Layer);
                    }
                }
            }
            else
            {
                if (!lightoverride)
                {
                    textureAnimated.Update();
                }
                textureAnimated.Draw(spriteBatch, pos, 0, Vector2.Zero, Color.White);
            }
        }

        public virtual void SetupRectangle()
        {
            tileRect = new Rectangle((int)pos.X, (int)pos.Y, 32, 32);
        }

        public virtual void Actions1()
        {
        }

        public virtual void Actions2()
        {
        }
    }

    class Tile_GrappleField : Tile
    {
        private float strength;
        private bool is_full;

        public Tile_GrappleField(Vector2 pos1, string rotation)
            : base(pos1)
        {

            UseRotation = true;
            rot = rotation;

            type = 2;

            GrappleCanPassThrough = false;
			
			int red		=	255;
			int blue	=	255;
			int green	=	0;
			int powered	=	50;

            TileColor = new Color((powered - (255 - red)), (powered - (255 - blue)), (powered - (255 - green)), powered);
            HasPlayerCollisions = false;

            if (rot == "up" || rot == "down")
            {
                texture = Textures.field;
                tileRect = new Rectangle((int)pos.X + 6, (int)pos.Y, 20, 32);
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.field_l;
                tileRect = new Rectangle((int)pos.X, (int)pos.Y + 6, 32, 20);
            }

        }

        public override void SetupRectangle()
        {
            
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            if (this.strength < 6f && is_full == false)
            {
                this.strength += 0.25f;
            }
            else
            {
                is_full = true;
            }

            if (is_full == true)
            {
                this.strength -= 0.25f;

                if (this.strength < 8)
                {
                    is_full = false;
                }
            }

            for (int i = 0; i < (int)this.strength; i++)
            {
                base.Draw(spriteBatch);
            }

        }



    }

    #endregion


}
