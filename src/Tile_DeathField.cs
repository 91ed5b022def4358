/*
 * Defines a deadly field tile that is rotatable and non-solid and that the grapple cannot pass
 * through. Its hit rectangle is narrowed to a 20-pixel band along the field's axis. It is drawn as
 * a faint red texture stacked several times, and the stack count follows the strength field, which
 * Draw changes by 0.25 on each call.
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
    class Tile_DeathField : Tile
    {
        public Tile_DeathField(Vector2 pos1, string rotation)
            : base(pos1)
        {
            this.UseRotation = true;
            this.rot = rotation;
            this.type = 12;
            this.GrappleCanPassThrough = false;

            int r = 255, g = 0, b = 0, a = 50;

            // (50, -205, -205, 50) is clamped by the Color int constructor to (50, 0, 0, 50): a
            // faint red.
            this.TileColor = new Color(a - (255 - r), a - (255 - g), a - (255 - b), a);

            this.HasPlayerCollisions = false;

            if (rot == "up" || rot == "down") { 
            
                this.texture = Textures.field;
                // A 6-pixel margin on both sides centers the 20-pixel band across the 32-pixel
                // width.
                this.tileRect = new Rectangle((int)pos.X + 6, (int)pos.Y, 20, 32);
            }

            if (rot == "left" || rot == "right")
            {
                this.texture = Textures.field_l;
                this.tileRect = new Rectangle((int)pos.X, (int)pos.Y + 6, 32, 20);
            }
        }

        /// <summary>
        /// Counts how many copies Draw stacks. It starts at 0, so nothing is drawn at first.
        /// </summary>
        float strength = 0;
        bool m;

        /// <summary>
        /// Sets no rectangle, so tileRect comes only from the orientation branch in the
        /// constructor.
        /// </summary>
        public override void SetupRectangle()
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // Rising by 0.25 per call, strength needs 24 draw calls to reach 6, so the timing
            // follows the frame rate.
            if (strength < 6 && !m)
            {
                this.strength += 0.25f;
            }
            else
            {
                m = true;
            }

            if (m == true)
            {
                this.strength -= 0.25f;

                if (strength < 8)
                {
                    m = false;
                }
            }

            // Each pass draws the same translucent texture again, so more passes look more opaque.
            // The cast truncates, so a strength of 0.75 draws nothing.
            for (int i = 0; i < (int)strength; i++)
            {
                
                base.Draw(spriteBatch);            
            }

        }

    }

}
