/*
 * Holds the last synced state of one button; Network_Client keeps these in its buttons dictionary,
 * keyed by the array position in a bx- message.
 */
using System;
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
    public class Network_Button
    {
        /// <summary>
        /// Set from the state word of each incoming bx- message.
        /// </summary>
        public string state;
        public int base_id;
        public Boolean update=false;
        public Boolean boolean1 = false;
        public Boolean boolean2 = false;
        
    }
}
