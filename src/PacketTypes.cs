/*
 * Lists the kinds of network messages. The members take the implicit values 0 to 4 in declaration
 * order, so inserting a member renumbers every member after it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Lidgren.Network;

namespace platformer01
{
    enum PacketTypes
    {
        PLAYERPOSITION,
        SERVERGRAPPLE,
        PLAYERDISCONNECT,
        TEXT,
        CHAT,
    }
}
