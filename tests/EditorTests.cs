/*
 * Drives the level editor with simulated mouse buttons, wheel and keys, and checks the tiles it
 * places. Edit gives each test a fresh level in edit mode with the camera at the origin. Pick
 * chooses an entry of the tile menu, and Click presses then releases buttons at a world position
 * over two frames. Tiles are read back with Play.At at the top-left corner of their 32-pixel cell,
 * so a click at (325, 485) is checked at (320, 480). Placements mostly move one cell right each
 * time, so an earlier tile is not overwritten before it is checked.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace platformer01.Tests
{
    public class EditorTests
    {
        const ButtonState Down = ButtonState.Pressed;

        /// <summary>
        /// F1 switches edit mode both ways, as the first test shows. It is tapped only when the
        /// mode is off. The camera goes to zero so that Click's screen and world positions match.
        /// </summary>
        static void Edit()
        {
            Play.Level();
            Play.Game.camera.pos = Vector2.Zero;
            if (!Play.Tiles.EditMode)
            {
                Play.Tap(Keys.F1);
            }
        }

        /// <summary>
        /// The world position is turned into a screen position by subtracting the camera. The
        /// buttons and keys are held for one frame and released for the next, so press and release
        /// fall in separate frames.
        /// </summary>
        static void Click(int x, int y, ButtonState left = ButtonState.Released, ButtonState right = ButtonState.Released, ButtonState middle = ButtonState.Released, params Keys[] keys)
        {
            Vector2 camera = Play.Game.camera.pos;
            Play.MouseAt(x - (int)camera.X, y - (int)camera.Y, left, right, middle);
            Play.Frames(1, keys);
            Play.MouseAt(x - (int)camera.X, y - (int)camera.Y);
            Play.Frames(1);
        }

        /// <summary>
        /// Picks a tile in the tile menu, whose lines stand 20 pixels apart from y 240 at the
        /// right edge of the screen.
        /// </summary>
        static void Pick(int number)
        {
            // Pick(8) puts the mouse at y 240 + 140 + 5 = 385. The extra 5 pixels keep it inside
            // the 20-pixel line instead of on its top edge.
            Play.MouseAt(1200, 240 + 20 * (number - 1) + 5, Down);
            Play.Frames(1);
            Play.MouseAt(1200, 240 + 20 * (number - 1) + 5);
            Play.Frames(1);
        }

        [Fact]
        public void F1_shows_the_options_form_and_the_mouse_places_and_removes_the_picked_tile()
        {
            Edit();
            Assert.True(Play.Tiles.EditMode);
            Assert.True(Play.Options.Visible);

            Pick(8);
            Click(325, 485, left: Down);
            Assert.IsType<Tile_Dark>(Play.At(320, 480));
            Click(325, 485, right: Down);
            Assert.IsType<Tile_Air>(Play.At(320, 480));

            Play.Tap(Keys.F1);
            Assert.False(Play.Tiles.EditMode);
            Assert.False(Play.Options.Visible);
            // Out of edit mode the same left click leaves the cell as air.
            Click(325, 485, left: Down);
            Assert.IsType<Tile_Air>(Play.At(320, 480));
        }

        [Fact]
        public void The_wheel_steps_through_the_tiles()
        {
            Edit();
            Pick(1);
            // A wheel change of 120 in either direction, then a frame for it to be read before the
            // click. Pick(1) before each turn resets the choice: down from the first tile gives
            // Tile_GrappleField, up gives Tile_Gravity.
            Play.Wheel -= 120;
            Play.MouseAt(325, 485);
            Play.Frames(1);
            Click(325, 485, left: Down);
            Assert.IsType<Tile_GrappleField>(Play.At(320, 480));

            Pick(1);
            Play.Wheel += 120;
            Play.MouseAt(325, 485);
            Play.Frames(1);
            Click(357, 485, left: Down);
            Assert.IsType<Tile_Gravity>(Play.At(352, 480));
        }

        [Fact]
        public void Shift_with_a_click_sets_and_clears_the_background_picked_in_its_menu()
        {
            Edit();
            // The background menu: five lines 20 pixels apart from y 580, left of the tile menu.
            Play.MouseAt(1100, 580 + 40 + 5, Down);
            Play.Frames(1);
            Play.MouseAt(1100, 580 + 40 + 5);
            Play.Frames(1);
            Assert.Equal(2, Play.Tiles.currentTileBgIndex);

            // With Shift held, the left button sets only the cell's background and leaves the tile
            // as air. The right button sets the background index back to 0.
            Click(325, 485, left: Down, keys: Keys.LeftShift);
            Assert.IsType<Tile_Air>(Play.At(320, 480));
            Assert.Equal(2, Play.At(320, 480).bgtextureindex);
            Click(325, 485, right: Down, keys: Keys.LeftShift);
            Assert.Equal(0, Play.At(320, 480).bgtextureindex);
        }

        [Fact]
        public void The_arrows_and_the_middle_button_rotate_the_tile_to_place()
        {
            Edit();
            Pick(5);
            // Left sets the rotation of the next tile to place. Each later placement uses a new
            // cell 32 pixels to the right, so the earlier result stays readable.
            Play.Tap(Keys.Left);
            Click(325, 485, left: Down);
            Assert.Equal("left", Play.At(320, 480).rot);

            // After left comes up, then right.
            Click(357, 485, middle: Down);
            Click(357, 485, left: Down);
            Assert.Equal("up", Play.At(352, 480).rot);
            Click(389, 485, middle: Down);
            Click(389, 485, left: Down);
            Assert.Equal("right", Play.At(384, 480).rot);
        }

        [Fact]
        public void A_pusher_turned_sideways_can_be_placed_in_the_first_column()
        {
            Edit();
            Pick(11);
            // After Left, the pusher placed in column 0 is expected to be placed at all and to
            // carry the rotation "right".
            Play.Tap(Keys.Left);
            Click(5, 485, left: Down);
            Assert.IsType<Tile_Pusher>(Play.At(0, 480));
            Assert.Equal("right", Play.At(0, 480).rot);
        }

        [Fact]
        public void E_switches_the_cart_and_the_liquid()
        {
            Edit();
            Pick(4);
            Click(325, 485, left: Down);
            // The first tile's HasAttachment is read rather than assumed, so the test checks only
            // that E flips it.
            bool cart = Play.At(320, 480).HasAttachment;
            Play.Tap(Keys.E);
            Click(357, 485, left: Down);
            Assert.NotEqual(cart, Play.At(352, 480).HasAttachment);

            // "water" is repeated at the end so that IndexOf + 1 stays in range. For "speed" at
            // index 2 the next entry is cycle[3], "water". IndexOf finds the first "water", at 0,
            // so water is followed by "acid".
            string[] cycle = { "water", "acid", "speed", "water" };
            Pick(14);
            Click(389, 485, left: Down);
            string liquid = Play.At(384, 480).Special_Liquid_Type;
            Play.Tap(Keys.E);
            Click(421, 485, left: Down);
            Assert.Equal(cycle[Array.IndexOf(cycle, liquid) + 1], Play.At(416, 480).Special_Liquid_Type);
        }

        [Fact]
        public void The_options_form_gives_signs_portals_doors_and_lights_their_settings_and_the_brush_its_size()
        {
            Edit();
            GameOptions options = Play.Options;
            // All settings are entered before anything is placed. The assertions show each placed
            // tile takes its values: boxes 1 and 2 go to the sign texts, box 3 to the portal id,
            // box 4 to base_id of the tiles picked as 15 and 16, and the two dialogs to the two
            // colours.
            options.textBox1.Text = "Title";
            options.textBox2.Text = "Some words";
            options.textBox3.Text = "3";
            options.textBox4.Text = "2";
            options.colorDialog1.Color = System.Drawing.Color.FromArgb(255, 10, 20);
            options.colorDialog2.Color = System.Drawing.Color.FromArgb(30, 40, 255);

            Pick(7);
            Click(325, 485, left: Down);
            Pick(9);
            Click(357, 485, left: Down);
            Pick(15);
            Click(389, 485, left: Down);
            Pick(16);
            Click(421, 485, left: Down);
            Pick(18);
            Click(453, 485, left: Down);

            Assert.Equal("Title", Play.At(320, 480).Special_SignTextTitle);
            Assert.Equal("Some words", Play.At(320, 480).Special_SignText);
            Assert.Equal(3, Play.At(352, 480).Special_PortalID);
            Assert.Equal(2, Play.At(384, 480).base_id);
            Assert.Equal(2, Play.At(416, 480).base_id);
            Assert.Equal(new Color(255, 10, 20), Play.At(448, 480).TileColorModified);
            Assert.Equal(new Color(30, 40, 255), Play.At(448, 480).TileColorModifiedDisplay);

            // With a brush of 2, the click at (600, 300) lands in cell (576, 288), since 600 / 32
            // = 18.75 and 300 / 32 = 9.4. The filled cells reach left and up to (544, 256), and
            // column 608 stays air. The size is set back to 1 before asserting, so a failure does
            // not leave the shared form at 2.
            options.numericUpDown1.Value = 2;
            Pick(1);
            Click(600, 300, left: Down);
            options.numericUpDown1.Value = 1;
            Assert.IsType<Tile_White>(Play.At(544, 256));
            Assert.IsType<Tile_White>(Play.At(576, 288));
            Assert.IsType<Tile_Air>(Play.At(608, 288));
            // Leaves edit mode and hides the options form again.
            Play.Tap(Keys.F1);
        }
    }
}
