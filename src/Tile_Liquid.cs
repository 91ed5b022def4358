/*
 * Defines a liquid tile of type 14 that the player swims through. The liquid type is "water",
 * "acid" or "speed"; Special_Type_Index keeps it as 0, 1 or 2, the number that a saved level
 * stores and LiquidSelector reads back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    class Tile_Liquid : Tile
    {
        public Tile_Liquid(Vector2 pos1, string liquid) : base(pos1)
        {
            type = 14;
            texture = Textures.purewhite;
            HasPlayerCollisions = false;
            GrappleCanPassThrough = false;

            Special_Liquid_Type = liquid;

            int r = 0, g = 100, b = 255, a = 120;

            if (liquid == "acid")
            {
                Special_Type_Index = 1;
                r = 50; g = 255; b = 0;
            }

            if (liquid == "speed")
            {
                Special_Type_Index = 2;
                r = 255; g = 165; b = 0;
            }

            TileColor = new Color(a - (255 - r), a - (255 - g), a - (255 - b), a);
        }
    }
}
