/*
 * Round-trips levels through the game's own writer and reader: a level loaded with Play.Level is
 * saved by typing the savelevel- console command, then read back with ReadWorldFromFile and
 * checked field by field at each tile's position. F2 opens modal windows, so Answer clicks through
 * them from a background thread started before the key is tapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Xunit;

namespace platformer01.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void A_saved_level_loads_back_with_every_field()
        {
            // One tile of each kind that carries an extra field, all on row 576, each with a value
            // other than the default so a dropped field shows.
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
            // Removing any earlier file keeps a save that never happened from being hidden by a
            // stale one.
            File.Delete(path);
            // Type waits, for up to 10 seconds, until the console confirms the write.
            Play.Type("savelevel-" + path, "writing level data to file '" + path + "'");
            // An empty level replaces the saved one, so whatever is found next can only have come
            // from the file.
            Play.Level();
            Play.Tiles.ReadWorldFromFile(path);

            Tile sign = Play.At(320, 576);
            Assert.Equal(7, sign.type);
            Assert.Equal("Top", sign.Special_SignTextTitle);
            Assert.Equal("Read me", sign.Special_SignText);
            Assert.Equal("left", Play.At(352, 576).rot);
            Assert.Equal(3, Play.At(352, 576).Special_PortalID);
            // Liquid index 1 loads as acid.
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
            // The saved level had no respawner of its own, so Write added one at (160,608), and
            // loading puts the player on it.
            Assert.Equal(new Vector2(160, 608), Play.Player.pos);
        }

        /// <summary>
        /// Answers the modal windows that open, each with a click on its button of the given text,
        /// and returns the titles of those answered.
        /// </summary>
        static List<string> Answer(params string[] buttons)
        {
            List<string> answered = new List<string>();
            Func<Control, IEnumerable<Control>> all = null;
            // Flattens a control and all its descendants depth-first, the control itself first, so
            // the button is found however deep it sits.
            all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
            new Thread(() =>
            {
                List<Form> seen = new List<Form>();
                DateTime end = DateTime.Now.AddSeconds(20);
                while (answered.Count < buttons.Length && DateTime.Now < end)
                {
                    Thread.Sleep(100);
                    // Each modal window is answered once; the button text is picked by how many
                    // were answered, so buttons must be listed in the order the windows open.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !seen.Contains(f));
                    if (dialog != null)
                    {
                        seen.Add(dialog);
                        string button = buttons[answered.Count];
                        // Invoke runs on the thread that owns the dialog; the title is recorded
                        // there before the click closes it.
                        dialog.Invoke((MethodInvoker)delegate
                        {
                            answered.Add(dialog.Text);
                            ((Button)all(dialog).First(c => c is Button && c.Text == button)).PerformClick();
                        });
                    }
                }
            }) { IsBackground = true }.Start();
            // The list is filled later, from the dialogs' thread; callers read it after the action
            // that opens the windows.
            return answered;
        }

        [Fact]
        public void F2_cancelled_keeps_the_level_and_a_broken_level_file_is_reported()
        {
            Play.Level(Play.Tile(320, 576, 8));
            // Started before the tap, so it is already polling when F2 opens its window.
            Answer("Cancel");
            Play.Tap(Keys.F2);
            // Cancelled, nothing is loaded and the dark tile is still in place.
            Assert.IsType<Tile_Dark>(Play.At(320, 576));

            string path = Play.Temp("broken");
            // One valid tile followed by a line of only three fields whose y and type are not
            // numbers.
            File.WriteAllText(path, Play.Tile(0, 0, 1) + "0/32/x*");
            // Preset so that clicking Open loads the broken file.
            Play.Options.openFileDialog1.FileName = path;
            List<string> answered = Answer("Open", "OK");
            Play.Tap(Keys.F2);
            // Two windows answered: the open dialog, then the one reporting the broken file,
            // closed with OK.
            Assert.Equal(2, answered.Count);
        }

        [Fact]
        public void Each_liquid_keeps_its_kind_through_a_save_and_a_load()
        {
            // Indices 0, 1 and 2 must come back as water, acid and speed, and the index itself
            // must survive.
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
