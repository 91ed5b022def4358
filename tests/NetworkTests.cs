/*
 * Runs the multiplayer client against a separate server process. xUnit creates the class and calls
 * Dispose around each test, so each test gets its own server, its own port and freshly connected
 * clients. Until steps the game one frame, updates bob with bobPlayer, and polls a condition until
 * it holds or 30 seconds pass. Frames and Click are built on Until, so bob keeps being updated.
 * Alice's state is read from Play.Tiles.client and bob's from his own Network_Client. Shared
 * results come from Game1.LevelPath and LightManager.lights.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace platformer01.Tests
{
    /// <summary>
    /// Each test starts the server stand-in on a free loopback port, joins the game to it as
    /// alice, as Program does with "127.0.0.1 PORT alice", and a second client, bob, beside it.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        Process server;
        int port;
        Network_Client bob;
        /// <summary>
        /// Tests move bob by setting fields on this Player. The values reach alice only through the
        /// bob.Update calls made in Until.
        /// </summary>
        Player bobPlayer = new Player(Play.Game.Content, 1280, 720);

        Network_Client Alice
        {
            get { return Play.Tiles.client; }
        }

        public NetworkTests()
        {
            // Port 0 lets the system pick a free loopback port. The socket is closed at once so
            // the server can take that number.
            using (UdpClient free = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)free.Client.LocalEndPoint).Port;
            }
            server = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platformer01.Server.exe") + " " + port)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // ReadLine blocks until the server prints its first line, so the clients connect only
            // after it reports that it is listening.
            Assert.StartsWith("listening on 127.0.0.1:", server.StandardOutput.ReadLine());

            Play.Level();
            Game1.LevelPath = "Maps/level1.tile";
            Play.Tiles.Network_Connect("127.0.0.1", port, "alice");
            Play.Tiles.network_Lobby = true;
            bob = new Network_Client(Play.Game.Content, "127.0.0.1", port, "bob");
            bobPlayer.pos = new Vector2(300, 300);

            // The tests start only once each client lists the other and alice also lists herself.
            Until(() => Alice.players.ContainsKey("bob") && bob.players.ContainsKey("alice") && Alice.players.ContainsKey("alice"));
        }

        public void Dispose()
        {
            // Alice is disconnected and cleared and the lobby flag is reset. Bob is disconnected
            // only if a test has not done so already. Closing the server's input stops it, as the
            // last test shows, and an empty level resets the game for the next test.
            Play.Tiles.Network_Disconnect();
            Play.Tiles.client = null;
            Play.Tiles.network_Lobby = false;
            if (bob.Enabled)
            {
                bob.Disconnect();
            }
            Game1.LevelSelector.Hide();
            if (!server.HasExited)
            {
                server.StandardInput.Close();
                server.WaitForExit(5000);
            }
            Play.Level();
        }

        /// <summary>
        /// Runs the game and bob a frame at a time until the condition holds.
        /// </summary>
        void Until(Func<bool> condition, params Keys[] keys)
        {
            // Each pass runs one frame with the given keys held and one update of bob, then sleeps
            // 5 ms so messages can arrive between polls.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Play.Frames(1, keys);
                if (bob.Enabled)
                {
                    bob.Update(bobPlayer);
                }
                Thread.Sleep(5);
            }
        }

        void Frames(int n)
        {
            int i = 0;
            // The condition is checked before each frame. For n = 1: check i = 0 fails and one
            // frame runs, then check i = 1 passes, so exactly n frames run.
            Until(() => i++ >= n);
        }

        /// <summary>
        /// Unlike the editor's Click, this one takes screen coordinates and goes through Frames, so
        /// bob is updated during the click.
        /// </summary>
        void Click(int x, int y)
        {
            Play.MouseAt(x, y, ButtonState.Pressed);
            Frames(1);
            Play.MouseAt(x, y);
            Frames(1);
        }

        [Fact]
        public void Both_join_the_lobby_not_ready_and_the_chat_tells_who_connected()
        {
            Until(() => Alice.chat.Contains("bob-connected") && bob.chat.Contains("alice-connected"));
            Assert.Contains("alice-connected", Alice.chat);
            Assert.Equal("Not Ready", Alice.players["bob"].status);
            Assert.Equal("Not Ready", bob.players["alice"].status);
            Assert.True(Play.Tiles.network_Lobby);
        }

        [Fact]
        public void Ready_toggles_on_both_screens_and_the_chosen_map_reaches_both()
        {
            // The button at (50, 690) toggles alice between Ready and Not Ready, and bob must see
            // each change.
            Click(50, 690);
            Until(() => bob.players["alice"].status == "Ready" && Alice.players["alice"].status == "Ready");
            Click(50, 690);
            Until(() => bob.players["alice"].status == "Not Ready");

            // This click must open the level selector. Its choice is then made a change as in the
            // console test, and it must reach both chats.
            Click(40, 720 - 368 + 5);
            Assert.True(Game1.LevelSelector.Visible);
            Game1.LevelPath = "";
            Game1.LevelSelector.listBox1.SelectedItem = null;
            Frames(1);
            Game1.LevelSelector.listBox1.SelectedItem = "Maps/level1.tile";
            Until(() => bob.chat.Contains("Level Changed") && Alice.chat.Contains("Level Changed"));
            Assert.Equal("Maps/level1.tile", Game1.LevelPath);
        }

        static string Shared()
        {
            // Play.Write's result is used as a level path. A type 16 tile (a Tile_Button) and a
            // type 15 door share id 1, a red type 18 giver stands at x 640, and a type 22 tile
            // stands at x 800.
            return Play.Write(Play.Tile(160, 576, 13), Play.Tile(160, 608, 16, id: 1), Play.Tile(480, 448, 15, "up", id: 1),
                Play.Tile(640, 608, 18, color: new Color(255, 0, 0), display: new Color(255, 0, 0)), Play.Tile(800, 608, 22, "up"));
        }

        void Start(string level)
        {
            Game1.LevelPath = level;
            // Bob is marked Ready both locally and on the server before alice clicks. Alice's
            // click therefore makes everyone ready, and the lobby closes.
            bob.ClientStatus = "Ready";
            bob.SendStatus("Ready");
            Click(50, 690);
            Until(() => !Play.Tiles.network_Lobby);
            bob.ClientStatus = "Playing";
            bob.SendStatus("Playing");
            Until(() => Alice.players["bob"].status == "Playing" && bob.players["alice"].status == "Playing");
        }

        [Fact]
        public void When_all_are_ready_the_level_starts_and_each_sees_the_other_move_and_grapple()
        {
            Start(Shared());
            Assert.Equal("Playing", Alice.ClientStatus);
            Assert.IsType<Tile_Button>(Play.At(160, 608));

            bobPlayer.pos = new Vector2(700, 500);
            bobPlayer.grapplePos = new Vector2(750, 400);
            bobPlayer.grappleRotDisplay = 1.5f;
            bobPlayer.length = 7;
            // Alice compares bob's values exactly. Bob's view of alice is compared with alice's
            // position cast to int, so 123.7 is expected to arrive as 123.
            Until(() => Alice.players["bob"].position == new Vector2(700, 500) && Alice.players["bob"].grappleLength == 7);
            Assert.Equal(new Vector2(750, 400), Alice.players["bob"].grapplePosition);
            Until(() => bob.players["alice"].position == new Vector2((int)Play.Player.pos.X, (int)Play.Player.pos.Y));
        }

        [Fact]
        public void T_and_Enter_send_a_chat_line_to_both_and_size_and_color_set_ones_own_light()
        {
            Play.Tap(Keys.T);
            Assert.True(Play.Tiles.ChatEnabled);
            foreach (Keys key in new[] { Keys.H, Keys.I, Keys.Enter })
            {
                Play.Tap(key);
            }
            Until(() => Alice.chat.Contains("alice: hi ") && bob.chat.Contains("alice: hi "));
            Assert.False(Play.Tiles.ChatEnabled);

            bob.SendChatMessageToServer("bob: size-300 ");
            bob.SendChatMessageToServer("bob: color-10-20-30 ");
            Until(() => LightManager.lights.Any(l => l.id == "bob" && l.lightColor == new Color(10, 20, 30) && l.lightArea.LightAreaSize.X == 300));
            Assert.Equal(300, bob.clientLightSize);

            // 5000 is above 4096 and "x" is not a number, so both are refused and the size stays
            // 300. The wait is for the second error, which relies on the first arriving before it.
            // The format error must appear only in bob's chat.
            bob.SendChatMessageToServer("bob: size-5000 ");
            bob.SendChatMessageToServer("bob: size-x ");
            Until(() => bob.chat.Contains("Invalid input(format: size-int)"));
            Assert.Contains("Invalid input(max size of 4096)", bob.chat);
            Assert.Equal(300, bob.clientLightSize);
            Assert.DoesNotContain("Invalid input(format: size-int)", Alice.chat);
        }

        [Fact]
        public void A_name_or_a_level_path_with_a_hyphen_reaches_the_others_whole()
        {
            // The name and the level path each contain a hyphen, the character the chat commands
            // such as size-200 use between their parts. Until updates only bob, so mary is updated
            // inside each condition.
            Network_Client mary = new Network_Client(Play.Game.Content, "127.0.0.1", port, "mary-ann");
            Player maryPlayer = new Player(Play.Game.Content, 1280, 720);
            try
            {
                Until(() => { mary.Update(maryPlayer); return Alice.players.ContainsKey("mary-ann"); });
                mary.SendStatus("Ready");
                mary.SendPlayerRotation(1f);
                mary.SendChatMessageToServer("mary-ann: size-200 ");
                bob.SendLevel("Maps/first-level.tile");
                Until(() =>
                {
                    mary.Update(maryPlayer);
                    // The rotation sent as 1f must arrive as RotationTypes.Up.
                    return Alice.players["mary-ann"].rotation == RotationTypes.Up && Game1.LevelPath == "Maps/first-level.tile"
                        && LightManager.lights.Any(l => l.id == "mary-ann" && l.lightArea.LightAreaSize.X == 200);
                });
                Assert.Equal("Ready", Alice.players["mary-ann"].status);
            }
            finally
            {
                mary.Disconnect();
            }
        }

        [Fact]
        public void Doors_lights_rotation_and_respawns_are_shared()
        {
            Start(Shared());
            Until(() => bob.doorStateText == "dx-o-1");
            Tile door = Play.At(480, 448);
            Frames(40);
            Assert.Equal(door.pos, door.Attachment_Pos);

            // The door text bob receives must change from dx-o-1 to dx-c-1 while alice walks
            // right. Alice then walks on until her light shows the red giver's colour at size 700.
            Until(() => Play.Player.pos.X > 640 || bob.doorStateText == "dx-c-1", Keys.D);
            Until(() => bob.doorStateText == "dx-c-1");
            Until(() => LightManager.lights.Any(l => l.id == "alice" && l.lightColor == new Color(255, 0, 0) && l.lightArea.LightAreaSize.X == 700), Keys.D);
            Until(() => bob.players["alice"].rotation == RotationTypes.Up, Keys.D);

            Play.Tap(Keys.R);
            Until(() => bob.chat.Contains("alice has respawned"));
        }

        [Fact]
        public void Leaving_removes_the_player_and_stopping_the_server_disconnects_everyone()
        {
            // Waiting for bob's light first makes the later check that it is gone meaningful.
            Until(() => LightManager.lights.Any(l => l.id == "bob"));
            bob.Disconnect();
            Until(() => Alice.chat.Contains("player bob has disconnected!!!") && !Alice.players.ContainsKey("bob"));
            Assert.DoesNotContain(LightManager.lights, l => l.id == "bob");

            // Closing the server's input stops it. Alice must end disabled and marked
            // disconnected, and Dispose then finds the server exited.
            server.StandardInput.Close();
            Until(() => !Alice.Enabled);
            Assert.Contains("server shut down", Alice.chat);
            Assert.True(Alice.HasBeenDisconnected);
            Assert.True(server.WaitForExit(5000));
        }
    }
}
