using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace platformer01.Tests
{
    /// <summary>
    /// The game's console: TileManager's thread waits in ReadLine until a test types a line.
    /// </summary>
    class TypedConsole : TextReader
    {
        public static BlockingCollection<string> lines = new BlockingCollection<string>();

        public override string ReadLine()
        {
            return lines.Take();
        }
    }

    /// <summary>
    /// One game for every test, started as Program starts it and run a frame at a time.
    /// </summary>
    static class Play
    {
        static Game1 game;

        public static Game1 Game
        {
            get
            {
                if (game == null)
                {
                    Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    Console.SetIn(new TypedConsole());
                    game = new Game1(new string[0]);
                    game.RunOneFrame();
                }
                return game;
            }
        }

        public static Player Player
        {
            get { return Game.player; }
        }

        public static TileManager Tiles
        {
            get { return Game.tileManager; }
        }

        public static Tile[] TileArray
        {
            get { return (Tile[])typeof(TileManager).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tiles); }
        }

        /// <summary>
        /// Runs n frames with the keys held, then lets them go.
        /// </summary>
        public static void Frames(int n, params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            for (int i = 0; i < n; i++)
            {
                Game.RunOneFrame();
            }
            Keyboard.SetState(new KeyboardState());
        }

        /// <summary>
        /// A key pressed for one frame and released for the next.
        /// </summary>
        public static void Tap(params Keys[] keys)
        {
            Frames(1, keys);
            Frames(1);
        }

        /// <summary>
        /// The mouse wheel's cumulative value, kept from one MouseAt to the next.
        /// </summary>
        public static int Wheel;

        public static void MouseAt(int x, int y, ButtonState left = ButtonState.Released, ButtonState right = ButtonState.Released, ButtonState middle = ButtonState.Released)
        {
            Mouse.SetState(new MouseState(x, y, Wheel, left, middle, right, ButtonState.Released, ButtonState.Released));
        }

        /// <summary>
        /// One tile of a level file, in the 18 fields that TileManager writes.
        /// </summary>
        public static string Tile(int x, int y, int type, string rot = "", bool cart = false, string title = "", string text = "", int portal = 0, int index = 0, string functionRot = "", int id = 0, Color color = default(Color), Color display = default(Color), int bg = 0)
        {
            return x + "/" + y + "/" + type + "/" + rot + "/" + cart + "/" + title + "/" + text + "/" + portal + "/" + index + "/" + functionRot + "/" + id + "/" + color.R + "/" + color.G + "/" + color.B + "/" + display.R + "/" + display.G + "/" + display.B + "/" + bg + "*\n";
        }

        /// <summary>
        /// Loads a whole 128 by 128 level, as the editor saves one: a floor along y 640 from x 0 to
        /// 1248, a respawner at (160,608) unless the tiles bring their own, and the given tiles,
        /// each in place of what stood there. No light, the scene upright, the camera home and
        /// nothing pressed.
        /// </summary>
        public static void Level(params string[] tiles)
        {
            string path = Write(tiles);

            Keyboard.SetState(new KeyboardState());
            MouseAt(0, 0);
            LightManager.RemoveAllLights();
            Game.camera.pos = Vector2.Zero;
            Game.camera.Zoom = 1;
            Player.NoClip = false;
            Player.IsOnCart = false;
            Player.over_ride_moveSpeed = 0;
            if (Tiles.EditMode)
            {
                Tiles.EditMode = false;
                Tiles.HideOptionsForm();
            }
            Tiles.ReadWorldFromFile(path);
            Frames(2);
        }

        /// <summary>
        /// Writes the level that Level loads, and returns its path.
        /// </summary>
        public static string Write(params string[] tiles)
        {
            string[] grid = new string[128 * 128];
            Action<string> put = t =>
            {
                string[] f = t.Split('/');
                grid[int.Parse(f[0]) / 32 * 128 + int.Parse(f[1]) / 32] = t;
            };
            for (int x = 0; x < 40; x++)
            {
                put(Tile(x * 32, 640, 1));
            }
            if (!Array.Exists(tiles, t => t.Split('/')[2] == "13"))
            {
                put(Tile(160, 608, 13));
            }
            foreach (string t in string.Concat(tiles).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                put(t + "\n");
            }
            for (int i = 0; i < grid.Length; i++)
            {
                if (grid[i] == null)
                {
                    grid[i] = Tile(i / 128 * 32, i % 128 * 32, 0);
                }
            }
            string path = Temp("test");
            File.WriteAllText(path, string.Concat(grid));
            return path;
        }

        public static T Find<T>() where T : Tile
        {
            return (T)Array.Find(TileArray, t => t is T);
        }

        /// <summary>
        /// A pixel of the last frame on the screen.
        /// </summary>
        public static Color Pixel(int x, int y)
        {
            Color[] data = new Color[Game1.window_width * Game1.window_height];
            Game.GraphicsDevice.GetBackBufferData(data);
            return data[y * Game1.window_width + x];
        }

        /// <summary>
        /// The pixel that shows a point of the world, with the scene upright and not zoomed.
        /// </summary>
        public static Color WorldPixel(int x, int y)
        {
            return Pixel(x - (int)Game.camera.pos.X, y - (int)Game.camera.pos.Y);
        }

        public static Tile At(int x, int y)
        {
            return Array.Find(TileArray, t => t.pos == new Vector2(x, y));
        }

        public static GameOptions Options
        {
            get { return (GameOptions)typeof(TileManager).GetField("Options", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tiles); }
        }

        /// <summary>
        /// Types a line into the game's console and waits until the console has printed the
        /// expected text; returns what it printed.
        /// </summary>
        public static string Type(string line, string expected)
        {
            TextWriter stdout = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                TypedConsole.lines.Add(line);
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!printed.ToString().Contains(expected) && DateTime.Now < end)
                {
                    System.Threading.Thread.Sleep(10);
                }
                return printed.ToString();
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }

        /// <summary>
        /// A level file of this test run, apart from those of any other run.
        /// </summary>
        public static string Temp(string name)
        {
            return Path.Combine(Path.GetTempPath(), "platformer01_" + name + System.Diagnostics.Process.GetCurrentProcess().Id + ".tile");
        }
    }
}
