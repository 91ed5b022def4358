/*
 * Builds a one-way-facing portal tile of type 9. It has no player collision and blocks the
 * grapple. The id picks a colour and is stored in Special_PortalID, and rot picks the texture and
 * a one-pixel special rectangle placed just outside the facing side. Each Draw call emits a
 * particle and draws a glow in the portal's colour, offset toward that side.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_Portal : Tile
    {
        public Tile_Portal(Vector2 pos1, String rotation, int id) : base(pos1)
        {
            HasPlayerCollisions = false;
            UseRotation = true;
            rot = rotation;
            
            type = 9;

            GrappleCanPassThrough = false;


            int i = id;

            // Only ids 1 to 4 choose a colour. Any other id leaves TileColor unchanged here.
            switch (i)
            {
                case 1:
                    TileColor = Color.LimeGreen;
                    break;
                case 2:
                    TileColor = Color.HotPink;
                    break;
                case 3:
                    TileColor = Color.Cyan;
                    break;
                case 4:
                    TileColor = Color.Yellow;
                    break;

            }

            Special_PortalID = id;

            if (rot == "up" || rot == "down")
            {
                texture = Textures.portal;
            }

            if (rot == "left" || rot == "right")
            {
                texture = Textures.portal_l;
            }

            if (rot == "left")
            {
                tileSpecialRect = new Rectangle((int)pos.X - 8, (int)pos.Y + 4, 1, 28);
            }

            if (rot == "right")
            {
                tileSpecialRect = new Rectangle((int)pos.X + 31 + 8, (int)pos.Y + 4, 1, 28);
            }

            if (rot == "up")
            {
                tileSpecialRect = new Rectangle((int)pos.X, (int)pos.Y - 8, 32, 1);
            }

            if (rot == "down")
            {
                tileSpecialRect = new Rectangle((int)pos.X, (int)pos.Y + 31 + 8, 32, 1);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // One type-1 particle is spawned per Draw call, so the emission rate follows the draw
            // rate. The particle is dropped if the pool is full.
            ParticleManager.AddParticle(pos, 1, TileColor, rot);

            base.Draw(spriteBatch);

            // The glow is drawn after the tile texture and shifted 18 pixels toward the facing
            // side.
            if (rot == "up")
            {
                spriteBatch.Draw(ParticleManager.glow, new Rectangle((int)pos.X, (int)pos.Y -18, 32, 32), TileColor);
            }

            if (rot == "down")
            {
                spriteBatch.Draw(ParticleManager.glow, new Rectangle((int)pos.X, (int)pos.Y +18, 32, 32), TileColor);
            }

            if (rot == "left")
            {
                spriteBatch.Draw(ParticleManager.glow, new Rectangle((int)pos.X - 18, (int)pos.Y, 32, 32), TileColor);
            }

            if (rot == "right")
            {
                spriteBatch.Draw(ParticleManager.glow, new Rectangle((int)pos.X + 18, (int)pos.Y, 32, 32), TileColor);
            }
        }
    }
}
