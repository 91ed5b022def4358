/*
 * Checks the game's text console through the Play helper: the command list, the menu and noclip
 * switches, door commands that act on one door id, refusal of commands that lack their arguments,
 * and the level selector form. Most tests load a level with Play.Level, type commands, and search
 * the returned or captured output for fixed phrases. One test runs the private consoleinput loop
 * itself on its own thread, with Console.In and Console.Out swapped for strings. Play.Player,
 * Play.Tiles and Game1.LevelSelector are static and carry over from test to test, so a test sets
 * back what it changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

namespace platformer01.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void Help_lists_the_commands()
        {
            string printed = Play.Type("help", "door-open/close-baseid");
            Assert.Contains("Commands:", printed);
            Assert.Contains("savelevel -filename", printed);
            Assert.Contains("noclip", printed);
        }

        [Fact]
        public void Menu_and_noclip_toggle()
        {
            Play.Level();
            // The two calls must print opposite states, so the command flips a flag on each call.
            // The False-then-True order depends on the state Play.Level leaves the menu in.
            Assert.Contains("Menu: False", Play.Type("menu", "Menu: False"));
            Assert.Contains("Menu: True", Play.Type("menu", "Menu: True"));

            Assert.Contains("Noclip: True", Play.Type("noclip", "Noclip: True"));
            Assert.True(Play.Player.NoClip);
            // A second noclip turns it off again, so the static Play.Player leaves this test as it
            // came in.
            Play.Type("noclip", "Noclip: False");
            Assert.False(Play.Player.NoClip);
        }

        [Fact]
        public void Door_open_and_door_close_move_the_doors_of_that_id()
        {
            // Two tiles of type 15 facing up, 64 pixels apart, with ids 5 and 6. The door commands
            // below name id 5, and the tile with id 6 is the control.
            Play.Level(Play.Tile(480, 608, 15, "up", id: 5), Play.Tile(544, 608, 15, "up", id: 6));
            Tile door = Play.At(480, 608);
            Tile other = Play.At(544, 608);

            Play.Type("door-open-5", "");
            // The command gets 200 ms, then 40 frames to move the door, before any position is
            // compared.
            System.Threading.Thread.Sleep(200);
            Play.Frames(40);
            // Door 5's attachment now sits on its tile while door 6's stays 32 pixels above its
            // own. Closing door 5 puts its attachment back 32 pixels up.
            Assert.Equal(door.pos, door.Attachment_Pos);
            Assert.Equal(other.pos.Y - 32, other.Attachment_Pos.Y);

            Play.Type("door-close-5", "");
            System.Threading.Thread.Sleep(200);
            Play.Frames(40);
            Assert.Equal(door.pos.Y - 32, door.Attachment_Pos.Y);
        }

        [Fact]
        public void A_command_without_its_arguments_is_refused_and_closed_input_ends_the_console()
        {
            // consoleinput is private, so reflection calls it on Play.Tiles, on its own thread.
            Play.Level(Play.Tile(480, 608, 15, "up", id: 5));
            TextWriter stdout = Console.Out;
            StringWriter printed = new StringWriter();
            Exception failure = null;
            // Both lines lack their arguments. After the second line the reader is at its end, and
            // the loop is expected to return.
            Console.SetIn(new StringReader("savelevel\ndoor-open\n"));
            Console.SetOut(printed);
            try
            {
                // An exception on this thread would not reach xUnit, so it is kept in failure and
                // checked after Join.
                Thread console = new Thread(() =>
                {
                    try
                    {
                        typeof(TileManager).GetMethod("consoleinput", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Play.Tiles, null);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                });
                console.Start();
                // Join returns false if the loop is still running after 5 seconds, which fails the
                // test instead of hanging it.
                Assert.True(console.Join(5000));
            }
            finally
            {
                // Console.In becomes a new TypedConsole rather than the reader that was there
                // before the test.
                Console.SetIn(new TypedConsole());
                Console.SetOut(stdout);
            }
            Assert.Null(failure);
            Assert.Contains("Invalid input(format: savelevel -filename)", printed.ToString());
            Assert.Contains("Invalid input(format: door-open/close-baseid)", printed.ToString());
        }

        [Fact]
        public void The_level_selector_lists_the_levels_under_Maps_and_its_choice_becomes_the_level()
        {
            Play.Level();
            LevelSelection selector = Game1.LevelSelector;
            selector.Show();
            try
            {
                Assert.Contains("Maps/level1.tile", selector.listBox1.Items.Cast<string>());
                // Clearing the selection and running a frame first makes the later choice a
                // change. LevelPath is emptied, so the assertion can pass only if the next frame
                // writes the chosen path.
                selector.listBox1.SelectedItem = null;
                Play.Frames(1);
                selector.listBox1.SelectedItem = "Maps/level1.tile";
                Game1.LevelPath = "";
                Play.Frames(1);
                Assert.Equal("Maps/level1.tile", Game1.LevelPath);
            }
            finally
            {
                // The selector is static and shared with other tests, so it is hidden even when an
                // assertion fails.
                selector.Hide();
            }
        }
    }
}
