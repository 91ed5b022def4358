using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace platformer01.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void A_saved_level_loads_back_with_every_field()
        {
            Play.Level(
                Play.Tile(320, 576, 7, title: "Top", text: "Read me"),
                Play.Tile(352, 576, 9, "left", portal: 3),
                Play.Tile(384, 576, 14, index: 1),
                Play.Tile(416, 576, 15, "right", id: 4),
                Play.Tile(448, 576, 16, id: 4),
                Play.Tile(480, 576, 18, color: new Color(10, 20, 30), display: new Color(40, 50, 60)),
                Play.Tile(512, 576, 20, color: new Color(70, 80, 90), display: new Color(100, 110, 120)),
                Play.Tile(544, 576, 11, "up", functionRot: "left"),
                Play.Tile(576, 576, 4, "left", cart: true),
                Play.Tile(608, 576, 22, "down"),
                Play.Tile(640, 576, 0, bg: 3));

            string path = Play.Temp("saved");
            File.Delete(path);
            Play.Type("savelevel-" + path, "writing level data to file '" + path + "'");
            Play.Level();
            Play.Tiles.ReadWorldFromFile(path);

            Tile sign = Play.At(320, 576);
            Assert.Equal(7, sign.type);
            Assert.Equal("Top", sign.Special_SignTextTitle);
            Assert.Equal("Read me", sign.Special_SignText);
            Assert.Equal("left", Play.At(352, 576).rot);
            Assert.Equal(3, Play.At(352, 576).Special_PortalID);
            Assert.Equal("acid", Play.At(384, 576).Special_Liquid_Type);
            Assert.Equal("right", Play.At(416, 576).rot);
            Assert.Equal(4, Play.At(416, 576).base_id);
            Assert.Equal(4, Play.At(448, 576).base_id);
            Assert.Equal(new Color(10, 20, 30), Play.At(480, 576).TileColorModified);
            Assert.Equal(new Color(40, 50, 60), Play.At(480, 576).TileColorModifiedDisplay);
            Assert.Equal(new Color(70, 80, 90), Play.At(512, 576).TileColorModified);
            Assert.Equal(new Color(100, 110, 120), Play.At(512, 576).TileColorModifiedDisplay);
            Assert.Equal("left", Play.At(544, 576).Special_FunctionRot);
            Assert.True(Play.At(576, 576).HasAttachment);
            Assert.Equal("down", Play.At(608, 576).rot);
            Assert.IsType<Tile_Gravity>(Play.At(608, 576));
            Assert.Equal(3, Play.At(640, 576).bgtextureindex);
            Assert.Equal(new Vector2(160, 608), Play.Player.pos);
        }

        [Fact]
        public void Each_liquid_keeps_its_kind_through_a_save_and_a_load()
        {
            Play.Level(Play.Tile(320, 576, 14, index: 0), Play.Tile(352, 576, 14, index: 1), Play.Tile(384, 576, 14, index: 2));
            string path = Play.Temp("liquids");
            Play.Type("savelevel-" + path, "writing level data to file '" + path + "'");
            Play.Tiles.ReadWorldFromFile(path);

            Assert.Equal("water", Play.At(320, 576).Special_Liquid_Type);
            Assert.Equal("acid", Play.At(352, 576).Special_Liquid_Type);
            Assert.Equal("speed", Play.At(384, 576).Special_Liquid_Type);
            Assert.Equal(2, Play.At(384, 576).Special_Type_Index);
        }
    }
}
