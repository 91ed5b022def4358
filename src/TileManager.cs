/*
 * Keeps a whole level as a flat grid of tiles and runs its editor, its physics reactions and its
 * multiplayer syncing. It loads and saves that grid as delimited text and listens for console
 * commands on a background thread. Each frame, Update resolves player collisions, applies the
 * special effects of each tile type, applies door and game-start messages from the network client,
 * then handles grapple hits, editor mouse and keyboard input, and tile colour fades. DrawBGTiles,
 * DrawTiles, DrawHUD and DrawNetworkPlayers render the result. A tile's array index is both its
 * grid coordinate and the key of its network button, so the array's order must stay fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Threading;


namespace platformer01
{
  class TileManager
  {

    ContentManager Loader;
    /// <summary>
    /// Holds tileX * tileY tiles, filled column by column: index = column * tileY + row. Neighbours
    /// at i - 1 and i + 1 are the tiles above and below, and i - tileY and i + tileY are left and
    /// right. For example, the tile at (64, 96) with 32-pixel spacing is column 2, row 3, index 2 *
    /// 128 + 3 = 259.
    /// </summary>
    Tile[] tiles;

    int NumberOfTilesBg = 5;

    /// <summary>
    /// Matches the tile type codes 1 to 22, the length of tileNames and the range that scrolling
    /// wraps over.
    /// </summary>
    int NumberOfTiles = 22;

    /// <summary>
    /// The grid is 128 by 128, so the array always has 16384 entries.
    /// </summary>
    int tileX = 128;
    int tileY = 128;
    /// <summary>
    /// Spacing used when the grid is first built and the side of the square each tile covers for
    /// editor hit tests. Update resets it every frame to 32 * tileSizeMultiplier.
    /// </summary>
    int tileSize = 32;

    /// <summary>
    /// Read from the options form each frame. It scales the editing brush and the selector frame; 2
    /// makes each click cover a 2 by 2 block.
    /// </summary>
    int tileSizeMultiplier = 2;

    bool selectorState = true;
    Vector2 selectorLocation = new Vector2();

    /// <summary>
    /// Rotation word ("up", "right", "down" or "left") handed to newly placed tiles.
    /// previewRotation holds the same choice in radians for drawing.
    /// </summary>
    string tileRotation = "up";

    /// <summary>
    /// Toggled by the console "menu" command; DrawHUD shows the tile and background pickers only
    /// while this and EditMode are set.
    /// </summary>
    bool tileMenu = true;

    StreamWriter writer;
    StreamReader reader;

    /// <summary>
    /// Replaced by the client's chat array in DrawHUD, so whatever length the client uses is what
    /// gets drawn.
    /// </summary>
    string[] chat = new string[7];

    GameOptions Options;

    /// <summary>
    /// prevState is only advanced inside edit mode and feeds the middle-click edge test and the
    /// scroll delta.
    /// </summary>
    MouseState currentState;
    MouseState prevState;

    /// <summary>
    /// Compared against the previous frame so that E, R, T and Enter act once per press instead of
    /// every frame they are held.
    /// </summary>
    KeyboardState currentKeyboard;
    KeyboardState prevKeyboard;

    /// <summary>
    /// Width of the chat history panel. It is updated after the panel is drawn, so the panel uses
    /// the width measured on the previous call.
    /// </summary>
    int chatboxsize = 192;

    string textToSend = "";

    /// <summary>
    /// IsColliding writes the push-out vector into normal as a side effect, and the collision loops
    /// read it straight after the call. collisionDist is cleared before every tile.
    /// </summary>
    Vector2 collisionDist = new Vector2();
    Vector2 normal = new Vector2();

    Player player1;
    /// <summary>
    /// Scratch rectangle for SimpleTileCollisionReturn; only tiles without an attachment ever write
    /// it.
    /// </summary>
    Rectangle rect3;

    /// <summary>
    /// Whether newly placed track carts carry a cart. E toggles it.
    /// </summary>
    bool option1 = false;

    /// <summary>
    /// One-based selection that equals the tile type code placed on click; menu row i selects i +
    /// 1.
    /// </summary>
    int tileSelectionNumber = 1;

    /// <summary>
    /// Cycles 0 to 3 for up, right, down, left on middle click. SwitcherArrowsMM records that the
    /// middle button, not an arrow key, last set the rotation.
    /// </summary>
    int tileRotationSwitcher = 0;
    float previewRotation = 0f;
    bool SwitcherArrowsMM = false;

    /// <summary>
    /// 0, 1 or 2 for water, acid or speed liquid. It cycles on E together with option1.
    /// </summary>
    int LiquidSwitcher = 0;

    //for console input
    string input;
    /// <summary>
    /// Index is the tile type code minus one. tileNamesBg index is the background texture index
    /// stored on tiles.
    /// </summary>
    string[] tileNames;
    string[] tileNamesBg;

    public bool EditMode = false;

    /// <summary>
    /// Null when offline. Most tile behaviours branch on this to choose between local state changes
    /// and network messages.
    /// </summary>
    public Network_Client client;

    Vector2 tileNamesPos = new Vector2();
    Vector2 tileNamesBgPos = new Vector2();
    /// <summary>
    /// menuRectDisplay is in screen space for drawing. menuRect and menuRectBg add the camera
    /// offset so MouseFunctions can compare them with its world-space mouse rectangle. They hold
    /// the values from the last DrawHUD call.
    /// </summary>
    Rectangle menuRectDisplay = new Rectangle();

    Rectangle menuRect = new Rectangle();
    Rectangle menuRectBg = new Rectangle();

    /// <summary>
    /// Frame counter wrapping from 40 back to 0; the chat caret shows while it is below 20.
    /// </summary>
    int blinker = 0;

    /// <summary>
    /// chatTshit blocks text capture until T is released, so the T that opened the chat is not
    /// typed into it.
    /// </summary>
    public bool ChatEnabled;
    bool chatTshit = false;

    /// <summary>
    /// Preview texture picked in DrawTiles and reused by the HUD icon in DrawHUD.
    /// </summary>
    Texture2D tempTexture;

    string DisplayString = "";

    /// <summary>
    /// Per-pass flags that SpecialTileFunctions clears at its start and sets when the player
    /// overlaps liquid or a death field.
    /// </summary>
    bool Liquid_Set = false;
    bool Dead = false;

    /// <summary>
    /// Camera position captured in Update so the mouse can be mapped into world space.
    /// </summary>
    int xcamera;
    int ycamera;

    public bool lightoverride = false;

    public bool network_Lobby = false;

    /// <summary>
    /// send records that another pressed network button shares the door's base id, which keeps the
    /// door open. sendbase is the base id of the door being released.
    /// </summary>
    bool send = false;
    int sendbase;

    /// <summary>
    /// fade_gravity_length is the distance to the nearest-checked gravity tile within 32 pixels.
    /// fade_gravity_Enabled says whether any such tile was found this pass.
    /// </summary>
    public float fade_gravity_length;
    public bool fade_gravity_Enabled = false;
    bool fadeSet = false;

    /// <summary>
    /// Background texture index picked in the background menu and applied by shift-left-click.
    /// </summary>
    public int currentTileBgIndex = 0;

    /// <summary>
    /// The player's collision box for the current scene rotation, rebuilt by GetPlayerRects.
    /// </summary>
    Rectangle rect1 = new Rectangle();

    bool moveSlide_Set = false;

    /// <summary>
    /// player1 must be assigned before InitiateOtherThings, because loading the startup level ends
    /// in RespawnPlayer, which moves the player.
    /// </summary>
    public TileManager(ContentManager ContentManager, Player player, GraphicsDevice device)
    {

      player1 = player;

      this.Loader = ContentManager;

      InitiateTiles();

      InitiateOtherThings();

    }

    //initiate shit
    void InitiateOtherThings()
    {
      // Loads the startup level. A missing file makes StreamReader throw, so construction fails.
      ReadWorldFromFile("menu.tile");

      // Marked as background so the blocking ReadLine does not keep the process alive after the
      // game exits. The thread calls straight into tiles and player1.
      Thread consoleThread = new Thread(consoleinput);
      consoleThread.IsBackground = true;
      consoleThread.Start();

      // Options has to exist before the first Update, which reads its numeric field, and before
      // any save or load dialog.
      Options = new GameOptions();

      tempTexture = Textures.selector;

      DisplayString = "";

    }

    public void ShowOptionsForm()
    {
      Options.Show();
      // Focuses a group box on the form after showing it.
      Options.groupBox2.Focus();
    }

    public void HideOptionsForm()
    {
      Options.Hide();
    }

    //console input
    void consoleinput()
    {
      // Handles one command per line until ReadLine returns null at end of input. Several checks
      // use Contains, so a line can trigger more than one command.
      while (true)
      {

      
      input = Console.ReadLine();
      if (input == null)
      {
        return;
      }

      if(input == "help"){
          Console.WriteLine("Commands:");
          Console.WriteLine("help * shows this screen");
          Console.WriteLine("savelevel -filename *saves a level");
          Console.WriteLine("noclip * toggles player noclip");
          Console.WriteLine("menu *toggles / shows the tile menu picker");
          Console.WriteLine("door-open/close-baseid *closes/opens a door(s)");
      }
      if(input.Contains("savelevel")){
             string delImStr = "-";
       // Splits on '-'. For example, "savelevel -level1.tile" gives "savelevel " and
       // "level1.tile". A name that itself contains '-' is cut at that character, and a missing
       // part throws IndexOutOfRange, which the catch reports.
       string[] fileNameTBS = input.Split(delImStr.ToCharArray());
       try
       {
        WriteWorldToFile(fileNameTBS[1]);
        Console.WriteLine("writing level data to file '" + fileNameTBS[1] + "'");
       }
       catch
       {
         Console.WriteLine("Invalid input(format: savelevel -filename)");
       }

      }
      if(input == "menu"){
        tileMenu = !tileMenu;
        Console.WriteLine("Menu: " + tileMenu);
      }
      if(input =="noclip"){
        player1.NoClip = !player1.NoClip;
        Console.WriteLine("Noclip: " + player1.NoClip);
      }
      if(input.Contains("door")){

            string delImStr = "-";
       // Expects "door-open-3" or "door-close-3", which splits into "door", the action and the
       // base id.
       string[] doorData = input.Split(delImStr.ToCharArray());

       try
       {
       for(int z =0;z<tiles.Length;z++)
       {
         // The id is parsed only after the door test succeeds. With no doors in the level, a bad
         // id is never parsed and nothing is reported. Every door sharing the base id is switched.
         if(tiles[z].Attachment=="door" && tiles[z].base_id == Convert.ToInt32(doorData[2])) {
           if(doorData[1] == "open"){
             tiles[z].Actions1();
           }
           if(doorData[1] == "close") {
             tiles[z].Actions2();
           }
         

         }



       }
       }
       catch
       {
         Console.WriteLine("Invalid input(format: door-open/close-baseid)");
       }



      }
      }
    }



    //load save tiles shit
    public void LoadMap()
    {
      // Loads only when the dialog returns OK.
      if (Options.openFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
      {
        return;
      }
      try
      {
        // ReadWorldFromFile resets the grid to air first, so a parse error partway through leaves
        // the tiles read so far plus air, then shows the message.
        ReadWorldFromFile(Options.openFileDialog1.FileName);
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show("Could not load the level: " + e.Message);
      }
       
    }

    public void SaveMap()
    {
      // Writes whenever FileName is non-empty; the dialog's result is not checked.
      Options.saveFileDialog1.ShowDialog();
      if (Options.saveFileDialog1.FileName != "")
      {
        WriteWorldToFile(Options.saveFileDialog1.FileName);

      }
    }

   //network
   public void Network_Disconnect()
   {
      if (client != null)
      {
        client.Disconnect();
      }
   }
    public void Network_Connect(string ip,int port,string name) { 
       // Creating the client and rebuilding buttons must happen together, because button state is
       // keyed by tile index in the current grid.
       client = new Network_Client(this.Loader,ip,port,name);

       Load_MP_Buttons();

  }

    public void Load_MP_Buttons() {

      // Adds one network button for each button tile (type 16), keyed by its array index and
      // starting in the "u" state. client must already be set.
      for (int i = 0; i < tiles.Length; i = i + 1)
      {
        if (tiles[i].type == 16)
        {
          client.buttons[i] = new Network_Button();
          client.buttons[i].base_id = tiles[i].base_id;
          client.buttons[i].state = "u";
        }
      }

    }

    void WriteWorldToFile(string filename)
    {
      writer = new StreamWriter(filename);
      for (int i = 0; i < tiles.Length; i++)
      {
        // One record per tile in array order: 18 '/'-separated fields (position X and Y, type,
        // rotation, cart flag, sign title and text, portal id, liquid type index, function
        // rotation, base id, two RGB colours, background index), ended by '*'. Sign text therefore
        // must not contain '/' or '*'.
        writer.WriteLine(tiles[i].pos.X + "/" + tiles[i].pos.Y + "/" + tiles[i].type + "/" + tiles[i].rot + "/" + tiles[i].HasAttachment + "/" + tiles[i].Special_SignTextTitle + "/" + tiles[i].Special_SignText + "/" + tiles[i].Special_PortalID + "/" + tiles[i].Special_Type_Index + "/" + tiles[i].Special_FunctionRot + "/" + tiles[i].base_id + "/" + tiles[i].TileColorModified.R + "/" + tiles[i].TileColorModified.G + "/" + tiles[i].TileColorModified.B + "/" + tiles[i].TileColorModifiedDisplay.R + "/" + tiles[i].TileColorModifiedDisplay.G + "/" + tiles[i].TileColorModifiedDisplay.B + "/" + tiles[i].bgtextureindex + "*");
      }
      writer.Close();

    }

    public void ReadWorldFromFile(string filename)
    {
      // Clears the grid to air so that records the file lacks leave empty tiles. The grid is
      // rebuilt with the current tileSize, which Update may already have scaled.
      InitiateTiles();

      string delIm = "*";
      string secDelim = "/";

      reader = new StreamReader(filename);

      string texts = reader.ReadToEnd();
      reader.Close();

      // Splitting on '*' leaves one last piece after the final record, which the loop bound skips.
      // Every record after the first begins with the line break WriteLine added.
      string[] createTiles = texts.Split(delIm.ToCharArray());

      // Record i goes into tiles[i], so record order must match the grid layout for neighbour
      // lookups and button keys to work.
      for (int i = 0; i < createTiles.Length - 1; i++)
      {

        string[] properties = createTiles[i].Split(secDelim.ToCharArray());

        // Convert.ToInt32 accepts the leading line break as whitespace, so records after the first
        // still parse.
        int tileType = Convert.ToInt32(properties[2]);
        string tileRot = properties[3];

        // Field indices per type: 3 is rotation, 4 the cart flag, 5 and 6 sign text, 7 portal id,
        // 8 liquid type, 9 pusher direction, 10 door or button base id, 11 to 16 the two colours.
        // An unknown type code leaves the air tile from the reset in place.
        switch (tileType)
        {
          case (0):
            tiles[i] = new Tile_Air(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          case (1):
            tiles[i] = new Tile_White(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          case (2):
            tiles[i] = new Tile_GrappleField(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;
          case (3):
            tiles[i] = new Tile_WhiteProjector(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;
          case (4):
            tiles[i] = new Tile_TrackCart(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), Convert.ToBoolean(properties[4]), tileRot);
            break;
          case (5):
            tiles[i] = new Tile_Fan(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;
          case (6):
            tiles[i] = new Tile_JumpBlocker(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;
          case (7):
            tiles[i] = new Tile_Sign(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), properties[5], properties[6]);
            break;
          case (8):
            tiles[i] = new Tile_Dark(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          case (9):
            tiles[i] = new Tile_Portal(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot, Convert.ToInt32(properties[7]));
            break;
          case (10):
            tiles[i] = new Tile_PortalHolder(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;
          case (11):
            tiles[i] = new Tile_Pusher(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot, properties[9]);
            break;
          case (12):
            tiles[i] = new Tile_DeathField(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;
          case (13):
            tiles[i] = new Tile_Respawner(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          //special
          case (14):
            // Field 8 picks the liquid: 0 water, 1 acid, 2 speed.
            tiles[i] = LiquidSelector(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), Convert.ToInt32(properties[8]));
            break;
          case (15):
            tiles[i] = new Tile_Door(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), Convert.ToInt32(properties[10]), tileRot);
            break;
          case (16):
            tiles[i] = new Tile_Button(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), Convert.ToInt32(properties[10]));
            break;
          case (17):
            tiles[i] = new Tile_Whiter(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          case (18):
            tiles[i] = new Tile_LightGiver(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), new Color(Convert.ToInt32(properties[11]), Convert.ToInt32(properties[12]), Convert.ToInt32(properties[13])), new Color(Convert.ToInt32(properties[14]), Convert.ToInt32(properties[15]), Convert.ToInt32(properties[16])));
            break;
          case (19):
            tiles[i] = new Tile_LightRemover(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          case (20):
            tiles[i] = new Tile_LightGetter(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), new Color(Convert.ToInt32(properties[11]), Convert.ToInt32(properties[12]), Convert.ToInt32(properties[13])), new Color(Convert.ToInt32(properties[14]), Convert.ToInt32(properties[15]), Convert.ToInt32(properties[16])));
            break;
          case (21):
            tiles[i] = new Tile_Ice(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])));
            break;
          case (22):
            tiles[i] = new Tile_Gravity(new Vector2(Convert.ToInt32(properties[0]), Convert.ToInt32(properties[1])), tileRot);
            break;


        }
        // Applied after the switch, so even a tile left as air keeps the background stored in its
        // record.
        tiles[i].bgtextureindex = Convert.ToInt32(properties[17]);

      }

      // Pusher chains are re-oriented first, then the player is moved to the level's respawner.
      TileChanges();

      RespawnPlayer();

    }

    void RespawnPlayer()
    {
      // Uses the first respawner (type 13) in array order: leftmost column first, then top to
      // bottom. Without one the player is left untouched.
      for (int i = 0; i < tiles.Length; i++)
      {
        if (tiles[i].type == 13)
        {
          if (client != null)
          {
            // The reset is announced before the local state changes.
            client.SendPlayerResetMessage();
          }

          player1.CurrentEffect = "clean";
          player1.ResetGrapple();
          player1.pos = new Vector2((int)tiles[i].pos.X, (int)tiles[i].pos.Y);
          // 128 is full health; DrawHUD draws the health bar that many pixels wide.
          player1.Health = 128;
          player1.velocity = new Vector2(0, 0);
          player1.moveSpeed = 4;

          // Respawning always restores normal downward gravity and broadcasts it.
          Game1.Scene_Rotation = RotationTypes.Down;

          if (client != null)
          {
            client.SendPlayerRotation(RotationTypes.Down);
          }

          break;
        }
      }



    }


    public void GetPlayerRects()
    {
      // Upright rotations use a 16-by-32 box inset 8 pixels horizontally; sideways rotations use
      // 32-by-16 inset 8 vertically. For a player at (100, 200) with downward gravity the box is
      // (108, 200, 16, 32).
      if (Game1.Scene_Rotation == RotationTypes.Down)
      {
        rect1 = new Rectangle((int)player1.pos.X + 8, (int)player1.pos.Y, 16, 32);
      }
      if (Game1.Scene_Rotation == RotationTypes.Up)
      {

        rect1 = new Rectangle((int)player1.pos.X + 8, (int)player1.pos.Y, 16, 32);
      }
      if (Game1.Scene_Rotation == RotationTypes.Left)
      {

        rect1 = new Rectangle((int)player1.pos.X, (int)player1.pos.Y + 8, 32, 16);
      }
      if (Game1.Scene_Rotation == RotationTypes.Right)
      {


        rect1 = new Rectangle((int)player1.pos.X, (int)player1.pos.Y + 8, 32, 16);
      }


    }

    private bool IsColliding(Rectangle body1, Rectangle body2)
    {
      // Cleared first so a miss leaves no stale push from an earlier test.
      normal = Vector2.Zero;

      // Width / 2 is integer division, so odd sizes round the centre down.
      Vector2 center1 = new Vector2((body1.X + body1.Width / 2), (body1.Y + body1.Height / 2));
      Vector2 center2 = new Vector2((body2.X + body2.Width / 2), (body2.Y + body2.Height / 2));

      Vector2 distanceVect = center1 - center2;

      Vector2 minDistance;

      float sumHalfWidth = (body1.Width + body2.Width) / 2.0f;
      float sumHalfHeight = (body1.Height + body2.Height) / 2.0f;

      minDistance.X = distanceVect.X < 0 ? -distanceVect.X : distanceVect.X;
      minDistance.Y = distanceVect.Y < 0 ? -distanceVect.Y : distanceVect.Y;

      // Boxes overlap when the centre gap is under the half-size sum on both axes. Example:
      // centres (16, 16) and (16, 36) with sizes 16x32 and 32x32 give gaps 0 and 20 against sums
      // 24 and 32, so they overlap.
      if (minDistance.X < sumHalfWidth && minDistance.Y < sumHalfHeight)
      {
        float depth_X = sumHalfWidth - minDistance.X;
        float depth_Y = sumHalfHeight - minDistance.Y;

        // Pushes out along the shallower axis, away from body2. In the example, depth X is 24 and
        // depth Y is 12, so normal becomes (0, -12) and body1 moves up 12.
        if (depth_X < depth_Y) normal.X = distanceVect.X > 0 ? depth_X : -depth_X;
        else normal.Y = distanceVect.Y > 0 ? depth_Y : -depth_Y;

        return true;
      }

      return false;

    }


    #region SpecialTileFunctions

    void collisionsPlayer()
    {
      // Pushes the player out of every solid tile in forward array order. Each push moves the
      // player before the next tile is tested, so the order decides which overlap is resolved
      // first.
      player1.Colliding = false;
      for (int i = 0; i < tiles.Length; i++)
      {

        collisionDist = Vector2.Zero;

        // Rebuilt for every tile because the previous push may have moved the player.
        GetPlayerRects();

        Rectangle tileRect = tiles[i].tileRect;


        // Air and tiles with player collisions switched off are skipped. Under noclip no
        // TouchingPlayer flag is updated, so flags keep their last value.
        if (tiles[i].type != 0 && tiles[i].HasPlayerCollisions)
        {
          if (player1.NoClip == false)
          {
            if (IsColliding(rect1, tileRect) == true)
            {
              player1.currentTileRect = tiles[i].tileRect;
              player1.currentTileRectI = i;

              // The tile type 6 sets CanJump false; any other collided tile sets it true. The last
              // collided tile in loop order decides.
              if (tiles[i].type == 6)
              {
                player1.CanJump = false;
              }
              else
              {
                player1.CanJump = true;
              }

              // TouchingPlayer drives button presses, ice sliding, grapple tracking and wall
              // colour fading later in the frame.
              tiles[i].TouchingPlayer = true;

              player1.Colliding = true;

              if (normal.Length() > collisionDist.Length())
              {
                collisionDist = normal;
              }
              // With collisionDist cleared per tile, this adds the full normal of the current
              // tile.
              player1.pos += collisionDist;

            }
            else
            {
              tiles[i].TouchingPlayer = false;
            }
          }
        }


      }


      // Second pass for tiles with a door attachment, tested against tileSpecialRect. It does not
      // change currentTileRect or CanJump.
      for (int i = 0; i < tiles.Length; i++)
      {



        if (tiles[i].Attachment == "door")
        {

          collisionDist = Vector2.Zero;

          GetPlayerRects();

          Rectangle tileRect = tiles[i].tileSpecialRect;


          if (tiles[i].type != 0 && tiles[i].HasPlayerCollisions)
          {
            if (player1.NoClip == false)
            {
              if (IsColliding(rect1, tileRect) == true)
              {
                if (tiles[i].type == 6)
                {
                  tiles[i].TouchingPlayer = true;
                }

                player1.Colliding = true;

                if (normal.Length() > collisionDist.Length())
                {
                  collisionDist = normal;
                }
                player1.pos += collisionDist;

              }
              else
              {
                tiles[i].TouchingPlayer = false;
              }
            }
          }

        }


      }

    }


    /// <summary>
    /// Same as collisionsPlayer but walks the main pass from the last index to the first. Update
    /// uses it for up and right gravity so overlaps resolve in the opposite order. The door pass is
    /// still forward.
    /// </summary>
    void collisionsPlayerReversed()
    {
      player1.Colliding = false;
      for (int i = tiles.Length - 1; i >= 0; i--)
      {

        collisionDist = Vector2.Zero;

        GetPlayerRects();

        Rectangle tileRect = tiles[i].tileRect;


        if (tiles[i].type != 0 && tiles[i].HasPlayerCollisions)
        {
          if (player1.NoClip == false)
          {
            if (IsColliding(rect1, tileRect) == true)
            {
              player1.currentTileRect = tiles[i].tileRect;
              player1.currentTileRectI = i;

              if (tiles[i].type == 6)
              {
                player1.CanJump = false;
              }
              else
              {
                player1.CanJump = true;
              }

              tiles[i].TouchingPlayer = true;

              player1.Colliding = true;

              if (normal.Length() > collisionDist.Length())
              {
                collisionDist = normal;
              }
              player1.pos += collisionDist;

            }
            else
            {
              tiles[i].TouchingPlayer = false;
            }
          }
        }


      }

      for (int i = 0; i < tiles.Length; i++)
      {



        if (tiles[i].Attachment == "door")
        {

          collisionDist = Vector2.Zero;

          GetPlayerRects();

          Rectangle tileRect = tiles[i].tileSpecialRect;


          if (tiles[i].type != 0 && tiles[i].HasPlayerCollisions)
          {
            if (player1.NoClip == false)
            {
              if (IsColliding(rect1, tileRect) == true)
              {
                if (tiles[i].type == 6)
                {
                  tiles[i].TouchingPlayer = true;
                }

                player1.Colliding = true;

                if (normal.Length() > collisionDist.Length())
                {
                  collisionDist = normal;
                }
                player1.pos += collisionDist;

              }
              else
              {
                tiles[i].TouchingPlayer = false;
              }
            }
          }

        }


      }


    }

    /// <summary>
    /// While the grapple is flying, its 2-by-2 tip is tested against every tile except air and the
    /// types 4, 7, 9, 11 and 13. After that, each tile's grapple flags are reconciled with the
    /// player's grapple state.
    /// </summary>
    void collisionsGrapple()
    {
      if (player1.grappleIsFired)
      {
        for (int i = 0; i < tiles.Length; i++)
        {
          if (tiles[i].type != 0 && tiles[i].type != 4 && tiles[i].type != 7 && tiles[i].type != 11 && tiles[i].type != 9 && tiles[i].type != 13)
          {

            Rectangle rect2 = new Rectangle((int)player1.grapplePos.X, (int)player1.grapplePos.Y, 2, 2);


            Rectangle tileRect = tiles[i].tileRect;


            if (tileRect.Intersects(rect2))
            {

              // Tiles with GrappleCanPassThrough set take the grapple and hold it. Any other tile
              // hit by the tip cancels the grapple.
              if (tiles[i].GrappleCanPassThrough)
              {

                if (tiles[i].type == 4 && tiles[i].HasAttachment == false)
                {
                  break;
                }


                tiles[i].Grappled = true;
                player1.grappleIsAttached = true;
                player1.grappleVisible = false;

              }
              else
              {
                tiles[i].Grappled = false;
                player1.ResetGrapple();

              }

            }
            else
            {
              tiles[i].Grappled = false;
            }
          }
        }
      }


      // playerAndGrapple is set while the player stands on the tile they are grappled to. It is
      // cleared once that tile loses its grapple.
      for (int i = 0; i < tiles.Length; i++)
      {
        if (tiles[i].type != 0)
        {
          if (tiles[i].TouchingPlayer && tiles[i].Grappled)
          {
            player1.playerAndGrapple = true;
            tiles[i].HasTouchedPlayer = true;
          }
          if (tiles[i].HasTouchedPlayer && !tiles[i].Grappled)
          {
            player1.playerAndGrapple = false;
            tiles[i].HasTouchedPlayer = false;
          }
        }
        // After a grapple reset, every tile still marked grappled is released and the reset is
        // repeated.
        if (player1.GrappleHasBeenReset)
        {
          if (tiles[i].Grappled)
          {
            tiles[i].Grappled = false;
            player1.ResetGrapple();
          }
        }
        if(player1.grappleIsAttached == false)
        {
          if(tiles[i].Grappled == true)
          {
            tiles[i].Grappled = false;
          }
        }
      }



    }

    /// <summary>
    /// Runs each tile type's effect on the player, in array order, and syncs doors, buttons and
    /// lights. Flags that have to hold across the whole pass are cleared first and copied into the
    /// player or public fields at the end.
    /// </summary>
    void SpecialTileFunctions()
    {

      moveSlide_Set = false;


      Liquid_Set = false;

      Dead = false;

      send = false;

      fadeSet = false;
      
      for (int i = 0; i < tiles.Length; i++)
      {

        // A cart reverses when the last tile it overlaps that has no attachment is not track (type
        // 4). A rider is carried by the cart's X velocity, with the move-speed override set to 2.
        if (tiles[i].HasAttachment && tiles[i].Attachment == "cart")
        {
          Tile tempcol = SimpleTileCollisionReturn(tiles[i].tileRect);

          if (tempcol != null)
          {
            if (tempcol.type != 4)
            {
              tiles[i].Attachment_Velcoity = -tiles[i].Attachment_Velcoity;
            }

          }


          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {

            player1.pos.X += tiles[i].Attachment_Velcoity.X;

            player1.over_ride_moveSpeed = 2;

            tiles[i].Attachment_cartPlayerRiding = true;
            player1.IsOnCart = true;
          }

          // Only the cart the player was riding clears the riding state. Other carts the player is
          // not on leave it alone.
          if (!player1.playerRect.Intersects(tiles[i].tileSpecialRect) && player1.IsOnCart == true)
          {

            if (tiles[i].Attachment_cartPlayerRiding)
            {
              player1.over_ride_moveSpeed = 0;
              player1.IsOnCart = false;

              tiles[i].Attachment_cartPlayerRiding = false;
            }
          }


        }



        // Fans push along their rotation while the player is inside their area. Vertical pushes
        // add 0.65 per frame until speed passes 12; for example, -11.8 becomes -12.45 and then
        // stops growing.
        if (tiles[i].type == 5)
        {

          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {


            string type = tiles[i].rot;

            if (type == "up")
            {
              if (player1.velocity.Y > -12)
              {
                player1.velocity.Y -= 0.65f;
              }
            }
            if (type == "down")
            {
              if (player1.velocity.Y < 12)
              {
                player1.velocity.Y += 0.65f;
              }
            }
            if (type == "left")
            {

              // Horizontal fan pushes add 0.5 per frame. Against a surface they are held to a
              // speed of 2; in the air they have no limit.
              if (player1.Colliding)
              {
                if (player1.velocity.X > -2)
                {
                  player1.velocity.X -= 0.5f;
                }

              }
              else
              {
                player1.velocity.X -= 0.5f;

                if (player1.Colliding)
                {
                  player1.velocity.X = 0;
                }

              }

            }
            if (type == "right")
            {
              if (player1.Colliding)
              {
                if (player1.velocity.X < 2)
                {
                  player1.velocity.X += 0.5f;
                }
              }
              else
              {
                player1.velocity.X += 0.5f;

                if (player1.Colliding)
                {
                  player1.velocity.X = 0;
                }

              }

            }

          }

        }
        if (tiles[i].type == 7)
        {
          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {
            tiles[i].Special_DrawSignText = true;
          }
          else
          {
            tiles[i].Special_DrawSignText = false;
          }

        }
        // On entering a portal, the player moves to the first other tile with the same portal id
        // and velocity is remapped by the pair of rotations. Only the first match is used.
        if (tiles[i].type == 9)
        {
          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {
            for (int j = 0; j < tiles.Length; j++)
            {
              if (tiles[i] == tiles[j])
              {
              }
              else
              {
                if (tiles[i].Special_PortalID == tiles[j].Special_PortalID)
                {
                  // For example, entering a "down" portal while falling at Y speed 6 and leaving a
                  // "right" one sets X speed to -6, leaving Y as it was.
                  if (tiles[i].rot == "down" && tiles[j].rot == "right")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.X = -(player1.velocity.Y);
                  }
                  if (tiles[i].rot == "down" && tiles[j].rot == "left")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.X = (player1.velocity.Y);
                  }
                  if (tiles[i].rot == "down" && tiles[j].rot == "up")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                  }
                  if (tiles[i].rot == "down" && tiles[j].rot == "down")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.Y = -(player1.velocity.Y);
                  }
                  if (tiles[i].rot == "up" && tiles[j].rot == "right")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.X = (player1.velocity.Y);
                  }
                  if (tiles[i].rot == "up" && tiles[j].rot == "left")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.X = -(player1.velocity.Y);
                  }
                  if (tiles[i].rot == "up" && tiles[j].rot == "up")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);

                    player1.velocity.Y = -(player1.velocity.Y);
                  }
                  if (tiles[i].rot == "up" && tiles[j].rot == "down")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                  }


                  if (tiles[i].rot == "left" && tiles[j].rot == "right")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                  }
                  // Same-side left or right pairs set the player's SwitchBoolL or SwitchBoolR flag
                  // instead of changing velocity.
                  if (tiles[i].rot == "left" && tiles[j].rot == "left")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.SwitchBoolL = true;

                  }
                  if (tiles[i].rot == "left" && tiles[j].rot == "up")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.Y = -(player1.velocity.X);
                    player1.velocity.X = 0;
                  }
                  if (tiles[i].rot == "left" && tiles[j].rot == "down")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    // With no horizontal speed the exit still launches the player upward at 4.
                    if (player1.velocity.X == 0)
                    {
                      player1.velocity.Y = -4;
                    }
                    else
                    {
                      player1.velocity.Y = (player1.velocity.X);
                    }
                    player1.velocity.X = 0;
                  }

                  if (tiles[i].rot == "right" && tiles[j].rot == "right")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);

                    player1.SwitchBoolR = true;

                  }
                  if (tiles[i].rot == "right" && tiles[j].rot == "left")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                  }
                  if (tiles[i].rot == "right" && tiles[j].rot == "up")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);
                    player1.velocity.Y = (player1.velocity.X);
                    player1.velocity.X = 0;
                  }
                  if (tiles[i].rot == "right" && tiles[j].rot == "down")
                  {
                    player1.pos = new Vector2(tiles[j].pos.X, tiles[j].pos.Y);

                    if (player1.velocity.X == 0)
                    {
                      player1.velocity.Y = -4;
                    }
                    else
                    {
                      player1.velocity.Y = -(player1.velocity.X);
                    }
                    player1.velocity.X = 0;

                  }

                  break;
                }
              }
            }

          }
        }

        // Pushers overwrite one velocity component with 5 in their function direction. That
        // direction comes from record field 9, or from the current rotation when placed in the
        // editor.
        if (tiles[i].type == 11)
        {
          if (player1.playerRect.Intersects(tiles[i].tileRect))
          {
            if (tiles[i].Special_FunctionRot == "up")
            {
              player1.velocity.Y = -5f;
            }
            if (tiles[i].Special_FunctionRot == "down")
            {
              player1.velocity.Y = 5f;
            }
            if (tiles[i].Special_FunctionRot == "left")
            {
              player1.velocity.X = -5f;
            }
            if (tiles[i].Special_FunctionRot == "right")
            {
              player1.velocity.X = 5f;
            }

          }
        }
        // A death field takes 8 health per frame of overlap, plus 4 more while riding a cart. From
        // 128 that is 16 frames, or 11 on a cart, before the respawn.
        if (tiles[i].type == 12)
        {
          if (player1.playerRect.Intersects(tiles[i].tileRect))
          {

            Dead = true;

            ParticleManager.AddParticle(new Vector2(player1.pos.X + 16, player1.pos.Y + 16), 0, Color.Red, null);
            player1.velocity = new Vector2(0, 0);
            ParticleManager.AddParticle(new Vector2(player1.pos.X + 16, player1.pos.Y + 16), 0, Color.DarkRed, null);

            player1.Health = player1.Health - 8;

            if (player1.IsOnCart)
            {
              player1.Health = player1.Health - 4;
            }

            player1.over_ride_moveSpeed = 1;
            player1.ResetGrapple();

            if (player1.Health <= 0)
            {
              RespawnPlayer();
            }

          }
          // Every death tile writes the move-speed override: 2 once any death field was hit this
          // pass, 0 otherwise. That can overwrite a cart rider's value depending on array order.
          if (Dead)
          {
            player1.over_ride_moveSpeed = 2;
          }
          else
          {
            player1.over_ride_moveSpeed = 0;

          }
        }

        // Liquid halves move speed to 2. Its type sets the bubble colour and the player's current
        // effect.
        if (tiles[i].type == 14)
        {

          if (player1.playerRect.Intersects(tiles[i].tileRect))
          {



            Liquid_Set = true;
            player1.moveSpeed = 2;



            if (tiles[i].Special_Liquid_Type == "water")
            {

              player1.bubbleColor = Color.LightBlue;

              player1.CurrentEffect = "clean";



            }
            if (tiles[i].Special_Liquid_Type == "acid")
            {

              player1.bubbleColor = Color.Lime;

              player1.CurrentEffect = "acid";





            }

            if (tiles[i].Special_Liquid_Type == "speed")
            {

              player1.bubbleColor = Color.Orange;

              player1.CurrentEffect = "speed";





            }
            
          }
          // Remote players standing in liquid are tinted by its type.
          if (client != null)
          {
            foreach (KeyValuePair<string, Network_Player> pair in client.players)
            {
              if (pair.Value.rect.Intersects(tiles[i].tileRect))
              {

                if (tiles[i].Special_Liquid_Type == "water")
                {
                  pair.Value.color = Color.White;
                }
                if (tiles[i].Special_Liquid_Type == "acid")
                {
                  pair.Value.color = Color.LimeGreen;
                }
                if (tiles[i].Special_Liquid_Type == "speed")
                {
                  pair.Value.color = Color.Orange;
                }




              }
            }
          }
        }

        // Checked on every iteration. Until a liquid overlap has been found in this pass, speed
        // goes back to 4 unless the speed effect is active, so any overlap anywhere leaves speed
        // at 2.
        if (Liquid_Set == false)
        {
          if (player1.CurrentEffect != "speed")
          {
            player1.moveSpeed = 4;
            player1.currentTileRect = new Rectangle(0, 0, 0, 0);
          }

        }

        // Button tiles (type 16). While pressed, the player is held 6 pixels above the button, and
        // its doors open once per press. On release the doors close unless another pressed network
        // button shares the base id.
        if (tiles[i].type == 16)
        {
          if (tiles[i].TouchingPlayer)
          {

            if (client == null)
            {
              tiles[i].Attachment_Color = Color.Green;

             

              tiles[i].Attachment_button_status = "d";

            }

            player1.pos.Y = tiles[i].pos.Y - 6;

            
           
            
            if (tiles[i].Attachment_button_once == false)
            {


              foreach (Tile o in tiles)
              {
                if (o.Attachment == "door" && o.base_id == tiles[i].base_id)
                {
                  if (client != null)
                  {

                    // Online, the open request is sent once the button's status is not "d". The
                    // status itself is copied from the network button state at the end of this
                    // method.
                    foreach (KeyValuePair<int, Network_Button> pair in client.buttons)
                    {


                      if (tiles[i].Attachment_button_status == "d")
                      {
                        pair.Value.boolean1 = true;
                      }
                      else
                      {
                        pair.Value.boolean1 = false;
                      }

                      if (pair.Value.boolean1 == false)
                      {
                        client.SendDoorState("o", o.base_id);

                        client.SendButtonState("d", i, o.base_id);

                        tiles[i].Attachment_button_once = true;
                      }
                    }

                   
                    

                  }
                  else
                  {
                    // Offline, doors open directly with Actions1, the same call the console "open"
                    // command uses.
                    o.Actions1();

                    tiles[i].Attachment_button_status = "d";

                    tiles[i].Attachment_button_once = true;
                  }

                }
              }

            }

          }
          else
          {

            if (client == null)
            {
              tiles[i].Attachment_Color = Color.Red;
              tiles[i].Attachment_button_status = "u";

            }

            if (tiles[i].Attachment_button_once)
            {


              // The base id is taken from the last matching door in array order. It stays at its
              // previous value when no door matches.
              foreach (Tile o in tiles)
              {
                if (o.Attachment == "door" && o.base_id == tiles[i].base_id)
                {
                  sendbase = o.base_id;
                }
              }

              if (client != null)
              {
                // Compares every pair of distinct network buttons. Any two pressed buttons with
                // the same base id set send, which leaves the door open.
                foreach (KeyValuePair<int, Network_Button> pair1 in client.buttons)
                {
                  foreach (KeyValuePair<int, Network_Button> pair2 in client.buttons)
                  {


                    if (pair1.Key != pair2.Key)
                    {
                      if (pair1.Value.state == "d" && pair2.Value.state == "d")
                      {

                        if (pair2.Value.base_id == pair1.Value.base_id)
                        {
                          send = true;
                        }

                      }
                    }


                  }
                }
              }

              if (send == false)
              {
                if (client != null)
                {
                  // Closes the door and raises this button over the network; offline the doors
                  // close locally with Actions2.
                  client.SendDoorState("c", sendbase);
                  client.SendButtonState("u", i, sendbase);

                }
                else
                {
                  tiles[i].Attachment_button_status = "u";

                  foreach (Tile o in tiles)
                  {
                    if (o.Attachment == "door" && o.base_id == sendbase)
                    {
                      o.Actions2();
                    }
                  }

                }

                tiles[i].Attachment_button_once = false;
              }
              else
              {
                if (client != null)
                {
                  client.SendButtonState("u", i, sendbase);
                }
                tiles[i].Attachment_button_once = false;

              }


            }

          }
        }


        // A light giver sets the player's light colour with size 700. Online it goes into the
        // client's light and is broadcast; offline it creates a "local_player" light if none
        // exist, otherwise it recolours every light.
        if (tiles[i].type == 18)
        {
          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {
            if (client != null)
            {
              client.clientLightColor = tiles[i].TileColorModified;
              client.clientLightSize = 700;

              client.SendLight(client.clientLightColor, client.clientLightSize, false);



            }
            else
            {

              if (LightManager.lights.Count < 1)
              {
                LightManager.AddLight(Vector2.Zero, tiles[i].TileColorModified, 700, "local_player");
              }
              else
              {
                foreach (Light l in LightManager.lights)
                {
                  l.lightColor = tiles[i].TileColorModified;
                }
              }

            }
            
          }
        }

        // A light remover sends a zero-size light online and removes all lights offline.
        if (tiles[i].type == 19)
        {
          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {
            if (client != null)
            {
              client.clientLightColor = tiles[i].TileColorModified;
              client.clientLightSize = 0;

              client.SendLight(client.clientLightColor, client.clientLightSize, false);



            }
            else
            {
              LightManager.RemoveAllLights();
            }
          }
        }

        // A light getter turns its collisions off only while the player's own light (the client's
        // name online, "local_player" offline) has the tile's colour. With no lights it is always
        // solid.
        if (tiles[i].type == 20)
        {
          if (LightManager.lights.Count > 0)
          {
            foreach (Light l in LightManager.lights)
            {
              if (client == null)
              {
                if (l.id == "local_player")
                {
                  if (l.lightColor == tiles[i].TileColorModified)
                  {
                    tiles[i].HasPlayerCollisions = false;
                  }
                  else
                  {
                    tiles[i].HasPlayerCollisions = true;
                  }
                }
              }
              else
              {
                if (l.id == client.clientName)
                {
                  if (l.lightColor == tiles[i].TileColorModified)
                  {
                    tiles[i].HasPlayerCollisions = false;
                  }
                  else
                  {
                    tiles[i].HasPlayerCollisions = true;
                  }
                }
              }
              
            }
          }
          else
          {
            tiles[i].HasPlayerCollisions = true;
          }
        }

        // Gravity tiles map rotation to scene rotation: "up" to Up (network code 1), "left" to
        // Right (2), "right" to Left (3), "down" to Down (0). A message is sent only when the
        // rotation actually changes.
        if (tiles[i].type == 22)
        {
          if (player1.playerRect.Intersects(tiles[i].tileSpecialRect))
          {
            if (tiles[i].rot == "up" && Game1.Scene_Rotation != RotationTypes.Up)
            {
              Game1.Scene_Rotation = RotationTypes.Up;
              if (client != null)
              {
                client.SendPlayerRotation(1f);
              }


            }

            if (tiles[i].rot == "left" && Game1.Scene_Rotation != RotationTypes.Right)
            {
              Game1.Scene_Rotation = RotationTypes.Right;
              if (client != null)
              {
                client.SendPlayerRotation(2f);
              }
            }
            if (tiles[i].rot == "right" && Game1.Scene_Rotation != RotationTypes.Left)
            {
              Game1.Scene_Rotation = RotationTypes.Left;
              if (client != null)
              {
                client.SendPlayerRotation(3f);
              }
            }
            if (tiles[i].rot == "down" && Game1.Scene_Rotation != RotationTypes.Down)
            {
              Game1.Scene_Rotation = RotationTypes.Down;
              if (client != null)
              {
                client.SendPlayerRotation(0f);
              }
            }

          }


          // Measured between top-left positions. Within 32 pixels, the fade length is recorded;
          // the last such tile in array order wins.
          float flength = Vector2.Distance(player1.pos, tiles[i].pos);

          if (flength < 32)
          {
            fade_gravity_length = flength;
            fadeSet = true;
          }

        }

        if (tiles[i].type == 21)
        {
          if (tiles[i].TouchingPlayer)
          {
            moveSlide_Set = true;
          }
        }

        // Applies to any tile carrying a button status: "u" draws red and "d" draws green.
        if (tiles[i].Attachment_button_status == "u")
        {
          tiles[i].Attachment_Color = Color.Red;
        }
        else if (tiles[i].Attachment_button_status == "d")
        {
          tiles[i].Attachment_Color = Color.Green;
        }
      }

      player1.MoveSliding = moveSlide_Set;

      // Online, button tiles take their status from the network button stored under the same
      // index, which is why buttons are keyed by tile index.
      if (client != null)
      {
        for (int i = 0; i < tiles.Length; i++)
        {



          if (tiles[i].type == 16)
          {

            foreach (KeyValuePair<int, Network_Button> buttons in client.buttons)
            {


              if (i == buttons.Key)
              {
                tiles[i].Attachment_button_status = buttons.Value.state;
              }
            }
          }
        }
      }

      player1.InLiquid = Liquid_Set;

      fade_gravity_Enabled = fadeSet;
    }
    #endregion


    /// <summary>
    /// Returns the last tile in array order that has no attachment and whose tile rectangle
    /// overlaps the given one, or null if there is none.
    /// </summary>
    Tile SimpleTileCollisionReturn(Rectangle rect1)
    {

      Tile tempTile = null;

      foreach (Tile _tile in tiles)
      {
        if (_tile.HasAttachment == false)
        {

          rect3 = _tile.tileRect;
        }

        if (_tile.HasAttachment == false && rect1.Intersects(rect3))
        {
          tempTile = _tile;
        }
      }

      return tempTile;

    }


    /// <summary>
    /// Fills the grid with air using the current tileSize spacing and rebuilds both name lists.
    /// Loading relies on this reset.
    /// </summary>
    void InitiateTiles()
    {
      tiles = new Tile[tileX * tileY];
      int c = 0;
      for (int z = 0; z < tileX; z++)
      {
        for (int x = 0; x < tileY; x++)
        {
          tiles[c] = new Tile_Air(new Vector2(z * tileSize, x * tileSize));
          c++;
        }
      }

      tileNames = new string[NumberOfTiles];
      tileNames[0] = "White Wall";
      tileNames[1] = "Grapple Field";
      tileNames[2] = "White Projector";
      tileNames[3] = "Track Cart(glitchy)";
      tileNames[4] = "Fan";
      tileNames[5] = "Jump Blocker";
      tileNames[6] = "Sign";
      tileNames[7] = "Dark Wall";
      tileNames[8] = "Portal";
      tileNames[9] = "Portal_Holder";
      tileNames[10] = "Pusher";
      tileNames[11] = "Death Field";
      tileNames[12] = "Respawner";
      tileNames[13] = "Liquid";
      tileNames[14] = "Door";
      tileNames[15] = "Button";
      tileNames[16] = "Whiter Wall";
      tileNames[17] = "Light Giver";
      tileNames[18] = "Light Remover";
      tileNames[19] = "Light Getter";
      tileNames[20] = "Ice";
      tileNames[21] = "Gravity Switcher";

      tileNamesBg = new string[NumberOfTilesBg];
      tileNamesBg[0] = "None";
      tileNamesBg[1] = "BG_X";
      tileNamesBg[2] = "BG_X_MED";
      tileNamesBg[3] = "BG_X_DARK";
      tileNamesBg[4] = "BG_D_WINDOW";

    }

    /// <summary>
    /// Per-frame order: read the brush size, resolve collisions, apply tile effects, then network
    /// updates, grapple, editor input and colour fades. Effects read the TouchingPlayer flags that
    /// the collision pass has just written.
    /// </summary>
    public void Update(Player player, Camera camera1)
    {
      try
      {
        // A non-numeric field is ignored and the previous multiplier is kept.
        tileSizeMultiplier = Convert.ToInt32(Options.numericUpDown1.Text);
      }
      catch (Exception)
      {
      }
      // For example, a multiplier of 3 makes each hit square 96 pixels.
      tileSize = 32 * tileSizeMultiplier;
      xcamera = (int)camera1.pos.X;
      ycamera = (int)camera1.pos.Y;

      player1 = player;

      // Down and Left gravity use forward order; Up and Right use reverse order.
      if (Game1.Scene_Rotation == RotationTypes.Down || Game1.Scene_Rotation == RotationTypes.Left)
      {
        collisionsPlayer();
      }
      else
      {
        collisionsPlayerReversed();
      }
      SpecialTileFunctions();

      if (client != null)
      {
        client.Update(player1);

        if (client.doorState == true)
        {
          string delim = "-";
          // Door messages are read as '-'-separated text: part 1 is "o" or "c", part 2 the base
          // id. The flag is cleared once handled so each message is applied once.
          string[] doorData = client.doorStateText.Split(delim.ToCharArray());

          for (int z = 0; z < tiles.Length; z++)
          {
            if (tiles[z].Attachment == "door" && tiles[z].base_id == Convert.ToInt32(doorData[2]))
            {
              if (doorData[1] == "o")
              {
                tiles[z].Actions1();
              }
              if (doorData[1] == "c")
              {
                tiles[z].Actions2();
              }


            }



          }

          client.doorState = false;
        }

        // When the server starts the game, the level at Game1.LevelPath replaces the lobby.
        // Buttons are rebuilt because their tile indices may have changed.
        if (client.HasGameStarted) {
          client.HasGameStarted = false;

          ReadWorldFromFile(Game1.LevelPath);
          network_Lobby = false;

          Load_MP_Buttons();

          client.SendStatus("Playing");
          client.ClientStatus = "Playing";

        
        
        }


      }





      collisionsGrapple();
      MouseFunctions(xcamera, ycamera);


      KeyBoardFunctions();
      TileColorChanger();


      // Catches health lost outside the death-field check.
      if (player.Health <= 0)
      {
        RespawnPlayer();
      }

      if (player.Grappled && !player.playerAndGrapple)
      {
        ParticleManager.AddParticle(new Vector2(player.pos.X + 16, player.pos.Y + 16), 0, Color.Yellow, null);
      }


    }


    #region EditorShitSinceIAmTooLazyToMakeASeperateClassForIt

    /// <summary>
    /// In edit mode, maps the mouse into world space and applies clicks to every tile whose hit
    /// square contains it. The middle button cycles rotation and the wheel changes the selected
    /// tile type.
    /// </summary>
    void MouseFunctions(int xcamera, int ycamera)
    {

      if (EditMode)
      {
        Tile tile = null;

        currentState = Mouse.GetState();
        Rectangle mouseRect = new Rectangle(currentState.X + xcamera, currentState.Y + ycamera, 1, 1);
        for (int i = 0; i < tiles.Length; i++)
        {
          // Clicks over either on-screen menu are not passed through to the map.
          if (!mouseRect.Intersects(menuRect) && !mouseRect.Intersects(menuRectBg))
          {
            // Hit squares are tileSize wide while tiles sit 32 apart, so larger multipliers hit a
            // block. With multiplier 2 and the mouse at (100, 70), tiles at X 64 and 96 and Y 32
            // and 64 all match. The cursor's own tile matches last and sets the selector.
            Rectangle rect1 = new Rectangle((int)tiles[i].pos.X, (int)tiles[i].pos.Y, tileSize, tileSize);
            if (mouseRect.Intersects(rect1))
            {


              tile = tiles[i];

              selectorLocation = tile.pos;

              if (currentState.LeftButton == ButtonState.Pressed)
              {

                KeyboardState keyboardState = Keyboard.GetState();
                // Without left shift a new tile of the selected type replaces the old one and its
                // background index is not carried over. With shift only the background index
                // changes.
                if (!keyboardState.IsKeyDown(Keys.LeftShift))
                {

                  switch (tileSelectionNumber)
                  {
                    case (1):
                      tiles[i] = new Tile_White(tile.pos);
                      break;
                    case (2):
                      tiles[i] = new Tile_GrappleField(tile.pos, tileRotation);
                      break;
                    case (3):
                      tiles[i] = new Tile_WhiteProjector(tile.pos, tileRotation);
                      break;
                    case (4):
                      tiles[i] = new Tile_TrackCart(tile.pos, option1, tileRotation);
                      break;
                    case (5):
                      tiles[i] = new Tile_Fan(tile.pos, tileRotation);
                      break;
                    case (6):
                      tiles[i] = new Tile_JumpBlocker(tile.pos, tileRotation);
                      break;
                    case (7):
                      // Sign text, portal id and base id come from the options form. A non-numeric
                      // id makes Convert.ToInt32 throw here.
                      tiles[i] = new Tile_Sign(tile.pos, Options.textBox1.Text, Options.textBox2.Text);
                      break;
                    case (8):
                      tiles[i] = new Tile_Dark(tile.pos);
                      break;
                    case (9):
                      tiles[i] = new Tile_Portal(tile.pos, tileRotation, Convert.ToInt32(Options.textBox3.Text));
                      break;
                    case (10):
                      tiles[i] = new Tile_PortalHolder(tile.pos, tileRotation);
                      break;
                    case (11):
                      tiles[i] = new Tile_Pusher(tile.pos, tileRotation, tileRotation);
                      break;
                    case (12):
                      tiles[i] = new Tile_DeathField(tile.pos, tileRotation);
                      break;
                    case (13):
                      tiles[i] = new Tile_Respawner(tile.pos);
                      break;
                    case (14):
                      tiles[i] = LiquidSelector(tile.pos, LiquidSwitcher);
                      break;
                    case (15):
                      tiles[i] = new Tile_Door(tile.pos, Convert.ToInt32(Options.textBox4.Text), tileRotation);
                      break;
                    case (16):
                      tiles[i] = new Tile_Button(tile.pos, Convert.ToInt32(Options.textBox4.Text));
                      break;
                    case (17):
                      tiles[i] = new Tile_Whiter(tile.pos);
                      break;
                    case (18):
                      tiles[i] = new Tile_LightGiver(tile.pos, new Color(Options.colorDialog1.Color.R, Options.colorDialog1.Color.G, Options.colorDialog1.Color.B), new Color(Options.colorDialog2.Color.R, Options.colorDialog2.Color.G, Options.colorDialog2.Color.B));
                      break;
                    case (19):
                      tiles[i] = new Tile_LightRemover(tile.pos);
                      break;
                    case (20):
                      tiles[i] = new Tile_LightGetter(tile.pos, new Color(Options.colorDialog1.Color.R, Options.colorDialog1.Color.G, Options.colorDialog1.Color.B), new Color(Options.colorDialog2.Color.R, Options.colorDialog2.Color.G, Options.colorDialog2.Color.B));
                      break;
                    case (21):
                      tiles[i] = new Tile_Ice(tile.pos);
                      break;
                    case (22):
                      tiles[i] = new Tile_Gravity(tile.pos, tileRotation);
                      break;
                  }

                }
                else
                {
                  tiles[i].bgtextureindex = currentTileBgIndex;
                }




                // Pusher chains are re-oriented after every placement.
                TileChanges();


              }

              if (currentState.RightButton == ButtonState.Pressed)
              {
                KeyboardState keyboardState = Keyboard.GetState();
                if (!keyboardState.IsKeyDown(Keys.LeftShift))
                {
                  // Erasing keeps the background index; shift-right-click clears only the
                  // background.
                  int prevbgind = tiles[i].bgtextureindex;
                  tiles[i] = new Tile_Air(tile.pos);
                  tiles[i].bgtextureindex = prevbgind;
                }
                else
                {
                  tiles[i].bgtextureindex = 0;
                }
              }
            }
          }
        }
        // Reacts on the press edge only: 0, 1, 2, 3, then back to 0.
        if (currentState.MiddleButton == ButtonState.Pressed && prevState.MiddleButton == ButtonState.Released)
        {

          SwitcherArrowsMM = true;
          if (tileRotationSwitcher >= 0)
          {
            tileRotationSwitcher = tileRotationSwitcher + 1;
          }
          if (tileRotationSwitcher == 4)
          {
            tileRotationSwitcher = 0;
          }
        }
        if (SwitcherArrowsMM == true)
        {
          switch (tileRotationSwitcher)
          {
            case (0):
              tileRotation = "up";
              previewRotation = 0f;
              break;
            case (1):
              tileRotation = "right";
              previewRotation = MathHelper.ToRadians(90);
              break;
            case (2):
              tileRotation = "down";
              previewRotation = MathHelper.ToRadians(180);
              break;
            case (3):
              tileRotation = "left";
              previewRotation = MathHelper.ToRadians(270);
              break;

          }

        }

        // The delta is previous minus current. Scrolling up gives a negative value and moves the
        // selection back; a delta above 1 moves it forward. The range 1 to 22 wraps at both ends.
        float scrollVal = prevState.ScrollWheelValue - currentState.ScrollWheelValue;
        if (scrollVal < 0)
        {
          tileSelectionNumber = tileSelectionNumber - 1;
        }
        if (scrollVal > 1)
        {
          tileSelectionNumber = tileSelectionNumber + 1;
        }
        if (tileSelectionNumber > NumberOfTiles)
        {
          tileSelectionNumber = 1;
        }
        if (tileSelectionNumber < 1)
        {
          tileSelectionNumber = NumberOfTiles;
        }

        prevState = currentState;


      }

    }


    /// <summary>
    /// Maps 0, 1, 2 to water, acid, speed liquid. Any other value returns null.
    /// </summary>
    Tile LiquidSelector(Vector2 pos, int selector)
    {
      Tile tempTile = null;


      switch (selector)
      {
        case (0):
          tempTile = new Tile_Liquid(pos, "water");
          break;
        case (1):
          tempTile = new Tile_Liquid(pos, "acid");
          break;
        case (2):
          tempTile = new Tile_Liquid(pos, "speed");
          break;
      }

      return tempTile;
    }


    /// <summary>
    /// Orients chains of pushers (type 11) from their neighbours. In a vertical chain, the tile
    /// with air above and an unmarked pusher below becomes the marked "up" end; the tile with air
    /// below becomes "down" unless the tile above is marked. A marked lower neighbour under an
    /// unmarked tile is unmarked. Horizontal chains do the same with left and right.
    /// </summary>
    void TileChanges()
    {
      for (int i = 0; i < tiles.Length; i++)
      {
        if (tiles[i].type == 11)
        {
          if (tiles[i].rot == "up" || tiles[i].rot == "down")
          {
            // i - 1 and i + 1 are the tiles above and below, because the array runs down each
            // column.
            if (TileAt(i - 1).type == 0 && TileAt(i + 1).type == 11)
            {
              if (TileAt(i + 1).option1 == false)
              {
                tiles[i].rot = "up";
                tiles[i].option1 = true;
                tiles[i].Actions1();
              }
            }
            if (TileAt(i + 1).option1)
            {
              if (tiles[i].option1 == false)
              {
                tiles[i + 1].option1 = false;
                tiles[i + 1].Actions1();
              }
            }
            if (TileAt(i + 1).type == 0)
            {
              if (TileAt(i - 1).option1 == false)
              {
                tiles[i].rot = "down";
                tiles[i].option1 = true;
                tiles[i].Actions1();
              }
            }
          }

          if (tiles[i].rot == "left" || tiles[i].rot == "right")
          {
            // i - tileY and i + tileY are the tiles to the left and right.
            if (TileAt(i - tileY).type == 0 && TileAt(i + tileY).type == 11)
            {
              if (TileAt(i + tileY).option1 == false)
              {
                tiles[i].rot = "left";
                tiles[i].option1 = true;
                tiles[i].Actions1();
              }
            }
            if (TileAt(i + tileY).option1)
            {
              if (tiles[i].option1 == false)
              {
                tiles[i + tileY].option1 = false;
                tiles[i + tileY].Actions1();
              }
            }
            if (TileAt(i + tileY).type == 0)
            {
              if (TileAt(i - tileY).option1 == false)
              {
                tiles[i].rot = "right";
                tiles[i].option1 = true;
                tiles[i].Actions1();
              }
            }
          }


        }

      }
    }

    // a neighbour beyond the edge of the map counts as air
    Tile TileAt(int i)
    {
      // Only the two ends of the array count as air. At a column boundary, i + 1 is the top tile
      // of the next column.
      if (i < 0 || i >= tiles.Length)
      {
        return new Tile_Air(Vector2.Zero);
      }
      return tiles[i];
    }

    /// <summary>
    /// Handles chat typing and sending, chat opening, portal-id shortcuts, E toggles, R respawn and
    /// arrow-key rotation, whether or not edit mode is on. Only R is held back while chat is open.
    /// </summary>
    void KeyBoardFunctions()
    {
      currentKeyboard = Keyboard.GetState();

      if (ChatEnabled)
      {
        if (currentKeyboard.IsKeyUp(Keys.T))
        {
          this.chatTshit = false;
        }
        if (this.chatTshit == false)
        {
          // Appends typed keys, with 120 passed as a limit.
          textToSend = TextHandler.AddKeypressToString(textToSend, 120);
        }

        if (currentKeyboard.IsKeyDown(Keys.Enter) && this.prevKeyboard.IsKeyUp(Keys.Enter))
        {
          if (textToSend != "")
          {

            // In this class, ChatEnabled only becomes true when client is set, which makes this
            // call reachable only online.
            client.SendChatMessageToServer(client.clientName + ": " + textToSend + " ");
            textToSend = "";
            ChatEnabled = false;
          }
          else
          {
            ChatEnabled = false;
          }
        }

      }

      if (client != null && client.Enabled == true)
      {

        if (currentKeyboard.IsKeyDown(Keys.T) && this.prevKeyboard.IsKeyUp(Keys.T))
        {
          ChatEnabled = true;
          this.chatTshit = true;

        }
      }


      // With the portal selected, the keys 1 to 4 write that id into the form field used when
      // placing portals.
      if (tileSelectionNumber == 9)
      {

        if (currentKeyboard.IsKeyDown(Keys.D1))
        {
          Options.textBox3.Text = "1";
        }
        if (currentKeyboard.IsKeyDown(Keys.D2))
        {
          Options.textBox3.Text = "2";
        }
        if (currentKeyboard.IsKeyDown(Keys.D3))
        {
          Options.textBox3.Text = "3";
        }
        if (currentKeyboard.IsKeyDown(Keys.D4))
        {
          Options.textBox3.Text = "4";
        }
      }

      if (currentKeyboard.IsKeyDown(Keys.E) && this.prevKeyboard.IsKeyUp(Keys.E))
      {
        // One press flips the cart option and also advances the liquid type.
        option1 = !option1;

        if (LiquidSwitcher < 2)
        {
          LiquidSwitcher += 1;
        }
        else
        {
          LiquidSwitcher = 0;
        }


      }
      if (currentKeyboard.IsKeyDown(Keys.R) && this.prevKeyboard.IsKeyUp(Keys.R) && ChatEnabled == false)
      {
        RespawnPlayer();
      }


      //pusher rot       up.left.down.right
      if (currentKeyboard.IsKeyDown(Keys.Up))
      {
        // Arrow keys act every frame they are held and override the middle-click cycle, keeping
        // tileRotationSwitcher in step for the next middle click.
        SwitcherArrowsMM = false;
        tileRotationSwitcher = 0;
        tileRotation = "up";
        previewRotation = 0f;
      }
      if (currentKeyboard.IsKeyDown(Keys.Left))
      {
        SwitcherArrowsMM = false;
        tileRotationSwitcher = 3;
        tileRotation = "left";
        previewRotation = MathHelper.ToRadians(270);
      }
      if (currentKeyboard.IsKeyDown(Keys.Down))
      {
        SwitcherArrowsMM = false;
        tileRotationSwitcher = 2;
        tileRotation = "down";
        previewRotation = MathHelper.ToRadians(180);
      }
      if (currentKeyboard.IsKeyDown(Keys.Right))
      {
        SwitcherArrowsMM = false;
        tileRotationSwitcher = 1;
        tileRotation = "right";
        previewRotation = MathHelper.ToRadians(90);
      }
      prevKeyboard = currentKeyboard;
    }

    /// <summary>
    /// Walls (types 1, 3, 6) lose 15 red per frame while touched and regain it after. Types 1 and 3
    /// do the same with blue while grappled. Starting from 255, 17 steps of 15 land exactly on 0.
    /// </summary>
    void TileColorChanger()
    {
      for (int i = 0; i < tiles.Length; i++)
      {
        if (tiles[i].type == 1 || tiles[i].type == 3 || tiles[i].type == 6)
        {

          if (tiles[i].TouchingPlayer)
          {
            if (tiles[i].TileColor.R > 0)
            {
              tiles[i].TileColor.R -= 15;
            }

          }
          else
          {
            if (tiles[i].TileColor.R < 255)
            {
              tiles[i].TileColor.R += 15;
            }
          }
        }


        if (tiles[i].type == 1 || tiles[i].type == 3)
        {
          if (tiles[i].Grappled)
          {
            if (tiles[i].TileColor.B > 0)
            {
              tiles[i].TileColor.B -= 15;
            }
          }
          else
          {
            if (tiles[i].TileColor.B < 255)
            {
              tiles[i].TileColor.B += 15;
            }
          }
        }
      }
    }


    //draw tile menu
    public void DrawTiles(SpriteBatch spriteBatch, int xcamera, int ycamera, int gamew, int gameh)
    {
      // Draws only tiles within 20 tiles (640 pixels) of the view. For example, with the camera at
      // (0, 0) and an 800-wide view, X must lie between -640 and 1440.
      for (int i = 0; i < tiles.Length; i++)
      {

        if (tiles[i].pos.X > xcamera - 20 * 32 && tiles[i].pos.X < gamew + xcamera + 20 * 32 && tiles[i].pos.Y > ycamera - 20 * 32 && tiles[i].pos.Y < gameh + ycamera + 20 * 32)
        {

          if (lightoverride == false)
          {
            tiles[i].Draw(spriteBatch);


          }
          else
          {
            // With light override on, the types 2, 7, 11 and 12 are not drawn.
            if (tiles[i].type != 2 && tiles[i].type != 12 && tiles[i].type != 7 && tiles[i].type != 11)
            {
              tiles[i].Draw(spriteBatch);
            }
          }

        }

      }



      if (EditMode == true)
      {
        if (selectorState == true)
        {

          // The selector frame is drawn up and to the left of the cursor tile so it covers the
          // whole brush. With multiplier 2 it starts 32 pixels back and is 64 pixels wide.
          spriteBatch.Draw(Textures.selector, new Rectangle((int)selectorLocation.X - (tileSizeMultiplier-1)*32, (int)selectorLocation.Y - (tileSizeMultiplier - 1) * 32, 32*tileSizeMultiplier, 32*tileSizeMultiplier), Color.White);

          //draw tile name
          switch (tileSelectionNumber)
          {
            // Label for the selected type, later drawn by DrawHUD. The liquid label always reads
            // Water whatever LiquidSwitcher holds.
            case 1:
              DisplayString = "White Wall:";
              break;
            case (2):
              DisplayString = "Grapple Field: " + tileRotation;
              break;
            case (3):
              DisplayString = "White Projector: " + tileRotation;
              break;
            case (4):
              DisplayString = "TrackCart(glitchy): " + tileRotation + "-- Cart(E toggles): " + option1;
              break;
            case (5):
              DisplayString = "Fan: " + tileRotation;
              break;
            case (6):
              DisplayString = "Jump Blocker: " + tileRotation;
              break;
            case (7):
              DisplayString = "Sign";
              break;
            case (8):
              DisplayString = "Dark Wall";
              break;
            case (9):
              DisplayString = "Portal: " + tileRotation;
              break;
            case (10):
              DisplayString = "Portal_Holder: " + tileRotation;
              break;
            case (11):
              DisplayString = "Pusher: " + tileRotation;
              break;
            case (12):
              DisplayString = "Death Field: " + tileRotation;
              break;
            case (13):
              DisplayString = "Respawner";
              break;
            case (14):
              DisplayString = "Liquid: Water";
              break;
            case (15):
              DisplayString = "Door: " + tileRotation;
              break;
            case (16):
              DisplayString = "Button";
              break;
            case (17):
              DisplayString = "Whiter Wall";
              break;
            case (18):
              DisplayString = "Light Giver";
              break;
            case (19):
              DisplayString = "Light Remover";
              break;
            case (20):
              DisplayString = "Light Getter";
              break;
            case (21):
              DisplayString = "Ice";
              break;
            case (22):
              DisplayString = "Gravity Switcher";
              break;
          }

          int transparency = 150;
          int r = 0;
          int b = 255;
          int g = 255;
          // Each channel is transparency minus (255 minus the channel): green and blue give 150,
          // alpha is 150, and red gives 150 - 255 = -105.
          Color tempc = new Color((transparency - (255 - r)), (transparency - (255 - g)), (transparency - (255 - b)), (transparency));
          Rectangle srcRect = new Rectangle(0, 0, 32, 32);

          switch (tileSelectionNumber)
          {
            case 1:
              tempTexture = Textures.white;
              break;
            case (2):
              tempTexture = Textures.field;
              break;
            case (3):
              tempTexture = Textures.whiteprojector;
              break;
            case (4):
              tempTexture = Textures.track;
              break;
            case (5):
              tempTexture = Textures.fan;
              break;
            case (6):
              tempTexture = Textures.jumpblocker;
              break;
            case (7):
              tempTexture = Textures.sign;
              break;
            case (8):
              tempTexture = Textures.dark;
              break;
            case (9):
              tempTexture = Textures.portal;
              break;
            case (10):
              tempTexture = Textures.portalholder;
              break;
            case (11):
              tempTexture = Textures.overlay1;
              break;
            case (12):
              tempTexture = Textures.field;
              break;
            case (13):
              tempTexture = Textures.respawner;
              break;
            case (14):
              tempTexture = Textures.purewhite;
              break;
            case (15):
              tempTexture = Textures.door_holder;
              break;
            case (16):
              tempTexture = Textures.button_base;
              break;
            case (17):
              tempTexture = Textures.whiter;
              break;
            case (18):
              tempTexture = Textures.light_giver;
              break;
            case (19):
              tempTexture = Textures.light_remover;
              break;
            case (20):
              tempTexture = Textures.light_getter;
              break;
            case (21):
              tempTexture = Textures.ice;
              break;
            case (22):
              tempTexture = Textures.gravity;
              break;
          }

          if (this.EditMode == true)
          {

            // Drawn rotated about its centre. With multiplier 2 the 16-pixel offsets cancel, so
            // the preview is centred on the cursor tile's top-left corner, which is the middle of
            // the selector.
            spriteBatch.Draw(tempTexture, new Rectangle((int)(selectorLocation.X + 16 - (tileSizeMultiplier - 1) * 16), (int)(selectorLocation.Y + 16 - (tileSizeMultiplier - 1) * 16), 32, 32), srcRect, tempc, previewRotation, new Vector2(16f, 16f), SpriteEffects.None, 1f);
          }
        }
      }
    }

    /// <summary>
    /// Uses the same 640-pixel culling as DrawTiles and draws only each tile's background layer.
    /// </summary>
    public void DrawBGTiles(SpriteBatch spriteBatch, int xcamera, int ycamera, int gamew, int gameh)
    {
      for (int i = 0; i < tiles.Length; i++)
      {

        if (tiles[i].pos.X > xcamera - 20 * 32 && tiles[i].pos.X < gamew + xcamera + 20 * 32 && tiles[i].pos.Y > ycamera - 20 * 32 && tiles[i].pos.Y < gameh + ycamera + 20 * 32)
        {
          
      
              tiles[i].DrawBackgrounds(spriteBatch);

            
          
          

        }
      }
    }

    //Draw hud shit

    public void DrawHUD(SpriteBatch spriteBatch, int gamew, int gameh)
    {
      // Advances once per HUD draw, giving the caret a 41-frame cycle that is visible for 20 of
      // them.
      blinker++;
      if(blinker > 40)
      {
        blinker = 0;
      }

      // During the network lobby the health bar and editor HUD give way to a dark panel.
      if (!network_Lobby)
      {
      //HP bar
      spriteBatch.Draw(Textures.gradient1, new Rectangle(4, gameh - 32 - 8, gamew, 40), new Color(0, 0, 0, 100));
      // The bar is Health pixels wide, so 128 at full health.
      spriteBatch.Draw(Textures.gradient1, new Rectangle(4, gameh - 32 - 4, player1.Health, 32), new Color(175, 0, 0, 255));

      

      if (EditMode)
      {

        // Shows the preview texture and label chosen in the latest DrawTiles call.
        spriteBatch.Draw(this.tempTexture, new Rectangle(gamew - 32 - 4 + 16, gameh - 32 - 4 + 16, 32, 32), new Rectangle(0, 0, 32, 32), Color.White, this.previewRotation, new Vector2(16f, 16f), SpriteEffects.None, 1f);

        spriteBatch.DrawString(Textures.spritefont1, DisplayString, new Vector2(gamew - Textures.spritefont1.MeasureString(DisplayString).X - 40, gameh - 4 - 16), Color.White);
        
      }
      spriteBatch.Draw(Textures.bar_outline, new Vector2(4, gameh - 32 - 4), Color.White);
      }
      else
      {
        spriteBatch.Draw(Textures.gradient1, new Rectangle(0, gameh - 337, gamew, 338), new Color(0, 0, 0, 150));
      
      }


      int tempchatwidth = 192;
    // Chat Drawing

      if (client != null)
      {
        if (client.Enabled == true)
        {

          if (ChatEnabled)
          {
                // The input box grows with the text, clamped between 192 and 1000 pixels, and is
                // right-aligned.
                spriteBatch.Draw(Textures.gradient1, new Rectangle(gamew - (int)MathHelper.Clamp(Textures.spritefont1.MeasureString(textToSend).X + 8, 192, 1000), gameh - 28, (int)MathHelper.Clamp(Textures.spritefont1.MeasureString(textToSend).X + 12, 192, 1000), 20), new Color(0, 0, 0, 100));
            spriteBatch.DrawString(Textures.spritefont1, textToSend, new Vector2(gamew - Textures.spritefont1.MeasureString(textToSend).X - 8, gameh - 28), Color.White);


            if (blinker < 20)
            {
              spriteBatch.DrawString(Textures.spritefont1, "|", new Vector2(gamew - 8, gameh - 28), Color.White);
            }
          }
          tempchatwidth = 192;



          chat = client.chat;

          for (int i = 0; i < chat.Length; i = i + 1)
          {
            // Measures the widest line plus 4, with 192 as the minimum.
            if (tempchatwidth < Textures.spritefont1.MeasureString(chat[i]).X + 4)
            {
              tempchatwidth = (int)Textures.spritefont1.MeasureString(chat[i]).X + 4;
            }
          }
        
      
          if (!network_Lobby)
          {
            // Drawn with the width from the previous call, before chatboxsize takes the new width.
            spriteBatch.Draw(Textures.gradient1, new Rectangle(gamew - chatboxsize - 8, gameh - (192), chatboxsize, 144), new Color(0, 0, 0, 150));
          }
          chatboxsize = tempchatwidth;

          for (int i = 0; i < chat.Length; i = i + 1)
          {

            // The text width cancels out: the X works out to gamew - chatboxsize - 4, so every
            // line is left-aligned at the same X, 20 pixels apart.
            spriteBatch.DrawString(Textures.spritefont1, chat[i], new Vector2(gamew - Textures.spritefont1.MeasureString(chat[i]).X - (chatboxsize + 4 - Textures.spritefont1.MeasureString(chat[i]).X), gameh - (188 - 0) + i * 20), Color.White);
          }
        }

      }

      //Tile menu

      if (tileMenu)
      {
        if (EditMode)
        {
          //ItemTiles
          menuRectDisplay = new Rectangle(gamew - 100, gameh - NumberOfTiles * 20 - 40, 100, NumberOfTiles * 20);
          // Stored in world space, for MouseFunctions to ignore clicks that land on the menu.
          menuRect = new Rectangle(gamew - 100 + xcamera, gameh - NumberOfTiles * 20 - 40 + ycamera, 100, NumberOfTiles * 20);

          tileNamesPos = new Vector2(gamew - 100, gameh - NumberOfTiles * 20 - 40);

          int heightOfText = 0;
          spriteBatch.Draw(Textures.gradient1, menuRectDisplay, new Color(0, 0, 0, 100));
          // Rows are 20 pixels high. With 22 names the list is 440 high and its top is 480 above
          // the screen bottom.
          for (int i = 0; i < tileNames.Length; i++)
          {

            spriteBatch.DrawString(Textures.spritefont1, tileNames[i], new Vector2(tileNamesPos.X, tileNamesPos.Y + heightOfText), Color.White);

            MouseState tempMouseState = Mouse.GetState();
            Rectangle tempMouseRect = new Rectangle(tempMouseState.X, Mouse.GetState().Y, 1, 1);

            // Uses screen coordinates, since the menu is drawn without the camera offset.
            if (tempMouseRect.Intersects(new Rectangle((int)tileNamesPos.X, (int)tileNamesPos.Y + heightOfText, 100, 20)))
            {
              MouseState mouseState = Mouse.GetState();
              if (mouseState.LeftButton == ButtonState.Pressed)
              {
                Console.WriteLine("You picked : " + tileNames[i]);

                // Row i selects type i + 1, because tileNames starts at White Wall, type 1.
                tileSelectionNumber = i + 1;
              }
            }

            heightOfText += 20;
          }

          // The background picker sits 100 pixels left of the tile picker, and row i becomes the
          // background index.
          menuRectDisplay = new Rectangle(gamew - 200, gameh - NumberOfTilesBg * 20 - 40, 100, NumberOfTilesBg * 20);
          menuRectBg = new Rectangle(gamew - 200 + xcamera, gameh - NumberOfTilesBg * 20 - 40 + ycamera, 100, NumberOfTilesBg * 20);

          tileNamesBgPos = new Vector2(gamew - 200, gameh - NumberOfTilesBg * 20 - 40);

          int hText = 0;
          spriteBatch.Draw(Textures.gradient1, menuRectDisplay, new Color(0, 0, 0, 100));
          for (int i = 0; i < tileNamesBg.Length; i++)
          {

            spriteBatch.DrawString(Textures.spritefont1, tileNamesBg[i], new Vector2(tileNamesBgPos.X, tileNamesBgPos.Y + hText), Color.White);

            MouseState tempMouseState = Mouse.GetState();
            Rectangle tempMouseRect = new Rectangle(tempMouseState.X, Mouse.GetState().Y, 1, 1);

            if (tempMouseRect.Intersects(new Rectangle((int)tileNamesBgPos.X, (int)tileNamesBgPos.Y + hText, 100, 20)))
            {
              if (Mouse.GetState().LeftButton == ButtonState.Pressed)
              {
                currentTileBgIndex = i;
              }
            }

            hText += 20;
          }

        }
      }


      //network play stuff
      if (network_Lobby)
      {
        // Relies on a client existing whenever network_Lobby is set.
        client.DrawLobby(spriteBatch, gamew, gameh);        
      }

    }
    
    #endregion

    /// <summary>
    /// Sets the flag on every tile except air.
    /// </summary>
    public void ChangeLightOverride(bool ovride)
    {
      lightoverride = ovride;

      foreach (Tile t in tiles)
      {
        if (t.type != 0)
        {
          t.lightoverride = ovride;
        }
      }
    }
    


    public void DrawNetworkPlayers(SpriteBatch spriteBatch)
    {
      if(client != null){
        client.Draw(spriteBatch,lightoverride);
      }
      
    }
  }
}
