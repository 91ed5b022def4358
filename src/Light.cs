/*
 * One light of LightManager: its id (the owner: "local_player" or a network player's name), its
 * colour, its position in the world, and the square area that its light map is resolved in.
 */
using Microsoft.Xna.Framework;

namespace platformer01
{
    class Light
    {
        public string id;
        public Color lightColor;
        public Vector2 lightPosition;
        public LightArea lightArea;

        public Light(Vector2 pos, Color color, int size, string id1)
        {
            lightPosition = pos;
            lightColor = color;
            id = id1;
            lightArea = new LightArea(LightManager.device, new Vector2(size, size));
        }
    }
}
