/*
 * Each test builds a small level around Play.Level's floor at y 640 and respawner at (160,608),
 * often moving the respawner or replacing a floor tile with the tile under test, then runs frames
 * and checks player fields, tile fields or screen pixels. Play.Level does not touch
 * Game1.Scene_Rotation, so the two tests that set it themselves put it back to Down. Particles
 * counts the non-null entries of ParticleManager's private particle pool by reflection.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace platformer01.Tests
{
    public class SpecialTileTests
    {
        [Fact]
        public void A_fan_lifts_the_player_standing_in_front_of_it()
        {
            // The fan replaces the floor tile under the respawner, so the player starts in its
            // stream and within 30 frames is above 590.
            Play.Level(Play.Tile(160, 640, 5, "up"));
            Play.Frames(30);
            Assert.True(Play.Player.pos.Y < 590);
        }

        [Fact]
        public void A_down_fan_pushes_the_player_below_it_down()
        {
            // The player is placed at rest 84 pixels below a fan facing down; one frame must give
            // it a downward speed above 0.9.
            Play.Level(Play.Tile(160, 416, 5, "down"));
            Play.Player.pos = new Vector2(160, 500);
            Play.Player.velocity = Vector2.Zero;
            Play.Frames(1);
            Assert.True(Play.Player.velocity.Y > 0.9f);
        }

        [Fact]
        public void A_pusher_throws_the_player_toward_its_function_direction()
        {
            // The respawner moves up a tile so the player lands on the pusher, which faces up but
            // throws right; 10 frames later x is past 190.
            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 11, "up", functionRot: "right"));
            Play.Frames(10);
            Assert.True(Play.Player.pos.X > 190);
        }

        [Fact]
        public void A_portal_sends_the_player_to_the_other_portal_of_its_id()
        {
            // Walking right from 160, the player meets portal 1 at x 320 and must come out at its
            // partner at 800, not at the id 2 portal at 960.
            Play.Level(Play.Tile(320, 608, 9, "left", portal: 1), Play.Tile(800, 576, 9, "up", portal: 1), Play.Tile(960, 576, 9, "up", portal: 2));
            Play.Frames(40, Keys.D);
            Assert.InRange(Play.Player.pos.X, 800, 900);
        }

        [Fact]
        public void With_the_controls_swapped_by_a_portal_A_walks_the_other_way_in_a_turned_scene()
        {
            Play.Level();
            foreach (float rotation in new[] { RotationTypes.Left, RotationTypes.Right })
            {
                Game1.Scene_Rotation = rotation;
                Play.Player.pos = new Vector2(300, 400);
                Play.Player.velocity = Vector2.Zero;
                Play.Player.SwitchBoolL = true;
                // SwitchBoolL swaps the controls; from a reset (300,400), one frame of A makes Y
                // 396 turned left and 404 turned right.
                Play.Frames(1, Keys.A);
                Assert.Equal(rotation == RotationTypes.Left ? 396 : 404, Play.Player.pos.Y);
            }
            Game1.Scene_Rotation = RotationTypes.Down;
        }

        [Fact]
        public void A_death_field_hurts_and_at_no_health_the_player_respawns()
        {
            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 12, "up"));
            // Health starts from 128; each frame keeps the lowest value, and any rise above it
            // counts as a respawn.
            int lowest = 128;
            bool respawned = false;
            for (int i = 0; i < 25; i++)
            {
                Play.Frames(1);
                respawned |= Play.Player.Health > lowest;
                lowest = Math.Min(lowest, Play.Player.Health);
            }
            // Within 25 frames the field took health to 8 or less and the player came back.
            Assert.True(lowest <= 8);
            Assert.True(respawned);

            // Standing in water over the field hurts as well.
            Play.Level(Play.Tile(480, 608, 13), Play.Tile(160, 576, 14, index: 0), Play.Tile(160, 608, 12, "up"));
            // The respawner is moved away, and the player is placed by hand in the water tile
            // above the field.
            Play.Player.pos = new Vector2(160, 590);
            Play.Frames(3);
            Assert.True(Play.Player.InLiquid);
            Assert.True(Play.Player.Health < 128);
        }

        static int Particles()
        {
            object[] pool = (object[])typeof(ParticleManager).GetField("particles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return Array.FindAll(pool, p => p != null).Length;
        }

        [Fact]
        public void Water_slows_the_player_and_bubbles()
        {
            // Long enough for the particles of earlier levels to fade.
            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 14, index: 0));
            Play.Frames(90);
            Assert.True(Play.Player.InLiquid);
            // In water the move speed is 2 and the effect "clean"; the bubbles leave at least one
            // particle alive.
            Assert.Equal(2, Play.Player.moveSpeed);
            Assert.Equal("clean", Play.Player.CurrentEffect);
            Assert.True(Particles() > 0);
        }

        [Fact]
        public void Turned_up_or_right_the_player_sinks_through_water_toward_the_turned_gravity()
        {
            // A pool 11 tiles wide and 10 high, x 0 to 320 and y 320 to 608, with the respawner at
            // (160,480) in place of one water tile.
            string water = "";
            for (int x = 0; x <= 320; x += 32)
            {
                for (int y = 320; y <= 608; y += 32)
                {
                    water += x == 160 && y == 480 ? Play.Tile(x, y, 13) : Play.Tile(x, y, 14, index: 0);
                }
            }
            foreach (float rotation in new[] { RotationTypes.Up, RotationTypes.Right })
            {
                Play.Level(water);
                // Turned after Level's two frames; Up pulls toward negative Y and Right toward
                // negative X, the component checked after 60 frames.
                Game1.Scene_Rotation = rotation;
                Play.Player.velocity = Vector2.Zero;
                Play.Frames(60);
                Assert.True(Play.Player.InLiquid);
                Assert.True((rotation == RotationTypes.Up ? Play.Player.velocity.Y : Play.Player.velocity.X) < -0.5f);
            }
            Game1.Scene_Rotation = RotationTypes.Down;
        }

        [Fact]
        public void Acid_hurts_and_speed_makes_the_player_fast_after_leaving_it()
        {
            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 14, index: 1));
            Play.Frames(5);
            // Health once the player has settled in the acid is the baseline that five more frames
            // must lower.
            int health = Play.Player.Health;
            Play.Frames(5);
            Assert.Equal("acid", Play.Player.CurrentEffect);
            Assert.Equal(Color.Lime, Play.Player.playerColor);
            Assert.True(Play.Player.Health < health);

            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 14, index: 2));
            Play.Frames(5);
            Assert.Equal("speed", Play.Player.CurrentEffect);
            // Holding D walks the player out of the speed liquid; the effect stays, with move
            // speed 6 and orange colour.
            Play.Frames(10, Keys.D);
            Assert.False(Play.Player.InLiquid);
            Assert.Equal(6, Play.Player.moveSpeed);
            Assert.Equal(Color.Orange, Play.Player.playerColor);
        }

        [Fact]
        public void A_button_opens_the_door_of_its_id_and_leaving_it_closes_the_door()
        {
            // A button with id 1 under the respawner, a door with id 1 and a door with id 2.
            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 16, id: 1), Play.Tile(480, 608, 15, "up", id: 1), Play.Tile(640, 608, 15, "up", id: 2));
            Play.Frames(60);
            Tile door = Array.Find(Play.TileArray, t => t.type == 15 && t.base_id == 1);
            Tile other = Array.Find(Play.TileArray, t => t.type == 15 && t.base_id == 2);
            Tile button = Play.Find<Tile_Button>();
            Assert.Equal(Color.Green, button.Attachment_Color);
            // With the button held, door 1's attachment sits on the door while door 2's stays 32
            // pixels above.
            Assert.Equal(door.pos, door.Attachment_Pos);
            Assert.Equal(other.pos.Y - 32, other.Attachment_Pos.Y);

            // Walking off and waiting lets the button go: it turns red and door 1's attachment
            // moves back up.
            Play.Frames(10, Keys.D);
            Play.Frames(40);
            Assert.Equal(Color.Red, button.Attachment_Color);
            Assert.Equal(door.pos.Y - 32, door.Attachment_Pos.Y);
        }

        [Fact]
        public void A_closed_door_stops_the_player()
        {
            // No button exists for id 1, so 60 frames of D must leave the player left of the
            // door's x.
            Play.Level(Play.Tile(320, 576, 15, "down", id: 1));
            Play.Frames(60, Keys.D);
            Assert.True(Play.Player.pos.X < 320);
        }

        [Fact]
        public void Ice_keeps_the_player_sliding()
        {
            string ice = "";
            // Ice replaces the whole floor row; Level's two frames already set MoveSliding.
            for (int x = 0; x < 1280; x += 32)
            {
                ice += Play.Tile(x, 640, 21);
            }
            Play.Level(ice);
            Assert.True(Play.Player.MoveSliding);
            Play.Frames(10, Keys.D);
            Play.Frames(10);
            // Ten frames after D is released the player still moves faster than 2; on plain floor
            // the same moves end at rest.
            Assert.True(Play.Player.velocity.X > 2);

            Play.Level();
            Assert.False(Play.Player.MoveSliding);
            Play.Frames(10, Keys.D);
            Play.Frames(10);
            Assert.Equal(0, Play.Player.velocity.X);
        }

        [Fact]
        public void A_gravity_switcher_turns_the_scene_and_fades_the_screen_near_it()
        {
            Play.Level(Play.Tile(160, 576, 13), Play.Tile(160, 608, 22, "up"));
            // Waits up to 30 frames for the switcher under the player to turn the scene up.
            for (int i = 0; i < 30 && Game1.Scene_Rotation != RotationTypes.Up; i++)
            {
                Play.Frames(1);
            }
            Assert.Equal(RotationTypes.Up, Game1.Scene_Rotation);
            Assert.True(Play.Tiles.fade_gravity_Enabled);
            // Upside down, the floor at y 640 shows near the top of the screen, faded toward black
            // the more the nearer the player is to the switcher.
            Vector2 camera = Play.Game.camera.pos;
            // The expected red is 255 times fade_gravity_length over 32; a length of 16 gives 127,
            // and the floor's pixel must be within 25 of it.
            int faded = (int)(255 * Play.Tiles.fade_gravity_length / 32);
            // Upside down, world point (400,650) inside the floor shows at (1280 - (400 - camera
            // X), 720 - (650 - camera Y)).
            Assert.InRange(Play.Pixel(1280 - (int)(400 - camera.X), 720 - (int)(650 - camera.Y)).R, faded - 25, faded + 25);

            Play.Frames(40);
            Assert.False(Play.Tiles.fade_gravity_Enabled);
            // Forty frames on, the player has fallen toward the turned gravity and the fade is
            // off, so the floor shows bright.
            Assert.True(Play.Player.pos.Y < 560);
            camera = Play.Game.camera.pos;
            Assert.True(Play.Pixel(1280 - (int)(400 - camera.X), 720 - (int)(650 - camera.Y)).R > 200);
        }

        [Fact]
        public void A_track_cart_carries_the_player_along_its_track()
        {
            // Track from x 320 to 928 with a cart on its first tile; the respawner at (352,544)
            // drops the player onto it.
            string track = Play.Tile(320, 608, 4, "left", cart: true);
            for (int x = 352; x < 960; x += 32)
            {
                track += Play.Tile(x, 608, 4, "left");
            }
            Play.Level(track, Play.Tile(352, 544, 13));
            Play.Frames(30);
            Assert.True(Play.Player.IsOnCart);
            float x0 = Play.Player.pos.X;
            Play.Frames(20);
            // With no key held, the cart moves the player more than 30 pixels right in 20 frames.
            Assert.True(Play.Player.pos.X > x0 + 30);
        }

        [Fact]
        public void A_sign_shows_its_text_while_the_player_is_near()
        {
            Play.Level(Play.Tile(480, 608, 7, title: "Hi", text: "Hello there"));
            Tile sign = Play.Find<Tile_Sign>();
            // Far from the sign the text is hidden; 70 frames of D bring the player near it.
            Assert.False(sign.Special_DrawSignText);
            Play.Frames(70, Keys.D);
            Assert.True(sign.Special_DrawSignText);
            Assert.Equal("Hello there", sign.Special_SignText);
        }

        [Fact]
        public void A_jump_blocker_underfoot_stops_the_jump()
        {
            // The jump blocker replaces the floor tile under the player; a W tap must leave
            // vertical speed non-negative and the player near the floor.
            Play.Level(Play.Tile(160, 640, 6, "up"));
            Play.Frames(10);
            Play.Tap(Keys.W);
            Assert.True(Play.Player.velocity.Y >= 0);
            Assert.InRange(Play.Player.pos.Y, 600, 609);
        }
    }
}
