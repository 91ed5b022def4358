/*
 * Checks the lights that tiles give the player and the light map drawn over the scene. Levels are
 * built from tile strings. Giver makes a type 18 tile on row 608 with one colour as both its
 * colour and its display colour, and type 19 and 20 tiles are set beside it. The player is moved
 * right by holding D for a number of frames. The tests read LightManager.lights for the lights
 * that exist and Play.WorldPixel for the red channel of drawn pixels.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace platformer01.Tests
{
    public class LightTests
    {
        static readonly Color red = new Color(255, 0, 0);
        static readonly Color green = new Color(0, 255, 0);

        static string Giver(int x, Color color)
        {
            return Play.Tile(x, 608, 18, color: color, display: color);
        }

        [Fact]
        public void A_light_giver_gives_the_player_a_light_that_follows_and_another_giver_recolours_it()
        {
            Play.Level(Play.Tile(160, 576, 13), Giver(160, red), Giver(320, green));
            Play.Frames(20);

            // Assert.Single also returns the light, so the later Assert.Same can show that the
            // green giver recolours this same object instead of adding one.
            Light light = Assert.Single(LightManager.lights);
            Assert.Equal("local_player", light.id);
            Assert.Equal(red, light.lightColor);
            Assert.Equal(new Vector2(700, 700), light.lightArea.LightAreaSize);
            Assert.Equal(Play.Player.pos + new Vector2(16, 16), light.lightPosition);

            Play.Frames(40, Keys.D);
            Assert.Same(light, Assert.Single(LightManager.lights));
            Assert.Equal(green, light.lightColor);
            Assert.Equal(Play.Player.pos + new Vector2(16, 16), light.lightPosition);
        }

        [Fact]
        public void A_light_getter_stops_the_player_unless_the_players_light_has_its_colour()
        {
            // The type 20 tile is green and stands at x 320. With only a red light, 60 frames of
            // walking right must leave the player short of it.
            string getter = Play.Tile(320, 608, 20, color: green, display: green);
            Play.Level(getter, Giver(96, red));
            Play.Frames(60, Keys.D);
            Assert.True(Play.Player.pos.X < 320);

            Play.Level(Play.Tile(160, 576, 13), Giver(160, green), getter);
            // 20 frames let the green light be given before the walk starts. Passing means getting
            // beyond the getter's cell, which ends at 320 + 32 = 352.
            Play.Frames(20);
            Play.Frames(60, Keys.D);
            Assert.Equal(green, Assert.Single(LightManager.lights).lightColor);
            Assert.InRange(Play.Player.pos.X, 352, 1000);
        }

        [Fact]
        public void A_light_remover_takes_the_players_light_away()
        {
            Play.Level(Play.Tile(160, 576, 13), Giver(160, red), Play.Tile(320, 608, 19));
            Play.Frames(20);
            Assert.Single(LightManager.lights);
            Play.Frames(40, Keys.D);
            Assert.Empty(LightManager.lights);
        }

        /// <summary>
        /// A white background behind the whole screen above the floor.
        /// </summary>
        static string Background()
        {
            // 40 columns (1280 / 32) by 18 rows (576 / 32) give 720 tiles of type 0 with
            // background 1.
            string bg = "";
            for (int x = 0; x < 1280; x += 32)
            {
                for (int y = 0; y < 576; y += 32)
                {
                    bg += Play.Tile(x, y, 0, bg: 1);
                }
            }
            return bg;
        }

        [Fact]
        public void The_light_map_darkens_the_scene_to_the_ambient_light_outside_the_light_and_lights_it_inside()
        {
            Play.Level(Background());
            Play.Frames(2);
            // With no light, this far pixel stays above 200. The 20–40 reading at the same spot
            // later therefore comes from the light map once a light exists.
            Assert.True(Play.WorldPixel(1100, 450).R > 200);

            Play.Level(Background(), Play.Tile(160, 576, 13), Giver(160, Color.White));
            Play.Frames(20);
            Assert.Single(LightManager.lights);
            Assert.Equal(1920, LightManager.Scene.Width);
            Assert.Equal(1360, LightManager.Scene.Height);

            // Lit near the player, on the background and on the floor, a caster.
            Assert.InRange(Play.WorldPixel(176, 450).R, 200, 255);
            Assert.InRange(Play.WorldPixel(300, 650).R, 200, 255);
            // Far away, background and floor keep only the ambient light.
            Assert.InRange(Play.WorldPixel(1100, 450).R, 20, 40);
            Assert.InRange(Play.WorldPixel(1100, 650).R, 20, 40);
        }

        [Fact]
        public void Lights_of_size_0_and_of_the_largest_size_go_through_the_light_map()
        {
            Play.Level(Background());
            // A light of size 0 leaves the pixel beside the origin at the darkened 20–40 level
            // while still being drawn through the map. Size 4096, the largest size the chat
            // command accepts in the network tests, reaches x 1100.
            LightManager.AddLight(Vector2.Zero, Color.White, 0, "none");
            Play.Frames(2);
            Assert.InRange(Play.WorldPixel(176, 450).R, 20, 40);

            LightManager.AddLight(Vector2.Zero, Color.White, 4096, "local_player");
            Play.Frames(2);
            Assert.True(Play.WorldPixel(1100, 450).R > 200);
        }
    }
}
