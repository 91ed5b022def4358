/*
 * Keeps one Lidgren client connection to the game server and mirrors, from that connection, other
 * players, lights, buttons, door text, status and the level. Update takes the local Player and
 * sends its position, and its grapple whenever the rope length changes. It then drains every
 * queued incoming message into the players and buttons dictionaries and into LightManager. Draw
 * and DrawLobby then render from that state. Most events travel as TEXT packets: each string
 * starts with a short prefix such as lx-, sx- or bx-, and its fields are joined with hyphens.
 * Players removed by disconnect packets wait in a list until the end of Draw.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Lidgren.Network;
namespace platformer01
{
    class Network_Client
    {
        NetClient client;
        /// <summary>
        /// Keyed by the player name sent by the server. An entry is created the first time a
        /// PLAYERPOSITION packet names a player. Draw skips the entry whose name equals clientName.
        /// </summary>
        public Dictionary<string, Network_Player> players = new Dictionary<string, Network_Player>();
        /// <summary>
        /// Keyed by the array position carried in bx- messages. Entries are created on first
        /// mention, and only their state is set in this class.
        /// </summary>
        public Dictionary<int, Network_Button> buttons = new Dictionary<int, Network_Button>();
        Random random = new Random();

        Texture2D playerTexture;
        Texture2D grappleTexture;

        Vector2 clientPos;
        public bool HasBeenDisconnected;
        /// <summary>
        /// Cleared by Disconnect, which sets HasBeenDisconnected at the same time.
        /// </summary>
        public bool Enabled=true;
        public string clientName;

        /// <summary>
        /// Raised when any dx- text arrives and never cleared in this class. doorStateText holds
        /// the raw text of the latest one.
        /// </summary>
        public bool doorState = false;
        public string doorStateText;

        /// <summary>
        /// The last button, door and light texts sent, used to skip sending the same text twice in
        /// a row.
        /// </summary>
        public string buttonTextLast;
        public string DoorTextLast;
        public string LightTextLast;

        /// <summary>
        /// Seven-line chat log, oldest first, scrolled by AddToChat.
        /// </summary>
        public string[] chat = new string[7];

        /// <summary>
        /// Size sent in lx- messages for this client's light. It starts at 0, and the chat size-
        /// command caps it at 4096.
        /// </summary>
        public int clientLightSize;

        public bool HasGameStarted;
        /// <summary>
        /// Counts Update calls since the last first announcement; the announcement is only sent
        /// again after more than 50 calls.
        /// </summary>
        int wait;
        /// <summary>
        /// Rope length from the previous Update, so the grapple packet goes out only when the
        /// length changes.
        /// </summary>
        int lastLength;
        /// <summary>
        /// Mouse state saved at the end of the previous DrawLobby, so a held button triggers only
        /// on the press edge.
        /// </summary>
        MouseState prevMouse;
        /// <summary>
        /// Lobby start flag, recomputed in DrawLobby while players is non-empty.
        /// </summary>
        bool start;
        /// <summary>
        /// Reset to true on every DrawLobby and cleared if any player is Playing, which blocks
        /// opening the level selector.
        /// </summary>
        bool mapClick;

        /// <summary>
        /// Names from PLAYERDISCONNECT packets. They are removed from players at the end of Draw,
        /// outside any enumeration of the dictionary.
        /// </summary>
        List<string> players_toRemove = new List<string>();
        public Color clientLightColor=Color.White;

        /// <summary>
        /// Every protocol text in this class is split on hyphens.
        /// </summary>
        char[] wordSeparator = new char[] { '-' };
        /// <summary>
        /// Lobby state. DrawLobby toggles it between Not Ready and Ready, and Draw also compares it
        /// with Playing.
        /// </summary>
        public string ClientStatus = "Not Ready";
        /// <summary>
        /// Loads the sprite and hook textures, starts the Lidgren client and begins connecting.
        /// Lidgren accepts the connection only if the server uses the same app identifier. Connect
        /// returns before the handshake finishes, so replies arrive later through ReadMessage in
        /// Update.
        /// </summary>
        public Network_Client(Microsoft.Xna.Framework.Content.ContentManager Loader, string ip, int port, string name)
        {            
            playerTexture = Loader.Load<Texture2D>("player");
            grappleTexture = Loader.Load<Texture2D>("hook");

            // Fills every slot with an empty string so chat lines are never null when shifted or
            // drawn.
            for (int i = 0; i < chat.Length; i++)
            {
                chat[i] = "";
            }

           
            NetPeerConfiguration config = new NetPeerConfiguration("xnaapp");
            client = new NetClient(config);
            client.Start();
            client.Connect(ip, port);
            clientName = name;
        }
        /// <summary>
        /// Moves each line up one slot, dropping chat[0], and writes the new text to the last slot.
        /// With seven slots, the eighth call pushes out the first message.
        /// </summary>
        public void AddToChat(string text)
        {
            for(int i = 0; i < chat.Length-1; i++)
            {
                chat[i] = chat[i + 1];
            }
            chat[chat.Length - 1] = text;
        }
        /// <summary>
        /// Sends raw chat text under the CHAT packet type, reliably and in order, like every send
        /// in this class.
        /// </summary>
        public void SendChatMessageToServer(string text)
        {
            NetOutgoingMessage outMsg = client.CreateMessage();

            outMsg.Write((byte)PacketTypes.CHAT);

            
            outMsg.Write(text);
            client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Asks for a reset with the text player reset. The incoming form of this text carries the
        /// player name as a second string, which Update reads.
        /// </summary>
        public void SendPlayerResetMessage()
        {
            NetOutgoingMessage outMsg = client.CreateMessage();

            outMsg.Write((byte)PacketTypes.TEXT);

            outMsg.Write("player reset");
            

            client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
        }
        public void SendDoorState(string state,int base_id)
        {
            // Skips the send when the same dx-state-base_id text was the last one sent. For
            // example, calling twice with state x and base_id 3 sends dx-x-3 only once.
            if (DoorTextLast != "dx-"+state+"-"+base_id)
            {
                NetOutgoingMessage outMsg = client.CreateMessage();
                outMsg.Write((byte)PacketTypes.TEXT);
                outMsg.Write("dx-" + state +"-"+base_id);

                client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
                DoorTextLast = "dx-" + state + "-" + base_id;
            }
        }
        public void SendButtonState(string state, int arrayPos, int base_id)
        {
            // The dedupe key and the sent text are both bx-state-arrayPos; base_id does not enter
            // the message.
            if (buttonTextLast != "bx-" + state + "-" + arrayPos)
            {
                NetOutgoingMessage outMsg = client.CreateMessage();
                outMsg.Write((byte)PacketTypes.TEXT);
                outMsg.Write("bx-" + state + "-" + arrayPos);

                client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
                buttonTextLast = "bx-" + state + "-" + arrayPos;
            }
        }
        public void SendLight(Color color,int size,bool sendingalltoclients)
        {
            // The first block sends lx-name-R-G-B-size only when it differs from LightTextLast.
            // The second block sends the same text again whenever sendingalltoclients is true, so
            // a call with true can send it twice.
            if (LightTextLast != "lx-" + clientName + "-" + color.R + "-" + color.B + "-" + color.G + "-" + size)
            {
                NetOutgoingMessage outMsg = client.CreateMessage();
                outMsg.Write((byte)PacketTypes.TEXT);

                // Receivers parse this with SplitWithName(text, 4), so the name may contain
                // hyphens but the last four fields must be red, green, blue and size.
                outMsg.Write("lx-" + clientName + "-" + color.R + "-" + color.G + "-" + color.B + "-" + size);
                client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
                LightTextLast = "lx-" + clientName + "-" + color.R + "-" + color.B + "-" + color.G + "-" + size;
            }
            if (sendingalltoclients)
            {
                NetOutgoingMessage outMsg1 = client.CreateMessage();

                outMsg1.Write((byte)PacketTypes.TEXT);

                outMsg1.Write("lx-" + clientName + "-" + color.R + "-" + color.G + "-" + color.B + "-" + size);
                client.SendMessage(outMsg1, NetDeliveryMethod.ReliableOrdered);
            }
        }
        /// <summary>
        /// Sends sx-name-status on every call, with no dedupe.
        /// </summary>
        public void SendStatus(string status)
        {
            NetOutgoingMessage outMsg = client.CreateMessage();
            outMsg.Write((byte)PacketTypes.TEXT);
            outMsg.Write("sx-"+clientName+"-"+status);

            client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Receivers keep everything after the first hyphen, so a level path containing hyphens
        /// survives.
        /// </summary>
        public void SendLevel(string level)
        {
            NetOutgoingMessage outMsg = client.CreateMessage();
            outMsg.Write((byte)PacketTypes.TEXT);
            outMsg.Write("lvx-" + level);
            client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Sends rx-name-rotation. Receivers read the last field with Convert.ToInt32 and map the
        /// codes 0 to 3 onto directions.
        /// </summary>
        public void SendPlayerRotation(float rotation)
        {
            NetOutgoingMessage outMsg = client.CreateMessage();
            outMsg.Write((byte)PacketTypes.TEXT);
            outMsg.Write("rx-"+clientName+"-"+rotation);
            client.SendMessage(outMsg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Removes every light whose id equals the given name. It collects matches first because a
        /// List cannot be changed while foreach enumerates it.
        /// </summary>
        public void RemoveNetworkedLight(string victim)
        {
            List<Light> LightsToRemove = new List<Light>();
            if (LightManager.lights.Count > 0)
            {
                foreach (Light lite in LightManager.lights)
                {
                    if (lite.id == victim)
                    {
                        LightsToRemove.Add(lite);
                    }
                }
                foreach (Light lite in LightsToRemove)
                {
                    LightManager.lights.Remove(lite);
                }
                LightsToRemove.Clear();
            }
            
        }

        // splits "prefix-name-field-..." so that a name with hyphens stays one word
        string[] SplitWithName(string text, int fields)
        {
            // Example with fields 4: lx-my-name-255-0-0-128 splits into seven words. joined[0] is
            // lx, joined[1] joins the 7-4-1 = 2 words after it into my-name, and the last four
            // words fill joined[2] to joined[5]. With too few words the count goes negative and
            // string.Join throws ArgumentOutOfRangeException.
            string[] words = text.Split(wordSeparator);
            string[] joined = new string[fields + 2];
            joined[0] = words[0];
            joined[1] = string.Join("-", words, 1, words.Length - fields - 1);
            Array.Copy(words, words.Length - fields, joined, 2, fields);
            return joined;
        }
        
        /// <summary>
        /// Sends this client's state, then reads every queued message, then eases the smoothed
        /// positions. Incoming packets are read only here.
        /// </summary>
        public void Update(Player tempPlayer)
        {
            wait++;
            clientPos = tempPlayer.pos;
            // Position travels as whole pixels; the int cast truncates toward zero.
            int incomingx = (int)clientPos.X;
            int incomingy = (int)clientPos.Y;

            NetOutgoingMessage outmsgPlayerPosition = client.CreateMessage();
            outmsgPlayerPosition.Write((byte)PacketTypes.PLAYERPOSITION);
           
            outmsgPlayerPosition.Write(incomingx);
            outmsgPlayerPosition.Write(incomingy);
            outmsgPlayerPosition.Write(tempPlayer.direction);
            // Sent on every call, whether or not the position changed.
            client.SendMessage(outmsgPlayerPosition, NetDeliveryMethod.ReliableOrdered);

            // Grapple data goes out only when the rope length differs from the previous call. For
            // example, 0 then 120 sends once, and later calls at 120 send nothing.
            if (tempPlayer.length != lastLength)
            {
                NetOutgoingMessage outmsgGrapplePosition = client.CreateMessage();
                outmsgGrapplePosition.Write((byte)PacketTypes.SERVERGRAPPLE);
                outmsgGrapplePosition.Write((int)tempPlayer.grapplePos.X);
                outmsgGrapplePosition.Write((int)tempPlayer.grapplePos.Y);
                outmsgGrapplePosition.Write(tempPlayer.grappleRotDisplay);
                outmsgGrapplePosition.Write(tempPlayer.length);
                System.Console.WriteLine(tempPlayer.grapplePos.X + ";" + tempPlayer.grapplePos.Y);
                client.SendMessage(outmsgGrapplePosition, NetDeliveryMethod.ReliableOrdered);
            }
            lastLength = tempPlayer.length;

            NetIncomingMessage incmsg;
            // Reads until the queue is empty and recycles each message back to Lidgren at the
            // bottom of the loop. Only Data messages are handled; every other message type is
            // skipped.
            while ((incmsg = client.ReadMessage()) != null)
            {
                switch (incmsg.MessageType)
                {
                    case NetIncomingMessageType.Data:
                        PacketTypes type = (PacketTypes)incmsg.ReadByte();
                        switch (type)
                        {
                            case PacketTypes.PLAYERPOSITION:
                                string victim;
                                victim = incmsg.ReadString();


                                // An empty name marks a position packet with no player. If this
                                // client's own name is not yet in players and more than 50 Update
                                // calls have passed, it sends first plus its name and resets wait.
                                // The announcement therefore repeats at most once every 51 calls.
                                if (victim == "")
                                {
                                    if (!players.Keys.Contains(clientName) && victim== ""&&wait>50 )
                                    {
                                        NetOutgoingMessage outMsgPlayerName = client.CreateMessage();
                                        outMsgPlayerName.Write((byte)PacketTypes.TEXT);
                                        outMsgPlayerName.Write("first");
                                        outMsgPlayerName.Write(clientName);
                                        client.SendMessage(outMsgPlayerName, NetDeliveryMethod.ReliableOrdered);
                                        wait = 0;
                                    }
                                }
                                
                                // The three ints are read even for an empty name, so the packet is
                                // consumed in the same layout every time.
                                int incomingxv = incmsg.ReadInt32();
                                int incomingyv = incmsg.ReadInt32();
                                int incdir = incmsg.ReadInt32();

                                

                                if (victim != "")
                                {
                                    // Creates the entry on first sight. positionLocal starts at
                                    // zero, so a new player eases in from the origin.
                                    if (!players.Keys.Contains(victim))
                                    {
                                        players[victim] = new Network_Player();
                                        players[victim].name = victim;
                                    }
                                    // Only the target is set here; the smoothed positionLocal
                                    // catches up at the end of Update.
                                    players[victim].position = new Vector2(incomingxv, incomingyv);
                                    players[victim].direction = incdir;
                                    Vector2 positionTo = players[victim].positionLocal;
                                }
                                break;
                            case PacketTypes.PLAYERDISCONNECT:
                                string victim1 = incmsg.ReadString();
                                System.Console.WriteLine("player " + victim1 + " has disconnected!!!");
                                AddToChat("player " + victim1 + " has disconnected!!!");
                                // Removal from players is deferred to Draw, but the player's light
                                // is removed at once by its id.
                                players_toRemove.Add(victim1);
                                RemoveNetworkedLight(victim1);
                                break;
                            case PacketTypes.TEXT:
                                // The checks below are independent ifs on substrings, so one text
                                // can trigger more than one branch.
                                string text = incmsg.ReadString();
                                if (text.Contains("-connected"))
                                {
                                    // When another client connects, this client sends its light
                                    // and status again so the newcomer learns them.
                                    if(!text.Contains(clientName))
                                    {
                                        SendLight(clientLightColor, clientLightSize, true);
                                        SendStatus(ClientStatus);
                                    }
                                    
                                    AddToChat(text);

                                }
                                if(text.Contains("shut down"))
                                {
                                    System.Console.WriteLine(text);
                                    AddToChat(text);
                                    // Disconnect clears players and shuts the connection down.
                                    this.Disconnect();
                                }
                                if(text.Contains("player reset"))
                                {
                                    // The name follows as a second string and must already be a
                                    // key in players, since the dictionary indexer throws
                                    // otherwise.
                                    string resetName = incmsg.ReadString();
                                    players[resetName].color = Color.White;
                                    players[resetName].colorShouldBe = Color.White;
                                    AddToChat(resetName + " has respawned");
                                }
                                if (text.Contains("dx-"))
                                {
                                    // Keeps the raw text in doorStateText and raises the flag for
                                    // code that reads doorState.
                                    doorState = true;
                                    doorStateText = text;
                                }
                                if (text.Contains("lx-"))
                                {
                                    // New lights are collected here and appended after the update
                                    // loop, so the loop never sees the list change.
                                    List<Light> lightsToAdd = new List<Light>();
                                    string[] words;
                                    // After the split, words[1] is the id and words[2] to words[5]
                                    // are red, green, blue and size.
                                    words = SplitWithName(text, 4);
                                    string id = words[1];
                                    // With no lights at all, AddLight is used instead of the
                                    // create-then-update path.
                                    if (LightManager.lights.Count > 0)
                                    {
                                        List<string> ids = new List<string>();
                                        foreach (Light lite in LightManager.lights)
                                        {
                                            ids.Add(lite.id);
                                        }

                                        Boolean createNew = true;
                                        foreach (string idt in ids)
                                        {
                                            if (idt == id)
                                            {
                                                createNew = false;
                                            }
                                        }
                                        if (createNew == true)
                                        {
                                            // A new networked light starts at position zero; only
                                            // its color and size come from the message.
                                            lightsToAdd.Add(new Light(new Vector2(0, 0), new Color(Convert.ToInt32(words[2]), Convert.ToInt32(words[3]), Convert.ToInt32(words[4])), Convert.ToInt32(words[5]), id));
                                        }
                                        foreach (Light lite in LightManager.lights)
                                        {
                                            if (lite.id == id)
                                            {
                                                lite.lightColor = new Color(Convert.ToInt32(words[2]), Convert.ToInt32(words[3]), Convert.ToInt32(words[4]));
                                                // The size sets both the width and the height of the
                                                // light area before UpdateSize runs.
                                                lite.lightArea.LightAreaSize = new Vector2(Convert.ToInt32(words[5]), Convert.ToInt32(words[5]));
                                                lite.lightArea.UpdateSize();
                                            }
                                        }
                                        foreach (Light lite in lightsToAdd)
                                        {
                                            LightManager.lights.Add(lite);
                                        }
                                        lightsToAdd.Clear();
                                    }
                                    else
                                    {
                                        LightManager.AddLight(new Vector2(0, 0), new Color(Convert.ToInt32(words[2]), Convert.ToInt32(words[3]), Convert.ToInt32(words[4])), Convert.ToInt32(words[5]), id);
                                    }
                                }
                                if (text.Contains("bx-"))
                                {
                                    string[] words;
                                    // Plain split: words[1] is the state and words[2] the array
                                    // position, so neither may contain a hyphen.
                                    words = text.Split(wordSeparator);
                                    int arrayPos = Convert.ToInt32(words[2]);
                                    string state = words[1];
                                    if (!buttons.ContainsKey(arrayPos))
                                    {
                                        buttons[arrayPos] = new Network_Button();
                                    }
                                    buttons[arrayPos].state = state;
                                }
                                if (text.Contains("sx-"))
                                {
                                    string[] words;
                                    // Example: sx-a-b-Ready gives the name a-b and the status
                                    // Ready. Players are matched by their name field, not by
                                    // dictionary key.
                                    words = SplitWithName(text, 1);
                                    string victim2 = words[1];
                                    string status = words[2];
                                    
                                    foreach (KeyValuePair<string, Network_Player> player in players)
                                    {
                                        if (player.Value.name == victim2)
                                        {
                                            player.Value.status = status;
                                        }
                                    }
                                }
                                if(text.Contains("lvx-"))
                                {
                                    string[] words;
                                    words = text.Split(wordSeparator);
                                    // Example: lvx-maps-level-2 gives maps-level-2.
                                    // Game1.LevelPath is static and also feeds the map label in
                                    // DrawLobby.
                                    string level = string.Join("-", words, 1, words.Length - 1);
                                    Game1.LevelPath = level;
                                    AddToChat("Level Changed");

                                }
                                if (text.Contains("rx-"))
                                {
                                    string[] words;
                                    // The name may contain hyphens; only the last field is the
                                    // direction code.
                                    words = SplitWithName(text, 1);
                                    string victim3 = words[1];
                                    int direction = Convert.ToInt32(words[2]);
                                    foreach (KeyValuePair<string, Network_Player> player in players)
                                    {
                                        if (player.Value.name == victim3)
                                        {
                                            // Codes 0 to 3 map to Down, Up, Left and Right; any
                                            // other code leaves rotation unchanged.
                                            switch (direction)
                                            {
                                                case 0:
                                                    player.Value.rotation = RotationTypes.Down;
                                                    break;
                                                case 1:
                                                    player.Value.rotation = RotationTypes.Up;
                                                    break;
                                                case 2:
                                                    player.Value.rotation = RotationTypes.Left;
                                                    break;
                                                case 3:
                                                    player.Value.rotation = RotationTypes.Right;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                }
                                break;
                            case PacketTypes.CHAT:
                                string chatMessage = incmsg.ReadString();
                                AddToChat(chatMessage);
                                // A chat line containing this client's name and size- is treated
                                // as a command to change this client's own light size.
                                if(chatMessage.Contains(clientName)&&chatMessage.Contains("size-"))
                                {
                                    try
                                    {
                                        string[] words;
                                        // Cuts off the first clientName.Length characters and
                                        // splits the rest. For example, with the name Bob, the
                                        // line Bob size-200 becomes " size" and "200", so words[1]
                                        // is 200.
                                        words = chatMessage.Substring(clientName.Length).Split(wordSeparator);
                                        string size=words[1];

                                        int newSize = Convert.ToInt32(size);
                                        // Sizes up to 4096 are accepted and broadcast; a larger
                                        // size only adds a chat line. Parse or index errors land
                                        // in the catch.
                                        if (newSize <= 4096)
                                        {
                                            clientLightSize = newSize;
                                            SendLight(clientLightColor, clientLightSize, true);
                                        }
                                        else
                                        {
                                            AddToChat("Invalid input(max size of 4096)");
                                        }
                                    }
                                    catch
                                    {
                                        AddToChat("Invalid input(format: size-int)");
                                    }
                                }
                                if (chatMessage.Contains(clientName) && chatMessage.Contains("color-"))
                                {
                                    try
                                    {

                                        string[] words;
                                        // Cut the same way as for size: Bob color-255-0-0 yields
                                        // 255, 0 and 0 in words[1] to words[3].
                                        words = chatMessage.Substring(clientName.Length).Split(wordSeparator);
                                        string colorr = words[1];
                                        string colorg = words[2];
                                        string colorb = words[3];
                                        clientLightColor = new Color(Convert.ToInt32(colorr), Convert.ToInt32(colorg), Convert.ToInt32(colorb));
                                        // The new color is broadcast with the current size.
                                        SendLight(clientLightColor, clientLightSize, true);
                                    }
                                    catch
                                    {
                                        AddToChat("Invalid input(format: color-r-g-b");
                                    }
                                }
                                break;

                           
                            case PacketTypes.SERVERGRAPPLE:
                                // Fields arrive in the order name, x, y, rotation, length. The
                                // name must already be a key in players.
                                string name = incmsg.ReadString();
                                int xpos = incmsg.ReadInt32();
                                int ypos = incmsg.ReadInt32();
                                float rotation = incmsg.ReadFloat();
                                int length = incmsg.ReadInt32();
                                Vector2 vec = new Vector2(xpos,ypos);
                                // Only the target grapple position is stored; grapplePositionLocal
                                // eases toward it below.
                                players[name].grapplePosition = vec;
                                players[name].grappleRotation = rotation;
                                players[name].grappleLength = length;
                                Vector2 grappleLocal = players[name].grapplePositionLocal;
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;

                }
                client.Recycle(incmsg);
            }
            // Each call moves the smoothed values 60 percent of the remaining distance. Going from
            // 0 toward 100, they read 60, 84, 93.6 and so on.
            foreach (KeyValuePair<string, Network_Player> player in players)
            {
                
                player.Value.positionLocal = Vector2.Lerp(player.Value.positionLocal, player.Value.position, 0.6f);
                player.Value.grapplePositionLocal = Vector2.Lerp(player.Value.grapplePositionLocal, player.Value.grapplePosition, 0.6f);
                
            }
        }

        /// <summary>
        /// Draws each remote player that is in the same phase as this client. Lobby players are
        /// drawn while ClientStatus is Not Ready or Ready, and playing players while it is Playing.
        /// Name labels and grapple ropes appear only when lightoverride is true; the body sprite is
        /// always drawn. Finally, it removes the players queued by disconnect packets.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch,bool lightoverride)
        {
            foreach (KeyValuePair<string, Network_Player> player in players)
            {
                // Skips this client's own entry and unnamed entries.
                if (clientName != player.Value.name && player.Value.name != "")
                {

                    if (ClientStatus == "Not Ready" || ClientStatus == "Ready")
                    {
                        if (player.Value.status == "Ready" || player.Value.status == "Not Ready")
                        {
                            // A pending colorShouldBe is applied once and then set to Transparent,
                            // which marks nothing pending.
                            if (player.Value.color != player.Value.colorShouldBe && player.Value.colorShouldBe != Color.Transparent)
                            {
                                player.Value.color = player.Value.colorShouldBe;
                                player.Value.colorShouldBe = Color.Transparent;
                            }
                            // The hitbox follows the latest received position, not the smoothed
                            // one. It is 16 by 34 pixels, offset 8 right and 1 up.
                            player.Value.rect = new Rectangle((int)player.Value.position.X + 8, (int)player.Value.position.Y - 1, 16, 34);
                            if (player.Value.grappleLength > 0)
                            {
                                if (lightoverride)
                                {
                                    // The hook is drawn 8 by 8 around its center and turned back a
                                    // quarter turn. The rope runs from offset 18, 16 of the
                                    // smoothed player to the smoothed hook.
                                    spriteBatch.Draw(grappleTexture, new Microsoft.Xna.Framework.Rectangle((int)player.Value.grapplePositionLocal.X, (int)player.Value.grapplePositionLocal.Y, 8, 8), null, Color.White,player.Value.grappleRotation - MathHelper.ToRadians(90), new Vector2(4, 4), SpriteEffects.None, 0);
                                    LineDrawer.DrawLine(spriteBatch, Color.Gray, new Vector2((player.Value.positionLocal.X + 18), (player.Value.positionLocal.Y + 16)), player.Value.grapplePositionLocal, 1);
                                }
                            }
                            if (lightoverride)
                            {
                                // Centers the name over the 32-pixel sprite, 12 pixels above it.
                                spriteBatch.DrawString(Textures.spritefont1, player.Value.name, new Vector2(player.Value.positionLocal.X + 16 - Textures.spritefont1.MeasureString(player.Value.name).X / 2, player.Value.positionLocal.Y - 12), Color.White);
                            }
                            // The sprite rectangle starts 16 pixels in and uses origin 16, 16, so
                            // the 32-pixel sprite sits on the player's box and rotates about its
                            // middle. Direction 1 mirrors it; any other value draws no body.
                            if (player.Value.direction == 0)
                            {
                                spriteBatch.Draw(playerTexture, new Rectangle((int)player.Value.positionLocal.X + 16, (int)player.Value.positionLocal.Y + 16, 32, 32), null, player.Value.color, player.Value.rotation, new Vector2(16, 16), SpriteEffects.None, 0.4f);
                            }
                            if (player.Value.direction == 1)
                            {
                                spriteBatch.Draw(playerTexture, new Rectangle((int)player.Value.positionLocal.X + 16, (int)player.Value.positionLocal.Y + 16, 32, 32), null, player.Value.color, player.Value.rotation, new Vector2(16, 16), SpriteEffects.FlipHorizontally, 0.4f);
                            }
                        }
                    }
                    // Same drawing as the lobby branch, used when both this client and the player
                    // are Playing.
                    if (ClientStatus == "Playing")
                    {
                        if (player.Value.status == "Playing")
                        {
                            if (player.Value.color != player.Value.colorShouldBe && player.Value.colorShouldBe != Color.Transparent)
                            {
                                player.Value.color = player.Value.colorShouldBe;
                                player.Value.colorShouldBe = Color.Transparent;
                            }
                            player.Value.rect = new Rectangle((int)player.Value.position.X + 8, (int)player.Value.position.Y - 1, 16, 34);
                            if (player.Value.grappleLength > 0)
                            {
                                if (lightoverride)
                                {
                                    spriteBatch.Draw(grappleTexture, new Microsoft.Xna.Framework.Rectangle((int)player.Value.grapplePositionLocal.X, (int)player.Value.grapplePositionLocal.Y, 8, 8), null, Color.White, player.Value.grappleRotation - MathHelper.ToRadians(90), new Vector2(4, 4), SpriteEffects.None, 0);
                                    LineDrawer.DrawLine(spriteBatch, Color.Gray, new Vector2((player.Value.positionLocal.X + 18), (player.Value.positionLocal.Y + 16)), player.Value.grapplePositionLocal, 1);
                                }
                            }
                            if (lightoverride)
                            {
                                spriteBatch.DrawString(Textures.spritefont1, player.Value.name, new Vector2(player.Value.positionLocal.X + 16 - Textures.spritefont1.MeasureString(player.Value.name).X / 2, player.Value.positionLocal.Y - 12), Color.White);
                            }

                            if (player.Value.direction == 0)
                            {

                                spriteBatch.Draw(playerTexture, new Rectangle((int)player.Value.positionLocal.X + 16, (int)player.Value.positionLocal.Y + 16, 32, 32), null, player.Value.color, player.Value.rotation, new Vector2(16, 16), SpriteEffects.None, 0.4f);
                            }
                            if (player.Value.direction == 1)
                            {
                                spriteBatch.Draw(playerTexture, new Rectangle((int)player.Value.positionLocal.X + 16, (int)player.Value.positionLocal.Y + 16, 32, 32), null, player.Value.color, player.Value.rotation, new Vector2(16, 16), SpriteEffects.FlipHorizontally, 0.4f);
                            }
                        }
                    }
                }
                
            }
            // Players named in disconnect packets are removed here, after the loop, because a
            // Dictionary cannot change during foreach.
            foreach (string victim in players_toRemove)
            {
                players.Remove(victim);
            }
            players_toRemove.Clear();
        }
        /// <summary>
        /// Handles the Ready and map clicks and draws the lobby labels and player list. It sets
        /// HasGameStarted once every listed player is past Not Ready.
        /// </summary>
        public void DrawLobby(SpriteBatch spriteBatch,int gamew,int gameh)
        {
            mapClick = true;
            Rectangle mouseRect;
                MouseState mouse;
                mouse = Mouse.GetState();
                // A 1 by 1 rectangle at the cursor lets the hit tests use Rectangle.Intersects.
                mouseRect = new Rectangle(mouse.X, Mouse.GetState().Y, 1, 1);



                if (mouseRect.Intersects(new Rectangle(35, gameh - 45, 100, 25)))
                {
                    MouseState mouse1;
                    mouse1 = Mouse.GetState();
                    // Acts only on the press edge, compared with prevMouse from the previous call.
                    // A status other than Not Ready or Ready is not toggled, but it is still sent.
                    if (mouse1.LeftButton == ButtonState.Pressed&&prevMouse.LeftButton==ButtonState.Released)
                    {
                        if (ClientStatus == "Not Ready")
                        {
                            ClientStatus ="Ready";
                        }
                        else if (ClientStatus == "Ready")
                        {
                            ClientStatus ="Not Ready";
                        }
                        SendStatus(ClientStatus);
                    }
                }

                // The map label area opens the level selector only when no known player is
                // Playing.
                if (mouseRect.Intersects(new Rectangle(35, gameh - 368, 75, 25)))
                {
                foreach (KeyValuePair<string, Network_Player> player in players)
                {
                    if (player.Value.status == "Playing")
                    {
                        mapClick = false;
                    }
                }
                if (mapClick)
                {
                    if (Mouse.GetState().LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
                    {
                        Game1.LevelSelector.Show();
                    }
                }
                }
                
                spriteBatch.DrawString(Textures.spritefont3, "Ready", new Vector2(35, gameh - 45), Color.White);
                spriteBatch.DrawString(Textures.spritefont3, "Players ", new Vector2(35, gameh - 305-30), Color.Gray);
                spriteBatch.DrawString(Textures.spritefont3, "Map: "+Game1.LevelPath, new Vector2(35, gameh - 368), Color.White);


                {
                // Lists every entry in players, 30 pixels apart, starting at gameh - 302.
                int number = 0;
                // start becomes true when there is at least one player, and false again if any
                // player is Not Ready. Once it is true, HasGameStarted is set and nothing here
                // resets it. With no players, start keeps its previous value.
                if(players.Count>0)
                {
                    start = true;
                }
                foreach (KeyValuePair<string, Network_Player> player in players)
                {
                    spriteBatch.DrawString(Textures.spritefont3, player.Value.name+": "+player.Value.status, new Vector2(35, gameh - 302 + 30 * number), Color.White);
                        number++;
                        if(player.Value.status=="Not Ready")
                        {
                            start = false;
                        }
                }
                if(start)
                {
                    HasGameStarted = true;
                    }
                // Saved for press-edge detection on the next call.
                prevMouse = Mouse.GetState();
                }
                    
            
        }
        /// <summary>
        /// Clears players first, then disconnects and shuts down the Lidgren client, and marks this
        /// client disabled.
        /// </summary>
        public void Disconnect()
        {
            RemoveAllPlayers();
            client.Disconnect("bye");
            client.Shutdown("bye");
            HasBeenDisconnected = true;
            Enabled = false;
        }
        public void RemoveAllPlayers()
        {
            players.Clear();
        }
    }
}
