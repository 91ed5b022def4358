/*
 * Holds shared textures and fonts in static fields, so any code can reach them without its own
 * content manager. InitTextures fills every field through the ContentManager it is given. It must
 * run before anything reads these fields, because until then each field is null. Most assets live
 * under tile_images; a few sit at the content root, and several field names differ from their
 * asset names.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    public static class Textures
    {
        /// <summary>
        /// Tile constructors such as Tile_Dark and Tile_Whiter copy these references when they run,
        /// so a tile built before InitTextures keeps a null texture even after loading.
        /// </summary>
        public static Texture2D white;
        public static Texture2D field;
        public static Texture2D field_l;
        public static Texture2D selector;
        public static Texture2D whiteprojector;
        public static Texture2D whiteprojector_l;
        public static Texture2D track;
        public static Texture2D track_l;
        public static Texture2D mover;
        public static Texture2D mover_l;
        public static Texture2D fan;
        public static Texture2D fan_l;
        public static Texture2D jumpblocker;
        public static Texture2D sign;


        /// <summary>
        /// Used by Tile_Dark and loaded from tile_images/dark_1.
        /// </summary>
        public static Texture2D dark;

        public static Texture2D portal;
        public static Texture2D portal_l;
        public static Texture2D portalholder;
        public static Texture2D portalholder_l;

        public static Texture2D overlay1;
        public static Texture2D overlay1_l;

        public static Texture2D bar_outline;
        public static Texture2D gradient1;
        public static Texture2D respawner;
        public static Texture2D overlay1_end;
        public static Texture2D overlay1_l_end;
        public static Texture2D purewhite;

        public static Texture2D door_holder;
        public static Texture2D door_holder_l;
        public static Texture2D door;
        public static Texture2D door_l;

        public static Texture2D button_base;
        public static Texture2D button_button;
        /// <summary>
        /// Loaded from tile_images/whiter-1 and used by Tile_Whiter.
        /// </summary>
        public static Texture2D whiter;

        public static Texture2D light_giver;
        public static Texture2D light_giver_glow;

        /// <summary>
        /// light_remover is the texture Tile_LightRemover assigns in its constructor.
        /// </summary>
        public static Texture2D light_remover;
        public static Texture2D light_getter;
        public static Texture2D light_getter_glow;


        public static Texture2D ice;
        public static Texture2D gravity;
        public static Texture2D gravity_l;

        public static Texture2D back_x;
        public static Texture2D back_x_dark;
        public static Texture2D back_x_medium;
        public static Texture2D back_d_window;

        /// <summary>
        /// Loaded from the water_preturb asset at the content root, not under tile_images.
        /// </summary>
        public static Texture2D waterNormal;

        /// <summary>
        /// Fonts loaded from root assets of the same names.
        /// </summary>
        public static SpriteFont spritefont1;
        public static SpriteFont spritefont2;
        public static SpriteFont spritefont3;
      

        /// <summary>
        /// Names are asset paths relative to the content root, without extensions.
        /// ContentManager.Load throws if an asset is missing; loading then stops, and every field
        /// after that point stays unassigned. Each field is set independently, so the order of the
        /// loads does not matter otherwise.
        /// </summary>
        public static void InitTextures(ContentManager Loader)
        {
           


            waterNormal = Loader.Load<Texture2D>("water_preturb");


           



           
           
            back_d_window = Loader.Load<Texture2D>("tile_images/back_d_window");
            back_x = Loader.Load<Texture2D>("tile_images/back_x");
            back_x_dark = Loader.Load<Texture2D>("tile_images/back_x_dark");
            back_x_medium = Loader.Load<Texture2D>("tile_images/back_x_medium");
            gravity = Loader.Load<Texture2D>("tile_images/gravity");
            gravity_l = Loader.Load<Texture2D>("tile_images/gravity_l");
            ice = Loader.Load<Texture2D>("tile_images/ice");
            light_getter = Loader.Load<Texture2D>("tile_images/light_getter");
            light_getter_glow = Loader.Load<Texture2D>("tile_images/light_getter_glow");
            light_remover = Loader.Load<Texture2D>("tile_images/light_remover");
            light_giver_glow = Loader.Load<Texture2D>("tile_images/light_giver_glow");
            light_giver = Loader.Load<Texture2D>("tile_images/light_giver");
            // whiter and white both load assets whose names end in -1.
            whiter = Loader.Load<Texture2D>("tile_images/whiter-1");
            button_base = Loader.Load<Texture2D>("tile_images/button_base");
            button_button = Loader.Load<Texture2D>("tile_images/button_button");
            door_holder_l = Loader.Load<Texture2D>("tile_images/door_holder_l");
            door_holder = Loader.Load<Texture2D>("tile_images/door_holder");
            door_l = Loader.Load<Texture2D>("tile_images/door_l");
            door = Loader.Load<Texture2D>("tile_images/door");
            purewhite = Loader.Load<Texture2D>("tile_images/purewhite");
            respawner = Loader.Load<Texture2D>("tile_images/respawner");
            // gradient1 and bar_outline sit at the content root rather than under tile_images.
            gradient1 = Loader.Load<Texture2D>("gradient1");
            bar_outline = Loader.Load<Texture2D>("bar_outline");
            overlay1 = Loader.Load<Texture2D>("tile_images/overlay1");
            overlay1_l = Loader.Load<Texture2D>("tile_images/overlay1_l");
            overlay1_end = Loader.Load<Texture2D>("tile_images/overlay1_end");
            overlay1_l_end = Loader.Load<Texture2D>("tile_images/overlay1_l_end");
            portalholder_l = Loader.Load<Texture2D>("tile_images/portalholder_l");
            portalholder = Loader.Load<Texture2D>("tile_images/portalholder");
            portal_l = Loader.Load<Texture2D>("tile_images/portal_l");
            portal = Loader.Load<Texture2D>("tile_images/portal");
            dark = Loader.Load<Texture2D>("tile_images/dark_1");
            sign = Loader.Load<Texture2D>("tile_images/sign");
            // The jumpblocker field loads the asset named nojump.
            jumpblocker = Loader.Load<Texture2D>("tile_images/nojump");
            fan_l = Loader.Load<Texture2D>("tile_images/fan_l");
            fan = Loader.Load<Texture2D>("tile_images/fan");
            // The fonts load in the middle of the tile textures; nothing here depends on that
            // placement.
            spritefont3 = Loader.Load<SpriteFont>("spritefont3");
            spritefont1 = Loader.Load<SpriteFont>("spritefont1");
            spritefont2 = Loader.Load<SpriteFont>("spritefont2");
            track = Loader.Load<Texture2D>("tile_images/track");
            track_l = Loader.Load<Texture2D>("tile_images/track_l");
            mover = Loader.Load<Texture2D>("tile_images/mover");
            mover_l = Loader.Load<Texture2D>("tile_images/mover_l");
            field = Loader.Load<Texture2D>("tile_images/field");
            field_l = Loader.Load<Texture2D>("tile_images/field_l");
            white = Loader.Load<Texture2D>("tile_images/white-1");
            selector = Loader.Load<Texture2D>("tile_images/selector");

            // The whiteprojector fields load the whitefieldprojector assets.
            whiteprojector = Loader.Load<Texture2D>("tile_images/whitefieldprojector");
            whiteprojector_l = Loader.Load<Texture2D>("tile_images/whitefieldprojector_l");

        }


        
    }
}
