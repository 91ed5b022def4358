/*
 * Short-lived particle whose type picks its effect. Type 0 is a star drifting in a random
 * direction, type 1 is a dot leaving an edge of a 32-unit square named by a direction string, and
 * type 2 is a rising bubble. The constructor takes textures and the Random instance from
 * ParticleManager's static fields. Each Update call moves the particle, fades its alpha and sets
 * isDead when the alpha is nearly gone. Draw renders it tinted by the faded colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Particle
    {
        float rot;
        Vector2 pos;
        int type;
        Texture2D texture;
        byte alpha = 255;
        Color color;
        Vector2 velocity;
        public bool isDead;
        int r;
        int g;
        int b;
        string direction;
        int sizeModifier;
        int SubType;

        /// <summary>
        /// Replaced by ParticleManager.random in DetermineVelocity, so every particle draws from
        /// that one generator.
        /// </summary>
        Random random = new Random();
        /// <summary>
        /// Only the RGB channels of color1 are kept; its alpha is ignored and fading always starts
        /// at 255.
        /// </summary>
        public Particle(Vector2 pos1, int type1, Color color1, string direction)
        {
            this.direction = direction;

            r = color1.R;
            g = color1.G;
            b = color1.B;
            pos = pos1;
            type = type1;
            DetermineTexture();
            DetermineVelocity();
            
        }

        /// <summary>
        /// Sets sizeModifier, which divides the texture size in Draw, and the per-update velocity.
        /// Direction strings must match exactly; an unmatched string for type 1 leaves velocity
        /// zero and SubType 0.
        /// </summary>
        void DetermineVelocity()
        {
            random = ParticleManager.random;
            if (type == 0)
            {
                sizeModifier = 2;
                // Each component starts in [0,1) and is negated with about even odds, giving a
                // random diagonal drift.
                velocity.X = (float)random.NextDouble();
                velocity.Y = (float)random.NextDouble();
                float randomDirection = (float)random.NextDouble();

                if (randomDirection > .5f)
                    velocity.X = -velocity.X;

                randomDirection = (float)random.NextDouble();

                if (randomDirection > .5f)
                    velocity.Y = -velocity.Y;

            }


            if (type == 1)
            {

                sizeModifier = 2;

                // Plain directions start on one edge of the square, at a random offset along it,
                // and move toward the opposite edge at 0.25 to 1.25 per update; e.g. "down" starts
                // 30 below pos and moves upward.
                if (direction == "up")
                {
                    pos.X = pos.X + random.Next(0, 32);
                    velocity.Y = (float)random.NextDouble() + .25f;
                }
                if (direction == "down")
                {
                    pos.X = pos.X + random.Next(0, 32);
                    pos.Y = pos.Y + 30;
                    velocity.Y = (float)random.NextDouble() + .25f;
                    velocity.Y = -velocity.Y;
                }
                if (direction == "left")
                {
                    pos.Y = pos.Y + random.Next(0, 32);
                    velocity.X = (float)random.NextDouble() + .25f;
                }
                if (direction == "right")
                {
                    pos.X = pos.X + 32;
                    pos.Y = pos.Y + random.Next(0, 32);
                    velocity.X = (float)random.NextDouble() + .25f;
                    velocity.X = -velocity.X;
                }
                // The F variants set SubType 1, start outside the square, 48 past it or 16 before
                // it, and cross it at 1.95 to 2.95 per update; SubType 1 also fades slower in
                // Update.
                if (direction == "upF")
                {
                    SubType = 1;
                    pos.X = pos.X + random.Next(0, 32);
                    pos.Y = pos.Y + 48;
                    velocity.Y = (float)random.NextDouble() + 1.95f;
                    velocity.Y = -velocity.Y;
                }
                if (direction == "downF")
                {
                    pos.Y = pos.Y - 16;
                    SubType = 1;
                    pos.X = pos.X + random.Next(0, 32);
                    velocity.Y = (float)random.NextDouble() + 1.95f;
                }
                if (direction == "leftF")
                {
                    SubType = 1;
                    pos.X = pos.X + 48;
                    pos.Y = pos.Y + random.Next(0, 32);
                    velocity.X = (float)random.NextDouble() + 1.95f;
                    velocity.X = -velocity.X;
                }
                if (direction == "rightF")
                {
                    SubType = 1;
                    pos.X = pos.X - 16;
                    pos.Y = pos.Y + random.Next(0, 32);
                    velocity.X = (float)random.NextDouble() + 1.95f;
                }

            }
            if (type == 2)
            {
                sizeModifier = 1;
                velocity.Y = (float)random.NextDouble();
                velocity.Y = -velocity.Y;

                // Bubbles rise at under 1 per update and start 8 left to 7 right of pos, since
                // Next's upper bound is exclusive.
                pos.X = pos.X + random.Next(-8, 8);
            }
        }
        void DetermineTexture()
        {

            switch (type)
            {
                case 0: texture = ParticleManager.star; break;
                case 1: texture = ParticleManager.dot; break;
                case 2: texture = ParticleManager.bubble; break;
            }
        }

        public void Update()
        {
            // Each channel is darkened by the amount already faded; with alpha 200, red is 200
            // when r is 255 and 45 when r is 100. Color's int constructor clamps negative results
            // to 0.
            color = new Color(alpha - (255 - r), alpha - (255 - g), alpha - (255 - b), alpha);
            pos = pos + velocity;
            // Alpha drops 3 per update, or 5 for type 1 with SubType 0. The particle is dead once
            // alpha is 5 or less: after 84 updates at 3 (255−252=3), or 50 at 5.
            alpha = (byte)(alpha - 3);
            if(type == 1)
                if(SubType == 0)
                 alpha = (byte)(alpha - 2);

            if (alpha <= 5)
                isDead = true;
           

        }

        public void Draw(SpriteBatch spriteBatch)
        {

            // Size is the texture size divided by sizeModifier, and the origin is the texture
            // centre, so pos is where the centre lands; rot is never assigned, so it stays 0.
            spriteBatch.Draw(
                texture, 
                new Rectangle(
                    (int)pos.X,
                    (int)pos.Y,
                    texture.Width / sizeModifier,
                    texture.Height / sizeModifier),
                null,
                color,
                rot,
                new Vector2(
                    texture.Width / 2, 
                    texture.Height / 2), 
                    SpriteEffects.None, 
                0);
        }
    }
}
