/*
 * Defines a respawn-point tile of type 13 drawn with the respawner texture; the player passes
 * through it because player collisions are off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    class Tile_Respawner : Tile
    {
        public Tile_Respawner(Vector2 pos1) : base(pos1)
        {
            type = 13;

            texture = Textures.respawner;
            HasPlayerCollisions = false;

        }

    }
}
