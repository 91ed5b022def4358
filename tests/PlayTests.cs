/*
 * Drives the one shared game a frame at a time through Play's helpers to check walking, jumping,
 * respawn, noclip, zoom and the grapple, judging by player fields and by back-buffer pixels. Every
 * test but the first starts from Play.Level, which writes a fresh level and resets keys, mouse,
 * camera, zoom and noclip; the first reads the shipped menu level directly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace platformer01.Tests
{
    public class PlayTests
    {
        [Fact]
        public void The_game_opens_on_menu_tile_with_the_player_drawn_at_its_respawner()
        {
            // The relative name resolves because Play.Game moved the working directory to the test
            // binaries' folder on first use; WorldPixel later subtracts wherever the camera has
            // moved to.
            Play.Tiles.ReadWorldFromFile("menu.tile");
            Play.Game.camera.pos = Vector2.Zero;
            Play.Frames(10);

            Assert.Equal(1280, Game1.window_width);
            Assert.Equal(720, Game1.window_height);
            // The respawner sits at x 160, and the Y range allows a pixel either side of 608, one
            // tile above a floor at 640.
            Assert.Equal(160, Play.Player.pos.X);
            Assert.InRange(Play.Player.pos.Y, 607, 609);
            // The player is white on the black scene, standing on the white floor.
            Assert.True(Play.WorldPixel(176, 624).R > 200);
            Assert.True(Play.WorldPixel(176, 560).R < 50);
            Assert.True(Play.WorldPixel(400, 650).R > 200);
        }

        [Fact]
        public void A_and_D_move_and_the_floor_holds_the_player()
        {
            // No extra tiles, so the player spawns at (160,608) on the default floor; 20 frames
            // let it settle and touch the floor.
            Play.Level();
            Play.Frames(20);
            Assert.InRange(Play.Player.pos.Y, 607, 609);
            Assert.True(Play.Player.Colliding);

            // Ten frames of D take x from 160 to 200, 4 pixels a frame; five frames of A then take
            // 20 off, to 180, at the same speed.
            Play.Frames(10, Keys.D);
            Assert.Equal(200, Play.Player.pos.X);
            Play.Frames(5, Keys.A);
            Assert.Equal(180, Play.Player.pos.X);
            Assert.InRange(Play.Player.pos.Y, 607, 609);
        }

        [Fact]
        public void W_jumps_and_jumps_once_more_in_the_air_then_gravity_brings_the_player_down()
        {
            Play.Level();
            Play.Frames(30);

            // Tap releases W on the next frame, so each tap is a separate press; right after it
            // the player rises faster than 5 a frame.
            Play.Tap(Keys.W);
            Assert.True(Play.Player.velocity.Y < -5);
            // Six frames of gravity later, this velocity is the baseline the second jump must beat
            // by more than 1.
            Play.Frames(6);
            float falling = Play.Player.velocity.Y;

            Play.Tap(Keys.W);
            Assert.True(Play.Player.velocity.Y < falling - 1);
            float second = Play.Player.velocity.Y;

            // A third jump is not allowed until the player has landed.
            Play.Tap(Keys.W);
            // The third tap adds nothing, so gravity keeps raising the velocity, while the player
            // is still far above its resting height.
            Assert.True(Play.Player.velocity.Y > second);
            Assert.True(Play.Player.pos.Y < 560);

            Play.Frames(90);
            Assert.InRange(Play.Player.pos.Y, 607, 609);
        }

        [Fact]
        public void R_respawns_V_toggles_noclip_and_control_with_the_wheel_zooms()
        {
            Play.Level();
            // Twenty frames at 4 pixels would reach 240; the R tap then puts the player back on
            // the respawner's x.
            Play.Frames(20, Keys.D);
            Assert.True(Play.Player.pos.X > 200);
            Play.Tap(Keys.R);
            Assert.Equal(160, Play.Player.pos.X);

            Play.Tap(Keys.V);
            Assert.True(Play.Player.NoClip);
            // With noclip on, ten frames of W lift the player about 40 pixels, 608 to 568, and ten
            // frames without keys leave it there.
            Play.Frames(10, Keys.W);
            Assert.InRange(Play.Player.pos.Y, 566, 570);
            Play.Frames(10);
            Assert.InRange(Play.Player.pos.Y, 566, 570);
            Play.Tap(Keys.V);
            Assert.False(Play.Player.NoClip);

            // The player keeps the wheel's value only while LeftControl is down.
            Play.Frames(1, Keys.LeftControl);
            // Reset after the first Control frame so the next wheel change is measured from zoom
            // 1.
            Play.Game.camera.Zoom = 1;
            // Wheel is cumulative, so +120 is one notch up; with Control held it takes zoom from 1
            // to 0.9, and the notch back restores 1.
            Play.Wheel += 120;
            Play.MouseAt(0, 0);
            Play.Frames(1, Keys.LeftControl);
            Assert.Equal(0.9f, Play.Game.camera.Zoom, 3);
            Play.Wheel -= 120;
            Play.MouseAt(0, 0);
            Play.Frames(1, Keys.LeftControl);
            Assert.Equal(1f, Play.Game.camera.Zoom, 3);
            // Without LeftControl the wheel leaves the zoom alone.
            Play.Wheel += 240;
            Play.MouseAt(0, 0);
            Play.Frames(1);
            Assert.Equal(1f, Play.Game.camera.Zoom, 3);
        }

        [Fact]
        public void F_fires_the_grapple_toward_the_mouse_it_sticks_to_a_wall_and_pulls_the_player()
        {
            // A 3 by 3 block of solid tiles covering x 480 to 576 and y 320 to 416, centred on
            // (528,368).
            string wall = "";
            for (int x = 480; x < 576; x += 32)
            {
                for (int y = 320; y < 416; y += 32)
                {
                    wall += Play.Tile(x, y, 1);
                }
            }
            Play.Level(wall);
            Camera camera = Play.Game.camera;
            // The mouse is in screen pixels; upright at zoom 1, subtracting the camera gives the
            // screen point of the wall's centre.
            Play.MouseAt(528 - (int)camera.pos.X, 368 - (int)camera.pos.Y);
            Vector2 wallCentre = new Vector2(528, 368);
            float before = Vector2.Distance(Play.Player.pos, wallCentre);

            // Firing shows at once, but the grapple must fly, so attachment is checked 40 frames
            // later, when the pull has brought the player over 100 pixels nearer.
            Play.Tap(Keys.F);
            Assert.True(Play.Player.grappleIsFired);
            Play.Frames(40);

            Assert.True(Play.Player.grappleIsAttached);
            Assert.True(Play.Player.Grappled);
            Assert.True(Vector2.Distance(Play.Player.pos, wallCentre) < before - 100);
        }

        [Fact]
        public void Turned_sideways_the_scene_shows_the_wall_where_the_mouse_aims_the_grapple()
        {
            string wall = "";
            for (int x = 480; x < 576; x += 32)
            {
                for (int y = 320; y < 416; y += 32)
                {
                    wall += Play.Tile(x, y, 1);
                }
            }
            Play.Level(wall);
            Game1.Scene_Rotation = RotationTypes.Left;
            Play.Frames(1);

            // Turned a quarter, a point p of the scene shows at (window_width - p.Y, p.X).
            Vector2 camera = Play.Game.camera.pos;
            // With the camera at the origin this puts the mouse at (912,528), where the wall's
            // centre shows.
            int mouseX = 1280 - (368 - (int)camera.Y);
            int mouseY = 528 - (int)camera.X;
            Assert.True(Play.Pixel(mouseX, mouseY).R > 200);
            // Scene y 250 is above the wall's top at 320, so on the same screen row it shows dark
            // background.
            Assert.True(Play.Pixel(1280 - (250 - (int)camera.Y), mouseY).R < 50);

            // Aiming at the turned wall still attaches, so the mouse goes through the same quarter
            // turn as the drawing.
            Play.MouseAt(mouseX, mouseY);
            Play.Tap(Keys.F);
            Play.Frames(30);
            Assert.True(Play.Player.grappleIsAttached);
        }

        [Fact]
        public void A_grapple_field_resets_the_grapple_before_it_reaches_its_full_length()
        {
            Play.Level(Play.Tile(320, 480, 2, "up"), Play.Tile(352, 480, 2, "up"));
            Camera camera = Play.Game.camera;
            // (368,496) is the centre of the second field tile, which spans 352 to 384 by 480 to
            // 512.
            Play.MouseAt(368 - (int)camera.pos.X, 496 - (int)camera.pos.Y);

            Play.Tap(Keys.F);
            Assert.True(Play.Player.grappleIsFired);
            Play.Frames(15);

            // Fifteen frames in, the field has reset the grapple: not fired, not attached, not
            // drawn.
            Assert.False(Play.Player.grappleIsFired);
            Assert.False(Play.Player.grappleIsAttached);
            Assert.False(Play.Player.grappleVisible);
        }
    }
}
