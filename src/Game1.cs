/*
 * Runs a 2D tile platformer on MonoGame: Game1 builds the camera, player, tile map, particles and
 * lights, then each frame reads edge-triggered keys, advances the world, moves lights onto players
 * and forwards level picks to a network client. Drawing goes through render targets: the world is
 * drawn into the lit scene, redrawn as light casters, and both are multiplied by shadow maps from
 * LightManager before the scene is rotated onto the back buffer. Tile draws one 32-pixel cell,
 * with flips by rotation, animation or background art, and Tile_GrappleField is a pulsing field
 * tile.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Lidgren.Network;

namespace platformer01
{
    /// <summary>
    /// The start: creates every part of the game, joins them to the window and runs them each frame.
    /// </summary>
    class Game1 : Game
    {
        /// <summary>
        /// Angle in radians applied to the whole scene in Draw, compared against RotationTypes
        /// values to decide the origin.
        /// </summary>
        public static float Scene_Rotation = RotationTypes.Down;
        /// <summary>
        /// Copied from the preferred back buffer size (1280x720) in Initialize; other code reads
        /// these statics.
        /// </summary>
        public static int window_width;
        public static int window_height;
        public static LevelSelection LevelSelector;
        public static string LevelPath = "Maps/level1.tile";

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        QuadRenderComponent quadRender;

        public Camera camera;
        public Player player;
        public TileManager tileManager;

        /// <summary>
        /// Command-line arguments kept until LoadContent; only a length of exactly three triggers a
        /// connection.
        /// </summary>
        string[] connect;

        KeyboardState currentKeyboard;
        KeyboardState prevKeyboard;

        /// <summary>
        /// Last list item seen from the level selector, compared by reference so a level is sent
        /// once per change.
        /// </summary>
        object selectedLevel;

        /// <summary>
        /// Multiplies what lies in the target by what is drawn, alpha included.
        /// </summary>
        BlendState multiply = new BlendState
        {
            ColorSourceBlend = Blend.DestinationColor,
            ColorDestinationBlend = Blend.Zero,
            AlphaSourceBlend = Blend.DestinationAlpha,
            AlphaDestinationBlend = Blend.Zero
        };

        /// <summary>
        /// args is empty, or IP PORT NAME of a server to join.
        /// </summary>
        public Game1(string[] args)
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
            connect = args;
        }

        protected override void Initialize()
        {
            window_width = graphics.PreferredBackBufferWidth;
            window_height = graphics.PreferredBackBufferHeight;

            Textures.InitTextures(Content);
            ParticleManager.Initiate(Content);
            LineDrawer.Init(GraphicsDevice);

            spriteBatch = new SpriteBatch(GraphicsDevice);
            camera = new Camera();
            player = new Player(Content, window_width, window_height);
            tileManager = new TileManager(Content, player, GraphicsDevice);

            quadRender = new QuadRenderComponent(this);
            Components.Add(quadRender);

            // base.Initialize initializes added components and calls LoadContent, so any network
            // connect happens here, before LightManager and LevelSelector exist.
            base.Initialize();

            LightManager.CreateLightManager(Content, quadRender, spriteBatch, GraphicsDevice);
            LevelSelector = new LevelSelection();
        }

        protected override void LoadContent()
        {
            if (connect.Length == 3)
            {
                // Convert.ToInt32 throws FormatException if the port argument is not a number.
                tileManager.Network_Connect(connect[0], Convert.ToInt32(connect[1]), connect[2]);
                tileManager.network_Lobby = true;
            }
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            tileManager.Network_Disconnect();
            base.OnExiting(sender, args);
        }

        bool Pressed(Keys key)
        {
            // True only on the frame a key goes down; a default KeyboardState has every key up, so
            // a key held at start counts once.
            return currentKeyboard.IsKeyDown(key) && prevKeyboard.IsKeyUp(key);
        }

        protected override void Update(GameTime gameTime)
        {
            currentKeyboard = Keyboard.GetState();

            if (Pressed(Keys.Escape))
            {
                Exit();
            }

            if (Pressed(Keys.F1))
            {
                tileManager.EditMode = !tileManager.EditMode;
                if (tileManager.EditMode)
                {
                    tileManager.ShowOptionsForm();
                }
                else
                {
                    tileManager.HideOptionsForm();
                }
            }

            if (Pressed(Keys.F2))
            {
                tileManager.LoadMap();
            }

            if (Pressed(Keys.F3))
            {
                tileManager.SaveMap();
            }

            // Saved after all key checks so every Pressed call this frame compares against the
            // same previous state.
            prevKeyboard = currentKeyboard;

            player.Update(gameTime, camera);
            tileManager.Update(player, camera);
            // The matrix is rebuilt after player and tiles move, so lights and drawing use this
            // frame's camera position.
            camera.updateMatrix();
            LightManager.Update(camera);

            Network_Client client = tileManager.client;
            foreach (Light light in LightManager.lights)
            {
                if (light.id == "local_player" || (client != null && light.id == client.clientName))
                {
                    // Tiles are 32 pixels, so adding 16 on each axis moves the light from the
                    // top-left corner to the middle of a tile-sized sprite.
                    light.lightPosition = player.pos + new Vector2(16, 16);
                }
                else if (client != null && client.players.ContainsKey(light.id))
                {
                    // Remote players not in the client's dictionary keep their light where it was.
                    light.lightPosition = client.players[light.id].positionLocal + new Vector2(16, 16);
                }
            }

            if (LevelSelector.Visible && LevelSelector.listBox1.SelectedItem != selectedLevel)
            {
                selectedLevel = LevelSelector.listBox1.SelectedItem;
                // A cleared selection is recorded but leaves LevelPath unchanged and sends
                // nothing.
                if (selectedLevel != null)
                {
                    LevelPath = (string)selectedLevel;
                    if (client != null)
                    {
                        client.SendLevel(LevelPath);
                    }
                }
            }

            base.Update(gameTime);
        }

        void DrawWorld(bool casters)
        {
            int xcamera = (int)camera.pos.X;
            int ycamera = (int)camera.pos.Y;

            // FrontToBack sorts by layer depth, so Tile.Layer (0.5 by default) orders tiles
            // against other sprites.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, camera.transform);
            // With casters true only map tiles and network players are drawn; backgrounds, the
            // local player and particles are left out of the shadow-casting pass.
            if (!casters)
            {
                tileManager.DrawBGTiles(spriteBatch, xcamera, ycamera, window_width, window_height);
            }
            tileManager.DrawTiles(spriteBatch, xcamera, ycamera, window_width, window_height);
            if (!casters)
            {
                player.DrawPlayer(spriteBatch);
            }
            tileManager.DrawNetworkPlayers(spriteBatch);
            if (!casters)
            {
                ParticleManager.DrawUpdater(spriteBatch);
            }
            spriteBatch.End();
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.SetRenderTarget(LightManager.Scene);
            GraphicsDevice.Clear(Color.Black);
            DrawWorld(false);

            // With no lights the shadow passes are skipped and the scene is shown unlit.
            if (LightManager.lights.Count > 0)
            {
                // The casters: the tiles and players again, leaving out what lets light through.
                GraphicsDevice.SetRenderTarget(LightManager.SceneDrawer);
                GraphicsDevice.Clear(Color.Transparent);
                // The override is switched on only around the caster pass and back off at once, so
                // the normal pass keeps its usual tile look.
                tileManager.ChangeLightOverride(true);
                DrawWorld(true);
                tileManager.ChangeLightOverride(false);

                // Needs SceneDrawer already filled with casters, so it must follow the caster
                // pass.
                LightManager.CalculateShadows();

                // The casters take the light that reaches them, without their own shadows.
                GraphicsDevice.SetRenderTarget(LightManager.SceneDrawer);
                spriteBatch.Begin(SpriteSortMode.Deferred, multiply);
                spriteBatch.Draw(LightManager.screenShadowsLights, Vector2.Zero, Color.White);
                spriteBatch.End();

                // Darkens the full scene by the shadow map, then draws the separately lit casters
                // over it with ordinary alpha blending, so casters do not sit in their own
                // shadows.
                GraphicsDevice.SetRenderTarget(LightManager.Scene);
                spriteBatch.Begin(SpriteSortMode.Deferred, multiply);
                spriteBatch.Draw(LightManager.screenShadows, Vector2.Zero, Color.White);
                spriteBatch.End();
                spriteBatch.Begin();
                spriteBatch.Draw(LightManager.SceneDrawer, Vector2.Zero, Color.White);
                spriteBatch.End();
            }

            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);

            // Turned about the middle of the screen; sideways, the scene shows window_height across.
            Vector2 centre = new Vector2(window_width / 2, window_height / 2);
            Vector2 origin = centre;
            // For Left or Right the rendered scene is taller than wide, so its centre is (360,
            // 640) rather than (640, 360) at the default size.
            if (Scene_Rotation == RotationTypes.Left || Scene_Rotation == RotationTypes.Right)
            {
                origin = new Vector2(window_height / 2, window_width / 2);
            }

            spriteBatch.Begin();
            spriteBatch.Draw(LightManager.Scene, centre, null, Color.White, Scene_Rotation, origin, 1, SpriteEffects.None, 0);
            if (tileManager.fade_gravity_Enabled)
            {
                // An overlay of black whose strength falls as fade_gravity_length grows: fully
                // black at 0, gone at 32.
                spriteBatch.Draw(Textures.purewhite, new Rectangle(0, 0, window_width, window_height), Color.Black * (1 - tileManager.fade_gravity_length / 32));
            }
            tileManager.DrawHUD(spriteBatch, window_width, window_height);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }

	#region custom_stuff

    /// <summary>
    /// One 32-pixel map cell with flags for collision, grappling, lighting, specials and
    /// attachments that other code reads and sets.
    /// </summary>
    class Tile
    {

        public string rot;
        public bool HasPlayerCollisions = true;
        public bool GrappleCanPassThrough = true;

        public Rectangle tileRect;
        public Texture2D texture;
        /// <summary>
        /// Top-left world position in pixels; SetupRectangle and every draw build their 32x32
        /// rectangles from it.
        /// </summary>
        public Vector2 pos;
        public int type;

       


        public bool TouchingPlayer;

        public Color TileColor = Color.White;
        public bool Grappled;

        /// <summary>
        /// Layer depth for FrontToBack sorting.
        /// </summary>
        public float Layer = 0.5f;

        public bool HasTouchedPlayer;
        public bool UseRotation;

        public bool HasAttachment;
        public string Attachment;

        // animated texture
        public bool IsAnimated;
        public AnimatedTexture textureAnimated;

        public bool option1;

		// lights

		public int base_id;
        /// <summary>
        /// When set, animated tiles draw without advancing their frame.
        /// </summary>
        public bool lightoverride;

        /// <summary>
        /// Selects the background art in DrawBackgrounds: 1 to 4 map to textures, any other value
        /// draws nothing.
        /// </summary>
        public int bgtextureindex;

        // Special :

        public string Special_SignText;
        public string Special_SignTextTitle;

        public bool PlayerInSpecialRect;
        public Rectangle tileSpecialRect;

        public bool Special_DrawSignText;

        public int Special_PortalID;

        public string Special_FunctionRot;

        public string Special_Liquid_Type;
        public int Special_Type_Index;


        // attachments adv

        // ~ common ~
        public Vector2 Attachment_Pos;
        public Texture2D Attachment_Texture;
        public Color Attachment_Color;
        public Vector2 Attachment_Velcoity;

        // ~ cart ~
        public bool Attachment_cartPlayerRiding;
        public bool Attachment_button_once;

        // tile modifiling engine
        // ~ 1 ~

        public Color TileColorModified;
        public Color TileColorModifiedDisplay;
        public string Attachment_button_status;

        public Tile(Vector2 pos1)
        {
            pos = pos1;
            // A virtual call from the constructor, so a subclass override runs before the subclass
            // constructor body.
            SetupRectangle();
        }

        public void DrawBackgrounds(SpriteBatch spriteBatch)
        {

            Texture2D use_texture = null;

            if (bgtextureindex == 1)
            {
                use_texture = Textures.back_x;
            }

            if (bgtextureindex == 2)
            {
                use_texture = Textures.back_x_medium;
            }

            if (bgtextureindex == 3)
            {
                use_texture = Textures.back_x_dark;
            }

            if (bgtextureindex == 4)
            {
                use_texture = Textures.back_d_window;
            }

            if (use_texture != null)
            {
                spriteBatch.Draw(use_texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), Color.White);
            }



        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {

            if (!IsAnimated)
            {
                // Without rotation the rot string is ignored and the texture is drawn unflipped.
                if (!UseRotation)
                {
                    spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.None, Layer);
                }

                if (UseRotation)
                {
                    // "up" and "right" share the unflipped texture; "down" flips vertically,
                    // "left" horizontally, and any other value draws nothing.
                    if (rot == "up" || rot == "right")
                    {
                        spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.None, Layer);
                    }

                    if (rot == "down")
                    {
                        spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.FlipVertically, Layer);
                    }

                    if (rot == "left")
                    {
                        spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 32, 32), null, TileColor, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, Layer);
                    }
                }
            }
            else
            {
                // Keeps a second drawing in the same frame, such as the light caster pass, from
                // stepping the animation twice.
                if (!lightoverride)
                {
                    textureAnimated.Update();
                }
                // Animated tiles use Color.White, so TileColor does not tint them.
                textureAnimated.Draw(spriteBatch, pos, 0, Vector2.Zero, Color.White);
            }
        }

        public virtual void SetupRectangle()
        {
            tileRect = new Rectangle((int)pos.X, (int)pos.Y, 32, 32);
        }

        public virtual void Actions1()
        {
        }

        public virtual void Actions2()
        {
        }
    }

    /// <summary>
    /// Non-colliding field that blocks the grapple, drawn several times over itself so its
    /// translucent tint builds up.
    /// </summary>
    class Tile_GrappleField : Tile
    {
        /// <summary>
        /// Number of stacked draws per frame, truncated to int.
        /// </summary>
        private float strength;
        private bool is_full;

        public Tile_GrappleField(Vector2 pos1, string rotation)
            : base(pos1)
        {

            UseRotation = true;
            rot = rotation;

            // Type code 2 marks this tile kind.
            type = 2;

            GrappleCanPassThrough = false;
			
			int red		=	255;
			int blue	=	255;
			int green	=	0;
			int powered	=	50;

            // With these values the arguments are (50, 50, -205, 50); the Color int constructor
            // clamps, giving red 50, green 50, blue 0, alpha 50.
            TileColor = new Color((powered - (255 - red)), (powered - (255 - blue)), (powered - (255 - green)), powered);
            HasPlayerCollisions = false;

            // The hit box is 20 pixels across, inset by 6 on each side (6 + 20 + 6 = 32), along
            // the field's direction.
            if (rot == "up" || rot == "down")
            {
                texture = Textures.field;
                tileRect = new Rectangle((int)pos.X + 6, (int)pos.Y, 20, 32);
            }

            // A rotation other than the four names leaves texture null and tileRect at its
            // default.
            if (rot == "left" || rot == "right")
            {
                texture = Textures.field_l;
                tileRect = new Rectangle((int)pos.X, (int)pos.Y + 6, 32, 20);
            }

        }

        /// <summary>
        /// Left empty so the base constructor does not replace the narrow rectangle the constructor
        /// builds.
        /// </summary>
        public override void SetupRectangle()
        {
            
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // Strength climbs by 0.25 per frame from 0 to 6 over 24 frames; after that it
            // alternates between 6 and 5.75, so 5 or 6 copies are drawn.
            if (this.strength < 6f && is_full == false)
            {
                this.strength += 0.25f;
            }
            else
            {
                is_full = true;
            }

            if (is_full == true)
            {
                this.strength -= 0.25f;

                if (this.strength < 8)
                {
                    is_full = false;
                }
            }

            // Each pass draws the same translucent texture at the same spot, so more passes give a
            // stronger colour.
            for (int i = 0; i < (int)this.strength; i++)
            {
                base.Draw(spriteBatch);
            }

        }



    }

    #endregion


}
