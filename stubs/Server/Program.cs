// Stand-in game server for Network_Client: relays what the client sends, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Lidgren.Network;

namespace platformer01
{
    class Program
    {
        static NetServer server;
        static Dictionary<NetConnection, string> names = new Dictionary<NetConnection, string>();
        static volatile bool stopping;

        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: platformer01.Server.exe PORT");
                return 1;
            }

            NetPeerConfiguration config = new NetPeerConfiguration("xnaapp");
            config.LocalAddress = IPAddress.Loopback;
            config.Port = port;
            server = new NetServer(config);
            server.Start();
            Console.WriteLine("listening on 127.0.0.1:" + server.Port);

            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopping = true;
            };
            Thread input = new Thread(ReadInput);
            input.IsBackground = true;
            input.Start();

            while (!stopping)
            {
                NetIncomingMessage msg = server.WaitMessage(50);
                if (msg != null)
                {
                    Handle(msg);
                    server.Recycle(msg);
                }
            }
            Stop();
            return 0;
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
            }
            stopping = true;
        }

        static void Handle(NetIncomingMessage msg)
        {
            NetConnection sender = msg.SenderConnection;
            string name;
            names.TryGetValue(sender, out name);

            if (msg.MessageType == NetIncomingMessageType.StatusChanged)
            {
                NetConnectionStatus status = (NetConnectionStatus)msg.ReadByte();
                if (status == NetConnectionStatus.Disconnected && name != null)
                {
                    names.Remove(sender);
                    NetOutgoingMessage outMsg = Create(PacketTypes.PLAYERDISCONNECT);
                    outMsg.Write(name);
                    server.SendToAll(outMsg, sender, NetDeliveryMethod.ReliableOrdered, 0);
                    Console.WriteLine(name + " disconnected");
                }
                return;
            }
            if (msg.MessageType != NetIncomingMessageType.Data)
            {
                return;
            }

            PacketTypes type = (PacketTypes)msg.ReadByte();
            switch (type)
            {
                case PacketTypes.PLAYERPOSITION:
                    NetOutgoingMessage position = Create(PacketTypes.PLAYERPOSITION);
                    if (name == null)
                    {
                        position.Write("");
                        position.Write(0);
                        position.Write(0);
                        position.Write(0);
                        server.SendMessage(position, sender, NetDeliveryMethod.ReliableOrdered);
                    }
                    else
                    {
                        position.Write(name);
                        position.Write(msg.ReadInt32());
                        position.Write(msg.ReadInt32());
                        position.Write(msg.ReadInt32());
                        server.SendToAll(position, NetDeliveryMethod.ReliableOrdered);
                    }
                    break;
                case PacketTypes.SERVERGRAPPLE:
                    if (name != null)
                    {
                        NetOutgoingMessage grapple = Create(PacketTypes.SERVERGRAPPLE);
                        grapple.Write(name);
                        grapple.Write(msg.ReadInt32());
                        grapple.Write(msg.ReadInt32());
                        grapple.Write(msg.ReadFloat());
                        grapple.Write(msg.ReadInt32());
                        server.SendToAll(grapple, sender, NetDeliveryMethod.ReliableOrdered, 0);
                    }
                    break;
                case PacketTypes.TEXT:
                    string text = msg.ReadString();
                    if (text == "first")
                    {
                        name = msg.ReadString();
                        names[sender] = name;
                        SendText(name + "-connected");
                        Console.WriteLine(name + " connected");
                    }
                    else if (text == "player reset")
                    {
                        if (name != null)
                        {
                            NetOutgoingMessage reset = Create(PacketTypes.TEXT);
                            reset.Write(text);
                            reset.Write(name);
                            server.SendToAll(reset, NetDeliveryMethod.ReliableOrdered);
                        }
                    }
                    else
                    {
                        SendText(text);
                    }
                    break;
                case PacketTypes.CHAT:
                    NetOutgoingMessage chat = Create(PacketTypes.CHAT);
                    chat.Write(msg.ReadString());
                    server.SendToAll(chat, NetDeliveryMethod.ReliableOrdered);
                    break;
            }
        }

        static NetOutgoingMessage Create(PacketTypes type)
        {
            NetOutgoingMessage outMsg = server.CreateMessage();
            outMsg.Write((byte)type);
            return outMsg;
        }

        static void SendText(string text)
        {
            NetOutgoingMessage outMsg = Create(PacketTypes.TEXT);
            outMsg.Write(text);
            server.SendToAll(outMsg, NetDeliveryMethod.ReliableOrdered);
        }

        static void Stop()
        {
            SendText("server shut down");
            server.FlushSendQueue();
            // the client disconnects when it reads the notice; give it a second to do so
            for (int i = 0; i < 100 && server.ConnectionsCount > 0; i++)
            {
                Thread.Sleep(10);
            }
            server.Shutdown("server shut down");
            for (int i = 0; i < 100 && server.Status != NetPeerStatus.NotRunning; i++)
            {
                Thread.Sleep(10);
            }
            Console.WriteLine("stopped");
        }
    }
}
