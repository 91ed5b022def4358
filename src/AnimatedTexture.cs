/*
 * Plays a sprite sheet whose frames lie side by side, left to right. Update moves to the next frame
 * once every frameDelay calls, and Draw draws the current frame over one 32 by 32 tile, flipped
 * for rot as Tile.Draw flips rotated tiles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class AnimatedTexture
    {
        Texture2D texture;
        int frameCount;
        int frameDelay;
        bool looping;
        bool paused;
        string rot;

        int frame;
        int timer;

        public AnimatedTexture(Texture2D texture1, int frameCount1, int frameDelay1, bool looping1, bool paused1, string rot1)
        {
            texture = texture1;
            frameCount = frameCount1;
            frameDelay = frameDelay1;
            looping = looping1;
            paused = paused1;
            rot = rot1;
        }

        public void Update()
        {
            if (paused)
            {
                return;
            }

            timer++;
            if (timer >= frameDelay)
            {
                timer = 0;

                if (frame < frameCount - 1)
                {
                    frame++;
                }
                else if (looping)
                {
                    frame = 0;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 pos, float rotation, Vector2 origin, Color color)
        {
            int frameWidth = texture.Width / frameCount;

            SpriteEffects effects = SpriteEffects.None;

            if (rot == "down")
            {
                effects = SpriteEffects.FlipVertically;
            }

            if (rot == "left")
            {
                effects = SpriteEffects.FlipHorizontally;
            }

            spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), new Rectangle(frame * frameWidth, 0, frameWidth, texture.Height), color, rotation, origin, effects, 0.5f);
        }
    }
}
