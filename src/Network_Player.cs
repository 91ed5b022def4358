/*
 * Holds what the client knows of one remote player. The latest received targets (position,
 * grapplePosition) sit next to smoothed copies that Network_Client.Update eases toward them and
 * Draw renders. status starts as Not Ready, matching the lobby's initial state.
 */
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

namespace platformer01
{
    public class Network_Player
    {
        public Vector2 position;
        public Vector2 positionLocal;
        public Vector2 grapplePosition;
        public Vector2 grapplePositionLocal;
        public int direction;
        public int grappleLength;
        public string name;
        public float grappleRotation;
        public float rotation;
        /// <summary>
        /// A pending color: Draw copies it into color once, then sets it to Transparent.
        /// </summary>
        public Color colorShouldBe;
        public bool ServerRecognized;
        public bool connectMessageAdded;
        public string status="Not Ready";
        public Rectangle rect;
        public Color color=Color.White;
        public Network_Player()
        {

        }

    }
}
