/*
 * Defines a non-solid, rotatable pusher tile with an orange tint. Its texture depends on the
 * orientation and on option1: the straight overlay normally, or an end piece when option1 is set.
 * While option1 is false, every Draw call emits a particle in the pusher's own function direction.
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
    class Tile_Pusher : Tile
    {
        public Tile_Pusher(Vector2 pos1, string rot, string functionrot)
            : base(pos1)
        {
            this.UseRotation = true;
            this.rot = rot;
            this.HasPlayerCollisions = false;

            this.type = 11;
            this.Layer = 1f;

            // Particles use this direction with "F" appended, for example "upF".
            this.Special_FunctionRot = functionrot;

            // Must run after rot is assigned, because the texture is chosen from rot.
            Actions1();

            this.Special_Type_Index = 0;

            int r = 255, g = 175, b = 0, a = 200;
            // Each channel is a minus (255 minus the channel), which gives (200, 120, -55, 200).
            // The Color int constructor clamps the -55 to 0, so the result is orange at alpha 200.
            this.TileColor = new Color(a - (255 - r), a - (255 - g), a - (255 - b), a);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Particles are added on every draw call, so their rate follows the frame rate.
            if (!option1)
            {
                ParticleManager.AddParticle(pos, 1, TileColor, Special_FunctionRot + "F");
            }
        }


        /// <summary>
        /// A rot other than the four known words leaves texture unchanged.
        /// </summary>
        public override void Actions1()
        {
            if (rot == "up" || rot == "down")
            {
                if (option1)
                {
                    this.texture = Textures.overlay1_end;
                }
                else
                {
                    this.texture = Textures.overlay1;
                }
            }

            if (rot == "left" || rot == "right")
            {
                if (option1)
                {
                    this.texture = Textures.overlay1_l_end;
                }
                else
                {
                    this.texture = Textures.overlay1_l;
                }
            }
        }

    }

}
