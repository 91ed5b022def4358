/*
 * Keeps every live particle in one fixed pool. AddParticle places a new particle in the first
 * empty slot, and DrawUpdater updates, draws and frees particles in a single pass. Initiate must
 * run first so that star, dot, glow and bubble are loaded before tiles draw with them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    static class ParticleManager
    {
        /// <summary>
        /// The pool holds up to 10000 particles, and a null slot counts as free.
        /// </summary>
        static Particle[] particles = new Particle[10000];

        public static Texture2D star, dot, glow, bubble;

        public static Random random = new Random();

        private static ContentManager Loader;

        public static void Initiate(ContentManager content)
        {
        
            Loader = content;

            LoadParticles();
        }

        private static void LoadParticles()
        {
            star = Loader.Load<Texture2D>("particles/star");
            dot = Loader.Load<Texture2D>("particles/dot");
            glow = Loader.Load<Texture2D>("particles/glow");
            bubble = Loader.Load<Texture2D>("particles/bubble");

        }
        
        public static void AddParticle(Vector2 pos, int type, Color color2, string dir = null)
        {
            // The scan runs linearly from slot 0; if every slot is taken, the new particle is
            // silently dropped.
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i] == null)
                {
                    particles[i] = new Particle(pos, type, color2, dir);
                    break;
                }
            }
        }

        public static void DrawUpdater(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i] != null)
                {
                    particles[i].Update();
                    particles[i].Draw(spriteBatch);

                    // A slot is freed only after Draw, so a particle that dies in its last Update
                    // is still drawn once.
                    if (particles[i].isDead)
                    {
                        particles[i] = null;
                    }
                }
            }
        }
    }
}
