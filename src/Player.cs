/*
 * Simulates and draws the player of a platformer whose gravity can point down, up, left or right,
 * as selected by Game1.Scene_Rotation. Update is the per-frame entry point. It applies the current
 * effect, rebuilds the hit rectangle and moves the camera. It then reads keyboard and mouse input,
 * advances the grapple hook, applies gravity and friction for the active rotation, and finally
 * adds velocity to pos. Colliding, InLiquid, MoveSliding, CurrentEffect and grappleIsAttached are
 * only read or cleared here, so they have to be set from outside between frames. DrawPlayer
 * renders the rotated sprite followed by the hook and its line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace platformer01
{
    class Player
    {
        #region Fields
        /// <summary>
        /// Jump sound, loaded from sounds/jump by LoadContent.
        /// </summary>
        SoundEffect jump;
        /// <summary>
        /// Player sprite, drawn by DrawPlayer into a 32x32 destination.
        /// </summary>
        private Texture2D CurrentTexture;
        /// <summary>
        /// Content manager passed to the constructor; LoadContent loads every asset through it.
        /// </summary>
        private ContentManager Loader;
        /// <summary>
        /// Keyboard snapshot for this frame. Comparing it with prevKeyboard turns F, V and W into
        /// single presses instead of held repeats.
        /// </summary>
        private KeyboardState currentKeyboard;
        /// <summary>
        /// Last frame's keyboard snapshot, copied from currentKeyboard at the very end of
        /// KeyBoardFunctions.
        /// </summary>
        private KeyboardState prevKeyboard;
        /// <summary>
        /// Mouse snapshot read only by FireGrapple to aim the hook.
        /// </summary>
        MouseState currentmouse;
        /// <summary>
        /// Top-left of the 32 pixel player square in world pixels. Adding 16 to both axes gives the
        /// centre, which the grapple and particles use.
        /// </summary>
        public Vector2 pos = new Vector2(0, 0);
        /// <summary>
        /// Facing: 0 draws the sprite unflipped, 1 draws it flipped horizontally, and any other
        /// value draws no sprite.
        /// </summary>
        public int direction = 1;
        /// <summary>
        /// Set on the last allowed jump and blocks further W jumps. Update clears it once delayer
        /// reaches 0.35 seconds while Colliding is true.
        /// </summary>
        public bool Jumping = false;
        public bool IsInFan = false;
        public bool IsOnCart = false;
        /// <summary>
        /// While true, holding A moves the player the opposite way and sets direction to 1. It is
        /// cleared on any frame A is not held.
        /// </summary>
        public bool SwitchBoolL = false;
        /// <summary>
        /// Mirror of SwitchBoolL for the D key.
        /// </summary>
        public bool SwitchBoolR = false;
        /// <summary>
        /// Switches gravity to a slow drift capped near 1, limits walking to 3 pixels a frame,
        /// blocks W jumps, enables W/S swimming and turns on bubble particles.
        /// </summary>
        public bool InLiquid = false;

        /// <summary>
        /// This is set before any collisions are made, the amount that the player is to be moved before collision
        /// </summary>
        public Vector2 velocity = new Vector2(Vector2.Zero.X, Vector2.Zero.Y);

        /// <summary>
        /// Read to choose ground or air friction, to cap gravity speed at 2.5 and to end the jump
        /// delay. Nothing in this class assigns it after initialisation.
        /// </summary>
        public bool Colliding = true;

        /// <summary>
        /// Gates W jumps. Update sets it back to true on any frame Colliding is true.
        /// </summary>
        public bool CanJump = true;

        /// <summary>
        /// Jump budget. With 2, the first press only bumps currentjumps to 1 because 0 &lt; 1. The
        /// second press fails 1 &lt; 1 and takes the final-jump branch, setting Jumping. With 1,
        /// the first press is already the final jump.
        /// </summary>
        private int maxjumps = 2;

        /// <summary>
        /// Frame time stored by Update so the jump delay can add elapsed seconds.
        /// </summary>
        private GameTime gameTime;

        /// <summary>
        /// Seconds accumulated since the last final jump. It stops growing once it passes 0.35.
        /// </summary>
        private float delayer = 0;

        /// <summary>
        /// True from a final jump until Update clears Jumping after the delay.
        /// </summary>
        private bool delay = false;
        /// <summary>
        /// Non-final jumps taken so far. It resets to 0 on the final jump and when the grapple
        /// attaches.
        /// </summary>
        private int currentjumps;

        /// <summary>
        /// Multiplied by 32 to get the level extent for camera clamping: 128 * 32 = 4096 pixels.
        /// </summary>
        private int tilewidth = 128;
        private int tileheight = 128;

        /// <summary>
        /// Reduced by the acid effect. This class applies no lower bound.
        /// </summary>
        public int Health = 128;

        /// <summary>
        /// Pixels per frame moved by A/D when not sliding and not in liquid. The speed effect sets
        /// it to 6, and a non-zero over_ride_moveSpeed replaces it every frame.
        /// </summary>
        public int moveSpeed = 4;

        /// <summary>
        /// Replaced with the argument at the start of every Update, before UpdateCameraPos or
        /// FireGrapple use it.
        /// </summary>
        public Camera camera;
        /// <summary>
        /// Viewport width given to the constructor. When the scene is rotated left or right, it is
        /// used for the camera's Y axis.
        /// </summary>
        private int gamew;
        private int gameh;

        /// <summary>
        /// Toggled with V. While on, the gravity methods zero velocity and draw the sprite at layer
        /// 1, and W/S move pos directly by 4 pixels.
        /// </summary>
        public bool NoClip = false;
        
        /// <summary>
        /// Rebuilt at the start of Update from pos before that frame's movement. It is 16x32 inset
        /// 8 pixels horizontally when upright and 32x16 inset 8 pixels vertically when sideways.
        /// </summary>
        public Rectangle playerRect;

        /// <summary>
        /// Zero means no override. Any other value is copied into moveSpeed each Update after
        /// PlayerEffects, so it wins over the speed effect.
        /// </summary>
        public int over_ride_moveSpeed;

        /// <summary>
        /// Update compares pos.Y against its Y to decide whether the player is far enough into
        /// liquid to emit bubbles.
        /// </summary>
        public Rectangle currentTileRect;

        public int currentTileRectI;

        /// <summary>
        /// Colour passed to ParticleManager for the bubble particles.
        /// </summary>
        public Color bubbleColor;

        /// <summary>
        /// Compared each frame against "clean", "speed" and "acid". Any other value, including
        /// null, leaves the current settings unchanged.
        /// </summary>
        public string CurrentEffect;

        /// <summary>
        /// Tint passed to spriteBatch.Draw, chosen by PlayerEffects.
        /// </summary>
        public Color playerColor = Color.White;

        /// <summary>
        /// When true, A/D add to velocity instead of moving pos, and ground friction drops from
        /// 0.25 to 0.01 per frame.
        /// </summary>
        public bool MoveSliding = false;

        #region variables for grapple
        /// <summary>
        /// Set on the first frame the hook is attached. While true, every gravity method zeroes
        /// velocity, so only the grapple pull moves the player. A, D or a W jump clears it.
        /// </summary>
        public bool Grappled = false;

        /// <summary>
        /// Set when input breaks off an active grapple and cleared by ResetGrapple. It is not read
        /// in this class.
        /// </summary>
        public bool GrappleHasBeenReset = false;

        /// <summary>
        /// Hook sprite, drawn 8x8 by DrawGrapple.
        /// </summary>
        Texture2D grappleTexture;

        /// <summary>
        /// World position of the hook tip. It starts at the player centre when fired or reset.
        /// </summary>
        public Vector2 grapplePos;

        /// <summary>
        /// Per-frame hook step, 16 pixels along the aim direction, set once by FireGrapple.
        /// </summary>
        float grappleMoveposX;
        float grappleMoveposY;

        /// <summary>
        /// Per-frame pull step of 8 pixels toward the hook, recomputed each attached frame.
        /// </summary>
        float playermoveposX;
        float playermoveposY;

        /// <summary>
        /// Angle of the vector from the target to the player centre. Negating its cosine and sine
        /// therefore points from the player toward the target.
        /// </summary>
        float grappleRot;

        /// <summary>
        /// Copy of the aim angle taken at fire time, so the drawn hook keeps the direction it was
        /// launched in.
        /// </summary>
        public float grappleRotDisplay;

        /// <summary>
        /// True while the hook is in flight. GrappleMechanics advances it and counts length each
        /// frame.
        /// </summary>
        public bool grappleIsFired;

        /// <summary>
        /// While true, GrappleMechanics pulls the player toward grapplePos. This class only ever
        /// sets it to false.
        /// </summary>
        public bool grappleIsAttached;

        /// <summary>
        /// Controls whether DrawGrapple draws the hook sprite.
        /// </summary>
        public bool grappleVisible;

        /// <summary>
        /// When true, the attached pull stops moving the player. It is not assigned in this class.
        /// </summary>
        public bool playerAndGrapple;

        /// <summary>
        /// Frames the hook has flown. After the increment that makes it 36 the hook resets, so
        /// reach is about 36 * 16 = 576 pixels. Any value above 0 draws the rope line.
        /// </summary>
        public int length;
        #endregion

        /// <summary>
        /// Makes the attach setup in GrappleMechanics run only once per shot. FireGrapple clears
        /// it.
        /// </summary>
        private bool once1 = false;

        /// <summary>
        /// Absolute per-axis movement since the last UpdateCameraPos call. It is used as the camera
        /// step.
        /// </summary>
        private Vector2 difference;

        /// <summary>
        /// Scales the 6.375 jump impulse. The initial 2 gives 12.75, "clean" gives 6.375 and
        /// "speed" gives 9.5625.
        /// </summary>
        private float jumpMult = 2;

        /// <summary>
        /// Sprite layer depth: 0.4 normally and 1 in noclip.
        /// </summary>
        private float layer = 0.4f;

        #endregion

        #region Constructors
        /// <summary>
        /// Stores the viewport size and loads the textures and sound immediately, so the content
        /// manager must already be able to resolve "player", "hook" and "sounds/jump".
        /// </summary>
        public Player(ContentManager manager, int gamew1, int gameh1)
        {
            gamew = gamew1;
            gameh = gameh1;
            Loader = manager;
            LoadContent();
        }
        #endregion
        #region InternalFunctions

        private void LoadContent()
        {
            CurrentTexture = Loader.Load<Texture2D>("player");
            grappleTexture = Loader.Load<Texture2D>("hook");
            jump = Loader.Load<SoundEffect>("sounds/jump");
        }

        /// <summary>
        /// Runs each frame after input. It moves a flying hook, cancels it when range runs out, and
        /// pulls the player toward an attached hook.
        /// </summary>
        private void GrappleMechanics()
        {
            if (grappleIsFired == true)
            {
                length += 1;
                grapplePos.Y += grappleMoveposY;
                grapplePos.X += grappleMoveposX;
            }
            
            // Range limit. This is checked every frame, but length only grows while the hook is
            // flying.
            if (length > 35)
            {
                grappleIsFired = false;
                grappleVisible = false;
                ResetGrapple();
            }

            if (grappleIsAttached == true)
            {
                // The pull step is derived from grappleRot before it is recomputed below. It
                // therefore uses last frame's angle, or the launch angle on the first attached
                // frame.
                playermoveposY = -(float)Math.Sin(grappleRot) * 8;
                playermoveposX = -(float)Math.Cos(grappleRot) * 8;
                // Angle from the hook to the player centre, recomputed from current positions.
                grappleRot = (float)Math.Atan2((pos.Y + 16) - grapplePos.Y, (pos.X + 16) - grapplePos.X);

                

                // First attached frame only: the jump count is restored, Grappled freezes gravity
                // and the hook stops flying.
                if (once1 == false)
                {
                    currentjumps = 0;
                    Grappled = true;
                    grappleIsFired = false;
                    once1 = true;
                }
                if (playerAndGrapple == false)
                {
                    pos.Y += playermoveposY;
                    pos.X += playermoveposX;
                }
                
            }

            
        }

        /// <summary>
        /// Aims from the player centre toward the mouse in world space. For Down, the world point
        /// is camera.pos plus the mouse. For Up, both screen axes are mirrored against the window
        /// size. Left and Right swap the mouse axes. Example for Down: with the player at
        /// (100,200), the camera at (0,0) and the mouse at (300,200), x = 116 - 300 = -184 and y =
        /// 216 - 200 = 16. The angle is about 175 degrees, giving a step of about (15.9, -1.4):
        /// right and slightly up.
        /// </summary>
        private void FireGrapple()
        {
            currentmouse = Mouse.GetState();
            float y = 0;
            float x = 0;
            if (Game1.Scene_Rotation == RotationTypes.Down)
            {
                y = (pos.Y + 16) - (camera.pos.Y + currentmouse.Y);
                x = (pos.X + 16) - (camera.pos.X + currentmouse.X);
            }
            if (Game1.Scene_Rotation == RotationTypes.Up)
            {
                y = (pos.Y + 16) - (camera.pos.Y + Game1.window_height - currentmouse.Y);
                x = (pos.X + 16) - (camera.pos.X + Game1.window_width - currentmouse.X);
            }
            if (Game1.Scene_Rotation == RotationTypes.Left)
            {
                x = (pos.X + 16) - (camera.pos.X + currentmouse.Y);
                y = (pos.Y + 16) - (-currentmouse.X + Game1.window_width + camera.pos.Y);
            }
            if (Game1.Scene_Rotation == RotationTypes.Right)
            {
                x = (pos.X + 16) - (-currentmouse.Y + Game1.window_height + camera.pos.X);
                y = (pos.Y + 16) - (camera.pos.Y + currentmouse.X);
            }
            grappleRot = (float)Math.Atan2(y, x);
            grappleRotDisplay = grappleRot;

            grappleIsFired = true;
            grappleIsAttached = false;
            // The hook starts from the player centre, and length restarts at 0, so range is
            // counted from this shot.
            grapplePos = new Vector2(pos.X + 16, pos.Y + 16);
            Grappled = false;
            grappleVisible = true;
            length = 0;
            grappleMoveposY = -(float)Math.Sin(grappleRot) * 16;
            grappleMoveposX = -(float)Math.Cos(grappleRot) * 16;

            once1 = false;
        }

        /// <summary>
        /// Dead-zone camera. When the player is past 65 percent of the view on an axis, the camera
        /// moves forward by the player's movement since the last call. When the player is before 35
        /// percent, it moves back by that amount. Example: with gamew 1000, pos.X 800 and
        /// camera.pos.X 100, 100 &lt; 800 - 650 holds, so the camera follows. prevpos starts at
        /// zero, so on the first call difference equals the absolute position.
        /// </summary>
        private void UpdateCameraPos()
        {
            
            difference.X = Math.Abs(pos.X - prevpos.X);
            difference.Y = Math.Abs(pos.Y - prevpos.Y);

            // With the scene turned sideways, the screen's width lies along world Y, so gameh and
            // gamew swap roles.
            if (Game1.Scene_Rotation == RotationTypes.Left || Game1.Scene_Rotation == RotationTypes.Right)
            {
                if (camera.pos.X < pos.X - gameh * 0.65f)
                {
                    camera.pos.X += difference.X;
                }

                if (camera.pos.X > pos.X - gameh * 0.35f)
                {
                    camera.pos.X += -difference.X;
                }

                if (camera.pos.Y < pos.Y - gamew * 0.65f)
                {
                    camera.pos.Y += difference.Y;
                }

                if (camera.pos.Y > pos.Y - gamew * 0.35f)
                {
                    camera.pos.Y += -difference.Y;
                }
            }
            else
            {
                if (camera.pos.X < pos.X - gamew * 0.65f)
                {
                    camera.pos.X += difference.X;
                }

                if (camera.pos.X > pos.X - gamew * 0.35f)
                {
                    camera.pos.X += -difference.X;
                }

                if (camera.pos.Y < pos.Y - gameh * 0.65f)
                {
                    camera.pos.Y += difference.Y;
                }

                if (camera.pos.Y > pos.Y - gameh * 0.35f)
                {
                    camera.pos.Y += -difference.Y;
                }
            }

            // The camera is clamped to 0 .. 4096 minus the view size. X is floored before being
            // capped, while Y is capped before being floored, so only Y is guaranteed to end at 0
            // or more.
            if (camera.pos.X < 0)
            {
                camera.pos.X = 0;
            }

            if (Game1.Scene_Rotation == RotationTypes.Left || Game1.Scene_Rotation == RotationTypes.Right)
            {
                if (camera.pos.X > tilewidth * 32 - gameh)
                {
                    camera.pos.X = tilewidth * 32 - gameh;
                }

                if (camera.pos.Y > tileheight * 32 - gamew)
                {
                    camera.pos.Y = tileheight * 32 - gamew;
                }
            }
            else
            {
                if (camera.pos.X > tilewidth * 32 - gamew)
                {
                    camera.pos.X = tilewidth * 32 - gamew;
                }

                if (camera.pos.Y > tileheight * 32 - gameh)
                {
                    camera.pos.Y = tileheight * 32 - gameh;
                }
            }
            
            if (camera.pos.Y < 0)
            {
                camera.pos.Y = 0;
            }

            // Recorded last, so the next difference covers all movement since this point,
            // including changes made outside Update.
            prevpos = pos;
        }

        /// <summary>
        /// Downward gravity and friction. In liquid, it sinks by 0.057 per frame up to 1, and
        /// without S held it eases a faster sink back by 0.05. In air, it adds 0.357 per frame up
        /// to 16. On ground, it adds 0.357 but clamps to 2.5. Horizontal friction follows, and
        /// Grappled finally zeroes everything.
        /// </summary>
        private void PlayerGravity()
        {
           
            if (NoClip == true)
            {
                velocity = Vector2.Zero;
                layer = 1;
            }
            if (NoClip == false)
            {
                layer = 0.4f;
                if (InLiquid == true)
                {
                    if (velocity.Y < 1)
                    {
                        velocity.Y += 0.057f;
                    }

                    if (currentKeyboard.IsKeyUp(Keys.S) && velocity.Y > 1)
                    {
                        velocity.Y -= 0.05f;
                    }
                }
                else
                {
                    if (velocity.Y < 16 && Colliding == false)
                    {
                        velocity.Y += 0.357f;
                    }

                    if (velocity.Y < 2.5 && Colliding == true)
                    {
                        velocity.Y += 0.357f;
                    }

                    if (velocity.Y > 2.5 && Colliding == true)
                    {
                        velocity.Y = 2.5f;
                    }
                }

                // Ground friction moves X toward zero by 0.25, or 0.01 while sliding, and snaps a
                // small overshoot to 0. Example: 0.1 - 0.25 = -0.15, which lies in (-0.25, 0), so
                // X becomes 0 and the negative branch is skipped.
                if (Colliding == true)
                {
                    if (velocity.X > 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.X -= 0.25f;
                        }
                        else
                        {
                            velocity.X -= 0.01f;
                        }
                        
                        if (velocity.X < 0 && velocity.X > -0.25f)
                        {
                            velocity.X = 0;
                        }        
                    }
                    if (velocity.X < 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.X += 0.25f;
                        }
                        else
                        {
                            velocity.X += 0.01f;
                        }
                        
                        if (velocity.X > 0 && velocity.X < 0.25f)
                        {
                            velocity.X = 0;
                        }    
                    }
                }
                else
                {
                    if (velocity.X > 0)
                    {
                        velocity.X -= 0.05f;
                    }
                    if (velocity.X < 0)
                    {
                        velocity.X += 0.05f;
                    }
                }
            }
            
               

            // Applied after everything else, so an attached grapple overrides gravity, swimming
            // and friction.
            if (Grappled == true)
            {
                velocity.Y = 0;
                velocity.X = 0;
            }

            

        }

        /// <summary>
        /// Upward-gravity mirror of PlayerGravity. Signs on Y are flipped, and friction still acts
        /// on X. The liquid easing is still keyed to S.
        /// </summary>
        private void PlayerGravityUp()
        {

            if (NoClip == true)
            {
                velocity = Vector2.Zero;
                layer = 1;
            }
            if (NoClip == false)
            {
                layer = 0.4f;
                if (InLiquid == true)
                {
                    if (velocity.Y > -1)
                    {
                        velocity.Y -= 0.057f;
                    }

                    if (currentKeyboard.IsKeyUp(Keys.S) && velocity.Y < -1)
                    {
                        velocity.Y += 0.05f;
                    }
                }
                else
                {
                    if (velocity.Y > -16 && Colliding == false)
                    {
                        velocity.Y -= 0.357f;
                    }

                    if (velocity.Y > -2.5 && Colliding == true)
                    {
                        velocity.Y -= 0.357f;
                    }

                    if (velocity.Y < -2.5 && Colliding == true)
                    {
                        velocity.Y = -2.5f;
                    }
                }

                if (Colliding == true)
                {
                    if (velocity.X > 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.X -= 0.25f;
                        }
                        else
                        {
                            velocity.X -= 0.01f;
                        }

                        if (velocity.X < 0 && velocity.X > -0.25f)
                        {
                            velocity.X = 0;
                        }
                    }
                    if (velocity.X < 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.X += 0.25f;
                        }
                        else
                        {
                            velocity.X += 0.01f;
                        }

                        if (velocity.X > 0 && velocity.X < 0.25f)
                        {
                            velocity.X = 0;
                        }
                    }
                }
                else
                {
                    if (velocity.X > 0)
                    {
                        velocity.X -= 0.05f;
                    }
                    if (velocity.X < 0)
                    {
                        velocity.X += 0.05f;
                    }
                }
            }



            if (Grappled == true)
            {
                velocity.Y = 0;
                velocity.X = 0;
            }
        }

        /// <summary>
        /// Gravity along +X for the Left rotation. The liquid, air and ground rules match
        /// PlayerGravity with X and Y exchanged, so friction acts on Y.
        /// </summary>
        private void PlayerGravityLeft()
        {

            if (NoClip == true)
            {
                velocity = Vector2.Zero;
                layer = 1;
            }
            if (NoClip == false)
            {
                layer = 0.4f;
                if (InLiquid == true)
                {
                    if (velocity.X < 1)
                    {
                        velocity.X += 0.057f;
                    }

                    if (currentKeyboard.IsKeyUp(Keys.S) && velocity.X > 1)
                    {
                        velocity.X -= 0.05f;
                    }
                }
                else
                {
                    if (velocity.X < 16 && Colliding == false)
                    {
                        velocity.X += 0.357f;
                    }

                    if (velocity.X < 2.5 && Colliding == true)
                    {
                        velocity.X += 0.357f;
                    }

                    if (velocity.X > 2.5 && Colliding == true)
                    {
                        velocity.X = 2.5f;
                    }
                }

                if (Colliding == true)
                {
                    if (velocity.Y > 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.Y -= 0.25f;
                        }
                        else
                        {
                            velocity.Y -= 0.01f;
                        }

                        if (velocity.Y < 0 && velocity.Y > -0.25f)
                        {
                            velocity.Y = 0;
                        }
                    }
                    if (velocity.Y < 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.Y += 0.25f;
                        }
                        else
                        {
                            velocity.Y += 0.01f;
                        }

                        if (velocity.Y > 0 && velocity.Y < 0.25f)
                        {
                            velocity.Y = 0;
                        }
                    }
                }
                else
                {
                    if (velocity.Y > 0)
                    {
                        velocity.Y -= 0.05f;
                    }
                    if (velocity.Y < 0)
                    {
                        velocity.Y += 0.05f;
                    }
                }
            }



            if (Grappled == true)
            {
                velocity.Y = 0;
                velocity.X = 0;
            }
        }

        /// <summary>
        /// Gravity along -X for the Right rotation. It mirrors PlayerGravityLeft, and friction acts
        /// on Y.
        /// </summary>
        private void PlayerGravityRight()
        {

            if (NoClip == true)
            {
                velocity = Vector2.Zero;
                layer = 1;
            }
            if (NoClip == false)
            {
                layer = 0.4f;
                if (InLiquid == true)
                {
                    if (velocity.X > -1)
                    {
                        velocity.X -= 0.057f;
                    }

                    if (currentKeyboard.IsKeyUp(Keys.S) && velocity.X < -1)
                    {
                        velocity.X += 0.05f;
                    }
                }
                else
                {
                    if (velocity.X > -16 && Colliding == false)
                    {
                        velocity.X -= 0.357f;
                    }

                    if (velocity.X > -2.5 && Colliding == true)
                    {
                        velocity.X -= 0.357f;
                    }

                    if (velocity.X < -2.5 && Colliding == true)
                    {
                        velocity.X = -2.5f;
                    }
                }

                if (Colliding == true)
                {
                    if (velocity.Y > 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.Y -= 0.25f;
                        }
                        else
                        {
                            velocity.Y -= 0.01f;
                        }

                        if (velocity.Y < 0 && velocity.Y > -0.25f)
                        {
                            velocity.Y = 0;
                        }
                    }
                    if (velocity.Y < 0)
                    {
                        if (MoveSliding == false)
                        {
                            velocity.Y += 0.25f;
                        }
                        else
                        {
                            velocity.Y += 0.01f;
                        }

                        if (velocity.Y > 0 && velocity.Y < 0.25f)
                        {
                            velocity.Y = 0;
                        }
                    }
                }
                else
                {
                    if (velocity.Y > 0)
                    {
                        velocity.Y -= 0.05f;
                    }
                    if (velocity.Y < 0)
                    {
                        velocity.Y += 0.05f;
                    }
                }
            }



            if (Grappled == true)
            {
                velocity.Y = 0;
                velocity.X = 0;
            }
        }

        /// <summary>
        /// Applies the current effect each frame. The acid effect drains Health and emits
        /// particles.
        /// </summary>
        private void PlayerEffects()
        {
            if (CurrentEffect == "clean")
            {
                playerColor = Color.White;
                jumpMult = 1;
                maxjumps = 2;
            }

            if (CurrentEffect == "speed")
            {
                playerColor = Color.Orange;
                moveSpeed = 6;
                jumpMult = 1.5f;
                maxjumps = 1;
            }

            // In liquid, acid takes 1 health every frame with a particle. Out of liquid, time2
            // counts 0 to 8, so 1 health is lost every 9 frames. time3 counts those losses, and on
            // the 4th loss (about 36 frames) two particles appear and the count restarts.
            if (CurrentEffect == "acid")
            {
                playerColor = Color.Lime;

                if (InLiquid == true)
                {
                    Health -= 1;
                    ParticleManager.AddParticle(new Vector2(pos.X + 16, pos.Y + 16), 0, Color.IndianRed);
                }
                else
                {
                    if (time2 < 8)
                    {
                        time2 += 1;
                    }
                    else
                    {
                        Health -= 1;
                        time2 = 0;
                        time3 += 1;
                    }

                    if (time3 > 3)
                    {
                        ParticleManager.AddParticle(new Vector2(pos.X + 16, pos.Y + 16), 0, Color.IndianRed);
                        ParticleManager.AddParticle(new Vector2(pos.X + 16, pos.Y + 16), 0, Color.IndianRed);
                        time3 = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Reads input in a fixed order: zoom, grapple, noclip toggle, walking or sliding, jumping,
        /// swimming, noclip flight. It ends by saving the keyboard for next frame's edge checks.
        /// </summary>
        private void KeyBoardFunctions()
        {
            currentKeyboard = Keyboard.GetState();
            currentState = Mouse.GetState();



            // Ctrl plus the wheel changes zoom by 0.1 steps. f is the previous wheel value minus
            // the current one, so a rising wheel value makes f negative and lowers Zoom. prevState
            // only advances while Ctrl is held.
            if (currentKeyboard.IsKeyDown(Keys.LeftControl) == true)
            {
                float f = prevState.ScrollWheelValue - currentState.ScrollWheelValue;
                if (f < 0)
                {
                    camera.Zoom -= 0.1f;
                }
                if (f > 1)
                {
                    camera.Zoom += 0.1f;
                }
                prevState = currentState;
            }

            // Pressing F always refires, replacing any flying or attached hook.
            if (currentKeyboard.IsKeyDown(Keys.F) == true && prevKeyboard.IsKeyUp(Keys.F) == true)
            {
                FireGrapple();
            }

            // V toggles noclip and logs the new state to the console.
            if (currentKeyboard.IsKeyDown(Keys.V) == true && prevKeyboard.IsKeyUp(Keys.V) == true)
            {
                NoClip = !NoClip;
                Console.WriteLine("Noclip: " + NoClip);
            }

            if (MoveSliding == false)
            {
                // Holding A first takes 0.1 off velocity pointing the other way, relative to the
                // rotation, to counter momentum. It then moves pos directly.
                if (currentKeyboard.IsKeyDown(Keys.A))
                {
                    if (Game1.Scene_Rotation == RotationTypes.Down && velocity.X > 0)
                    {
                        velocity.X -= 0.1f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Up && velocity.X < 0)
                    {
                        velocity.X += 0.1f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Left && velocity.Y < 0)
                    {
                        velocity.Y += 0.1f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right && velocity.Y > 0)
                    {
                        velocity.Y -= 0.1f;
                    }

                    // Direct walk. It uses moveSpeed, or a fixed 3 pixels in liquid. The direction
                    // is reversed when SwitchBoolL is set.
                    if (Grappled == false)
                    {
                        if (this.SwitchBoolL)
                        {
                            if (Game1.Scene_Rotation == RotationTypes.Down)
                            {
                                pos.X += moveSpeed;
                                direction = 1;
                            }
                            if (Game1.Scene_Rotation == RotationTypes.Up)
                            {
                                pos.X -= moveSpeed;
                                direction = 0;
                            }
                            if (Game1.Scene_Rotation == RotationTypes.Left)
                            {
                                pos.Y -= moveSpeed;
                                direction = 1;
                            }
                            if (Game1.Scene_Rotation == RotationTypes.Right)
                            {
                                pos.Y += moveSpeed;
                                direction = 0;
                            }


                        }
                        else
                        {
                            if (InLiquid == false)
                            {
                                if (Game1.Scene_Rotation == RotationTypes.Down)
                                {
                                    pos.X -= moveSpeed;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Up)
                                {
                                    pos.X += moveSpeed;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Left)
                                {
                                    pos.Y += moveSpeed;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Right)
                                {
                                    pos.Y -= moveSpeed;
                                }
                            }
                            else
                            {
                                if (Game1.Scene_Rotation == RotationTypes.Down)
                                {
                                    pos.X -= 3;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Up)
                                {
                                    pos.X += 3;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Left)
                                {
                                    pos.Y += 3;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Right)
                                {
                                    pos.Y -= 3;
                                }
                            }
                            direction = 0;
                        }
                    }
                    // Pressing A while attached only releases the grapple. Walking resumes on the
                    // next frame because the walk check above ran first.
                    if (Grappled == true)
                    {
                        Grappled = false;
                        GrappleHasBeenReset = true;
                    }

                    // Facing is forced to 0 unless the reversed walk set it.
                    if (this.SwitchBoolL == false)
                    {
                        direction = 0;
                    }
                }
                else
                {
                    this.SwitchBoolL = false;
                }

                // D mirrors the A handling, with SwitchBoolR for reversal, and faces the player
                // with direction 1.
                if (currentKeyboard.IsKeyDown(Keys.D))
                {
                    if (Game1.Scene_Rotation == RotationTypes.Down && velocity.X < 0)
                    {
                        velocity.X += 0.1f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Up && velocity.X > 0)
                    {
                        velocity.X -= 0.1f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Left && velocity.Y > 0)
                    {
                        velocity.Y -= 0.1f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right && velocity.Y < 0)
                    {
                        velocity.Y += 0.1f;
                    }

                    if (Grappled == false)
                    {
                        if (this.SwitchBoolR)
                        {
                            if (Game1.Scene_Rotation == RotationTypes.Down)
                            {
                                pos.X -= moveSpeed;
                                direction = 0;
                            }
                            if (Game1.Scene_Rotation == RotationTypes.Up)
                            {
                                pos.X += moveSpeed;
                                direction = 1;
                            }
                            if (Game1.Scene_Rotation == RotationTypes.Left)
                            {
                                pos.Y += moveSpeed;
                                direction = 0;
                            }
                            if (Game1.Scene_Rotation == RotationTypes.Right)
                            {
                                pos.Y -= moveSpeed;
                                direction = 1;
                            }
                        }
                        else
                        {
                            if (InLiquid == false)
                            {
                                if (Game1.Scene_Rotation == RotationTypes.Down)
                                {
                                    pos.X += moveSpeed;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Up)
                                {
                                    pos.X -= moveSpeed;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Left)
                                {
                                    pos.Y -= moveSpeed;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Right)
                                {
                                    pos.Y += moveSpeed;
                                }
                            }
                            else
                            {
                                if (Game1.Scene_Rotation == RotationTypes.Down)
                                {
                                    pos.X += 3;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Up)
                                {
                                    pos.X -= 3;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Left)
                                {
                                    pos.Y -= 3;
                                }
                                if (Game1.Scene_Rotation == RotationTypes.Right)
                                {
                                    pos.Y += 3;
                                }
                            }

                            direction = 1;
                        }
                    }
                    if (Grappled == true)
                    {
                        Grappled = false;
                        GrappleHasBeenReset = true;
                    }
                }
                else
                {
                    this.SwitchBoolR = false;
                }

            }


            // While sliding, A/D change velocity by 0.5 per frame up to a magnitude of 12 along
            // the rotation's walking axis. They never touch pos.
            if (MoveSliding == true)
            {
                if (currentKeyboard.IsKeyDown(Keys.A))
                {
                    if (Game1.Scene_Rotation == RotationTypes.Down && velocity.X > -12)
                    {
                        velocity.X -= 0.5f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Up && velocity.X < 12)
                    {
                        velocity.X += 0.5f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Left && velocity.Y < 12)
                    {
                        velocity.Y += 0.5f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right && velocity.Y > -12)
                    {
                        velocity.Y -= 0.5f;
                    }
                    direction = 0;
                }
                if (currentKeyboard.IsKeyDown(Keys.D))
                {
                    if (Game1.Scene_Rotation == RotationTypes.Down && velocity.X < 12)
                    {
                        velocity.X += 0.5f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Up && velocity.X > -12)
                    {
                        velocity.X -= 0.5f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Left && velocity.Y > -12)
                    {
                        velocity.Y -= 0.5f;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right && velocity.Y < 12)
                    {
                        velocity.Y += 0.5f;
                    }
                    direction = 1;
                }
            }



            // A jump needs a fresh W press, Jumping false, no liquid and CanJump. It replaces the
            // velocity component opposite gravity with 6.375 * jumpMult. Only the final jump of
            // the budget sets Jumping and starts the 0.35 second delay.
            if (NoClip == false)
            {
                if (currentKeyboard.IsKeyDown(Keys.W) && prevKeyboard.IsKeyUp(Keys.W) && Jumping == false && InLiquid == false && CanJump == true)
                {
                    // A jump off an attached grapple releases it, so gravity applies again.
                    if (Grappled == true)
                    {
                        Grappled = false;
                        GrappleHasBeenReset = true;
                    }

                    if (currentjumps < maxjumps - 1)
                    {
                        currentjumps += 1;

                        if (Game1.Scene_Rotation == RotationTypes.Down)
                        {
                            velocity.Y = -6.375f * jumpMult;
                        }
                        if (Game1.Scene_Rotation == RotationTypes.Up)
                        {
                            velocity.Y = 6.375f * jumpMult;
                        }
                        if (Game1.Scene_Rotation == RotationTypes.Left)
                        {
                            velocity.X = -6.375f * jumpMult;
                        }
                        if (Game1.Scene_Rotation == RotationTypes.Right)
                        {
                            velocity.X = 6.375f * jumpMult;
                        }
                    }
                    else
                    {
                        if (Game1.Scene_Rotation == RotationTypes.Down)
                        {
                            velocity.Y = -6.375f * jumpMult;
                        }
                        if (Game1.Scene_Rotation == RotationTypes.Up)
                        {
                            velocity.Y = 6.375f * jumpMult;
                        }
                        if (Game1.Scene_Rotation == RotationTypes.Left)
                        {
                            velocity.X = -6.375f * jumpMult;
                        }
                        if (Game1.Scene_Rotation == RotationTypes.Right)
                        {
                            velocity.X = 6.375f * jumpMult;
                        }
                        Jumping = true;
                        currentjumps = 0;
                        delayer = 0;
                        delay = true;
                    }
                }           
            }

            
            // Swimming nudges velocity.Y by 0.25 per frame up to 1.5 either way. It acts on Y
            // under every rotation.
            if (currentKeyboard.IsKeyDown(Keys.W) && InLiquid == true && velocity.Y > -1.5f)
            {
                velocity.Y -= 0.25f;
            }

            if (currentKeyboard.IsKeyDown(Keys.S) && InLiquid == true && velocity.Y < 1.5f)
            {
                velocity.Y += 0.25f;
            }



            // Noclip flight moves pos by 4 pixels along the gravity axis. Velocity is zeroed later
            // by the gravity method.
            if (NoClip == true)
            {

                if (currentKeyboard.IsKeyDown(Keys.W))
                {
                    if (Game1.Scene_Rotation == RotationTypes.Down)
                    {
                        pos.Y -= 4;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Up)
                    {
                        pos.Y += 4;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Left)
                    {
                        pos.X -= 4;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right)
                    {
                        pos.X += 4;
                    }
                }
                if (currentKeyboard.IsKeyDown(Keys.S))
                {
                    if (Game1.Scene_Rotation == RotationTypes.Down)
                    {
                        pos.Y += 4;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Up)
                    {
                        pos.Y -= 4;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Left)
                    {
                        pos.X += 4;
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right)
                    {
                        pos.X -= 4;
                    }
                }
            }


            // This must stay last, so the next frame's edge checks compare against this frame.
            prevKeyboard = currentKeyboard;
        }
        #endregion

        #region Game Functions
        /// <summary>
        /// Returns the hook to the player centre, hidden and idle, and clears Grappled.
        /// GrappleMechanics calls it when range runs out.
        /// </summary>
        public void ResetGrapple()
        {
            GrappleHasBeenReset = false;
            grappleIsFired = false;
            grappleIsAttached = false;
            grapplePos = new Vector2(pos.X + 16, pos.Y + 16);
            Grappled = false;
            grappleVisible = false;
            length = 0;
        }

        /// <summary>
        /// Position at the end of the last UpdateCameraPos, used to measure camera steps.
        /// </summary>
        private Vector2 prevpos = Vector2.Zero;
        #endregion
        #region PublicFunctions

        /// <summary>
        /// Per-frame update. The camera follows movement made since its last call, before this
        /// frame's input and physics run. Direct pos moves from input happen before pos +=
        /// velocity, so both land in the same frame.
        /// </summary>
        public void Update(GameTime gametime, Camera camera1)
        {
            PlayerEffects();

            if (Game1.Scene_Rotation == RotationTypes.Up || Game1.Scene_Rotation == RotationTypes.Down)
            {
                playerRect = new Rectangle((int)pos.X + 8, (int)pos.Y, 16, 32);
            }
            if (Game1.Scene_Rotation == RotationTypes.Left || Game1.Scene_Rotation == RotationTypes.Right)
            {
                playerRect = new Rectangle((int)pos.X, (int)pos.Y + 8, 32, 16);
            }

            camera = camera1;

            gameTime = gametime;
            if (over_ride_moveSpeed != 0)
            {
                moveSpeed = over_ride_moveSpeed;
            }

            UpdateCameraPos();
            KeyBoardFunctions();
            GrappleMechanics();

            // Exactly one gravity method runs when Scene_Rotation holds one of the four rotations.
            if (Game1.Scene_Rotation == RotationTypes.Down)
            {
                PlayerGravity();
            }

            
            if (Game1.Scene_Rotation == RotationTypes.Up)
            {
                PlayerGravityUp();
            }

            
            if (Game1.Scene_Rotation == RotationTypes.Left)
            {
                PlayerGravityLeft();
            }

            
            if (Game1.Scene_Rotation == RotationTypes.Right)
            {
                PlayerGravityRight();
            }

            pos += velocity;

            // Example: a final jump sets delayer to 0. Time accumulates until it reaches 0.35
            // seconds, about 21 steps at 1/60 second. Jumping clears on the first frame after that
            // with Colliding true.
            if (delayer <= 0.35f)
            {
                delayer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (delayer >= 0.35f && delay == true && Colliding == true)
            {
                Jumping = false;
                delay = false;
            }

            if (Colliding == true && CanJump == false)
            {
                CanJump = true;
            }

            // Bubbles are emitted every 4th frame, when time1 reaches 4, while in liquid and below
            // the top of currentTileRect.
            time1 += 1;
            if (time1 > 3)
            {
                if (InLiquid && pos.Y > currentTileRect.Y)
                {
                    ParticleManager.AddParticle(new Vector2(pos.X + 16, pos.Y + 6), 2, bubbleColor);
                }
                time1 = 0;
            }
        }

        /// <summary>
        /// Acid timers: time2 counts frames between health losses, and time3 counts losses between
        /// particle bursts.
        /// </summary>
        int time2 = 0, time3 = 0;

        /// <summary>
        /// Frame counter for bubble emission.
        /// </summary>
        int time1 = 0;

        /// <summary>
        /// Draws into a 32x32 rectangle offset by 16 to match the (16,16) origin, so rotation turns
        /// the sprite about pos + 16. Upright scenes pass the scene rotation value as the angle,
        /// while Left and Right use -90 and 90 degrees.
        /// </summary>
        public void DrawPlayer(SpriteBatch spriteBatch)
        {
            if (direction == 0)
            {
                if (Game1.Scene_Rotation == RotationTypes.Down || Game1.Scene_Rotation == RotationTypes.Up)
                {
                    spriteBatch.Draw(CurrentTexture, new Rectangle((int)pos.X + 16, (int)pos.Y + 16, 32, 32), null, playerColor, Game1.Scene_Rotation, new Vector2(16, 16), SpriteEffects.None, layer);
                }
                else
                {
                    if (Game1.Scene_Rotation == RotationTypes.Left)
                    {
                        spriteBatch.Draw(CurrentTexture, new Rectangle((int)pos.X + 16, (int)pos.Y + 16, 32, 32), null, playerColor, MathHelper.ToRadians(-90), new Vector2(16, 16), SpriteEffects.None, layer);
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right)
                    {
                        spriteBatch.Draw(CurrentTexture, new Rectangle((int)pos.X + 16, (int)pos.Y + 16, 32, 32), null, playerColor, MathHelper.ToRadians(90), new Vector2(16, 16), SpriteEffects.None, layer);
                    }
                }


            }
            if (direction == 1)
            {
                if (Game1.Scene_Rotation == RotationTypes.Down || Game1.Scene_Rotation == RotationTypes.Up)
                {
                    spriteBatch.Draw(CurrentTexture, new Rectangle((int)pos.X + 16, (int)pos.Y + 16, 32, 32), null, playerColor, Game1.Scene_Rotation, new Vector2(16, 16), SpriteEffects.FlipHorizontally, layer);

                }
                else
                {
                    if (Game1.Scene_Rotation == RotationTypes.Left)
                    {
                        spriteBatch.Draw(CurrentTexture, new Rectangle((int)pos.X + 16, (int)pos.Y + 16, 32, 32), null, playerColor, MathHelper.ToRadians(-90), new Vector2(16, 16), SpriteEffects.FlipHorizontally, layer);
                    }
                    if (Game1.Scene_Rotation == RotationTypes.Right)
                    {
                        spriteBatch.Draw(CurrentTexture, new Rectangle((int)pos.X + 16, (int)pos.Y + 16, 32, 32), null, playerColor, MathHelper.ToRadians(90), new Vector2(16, 16), SpriteEffects.FlipHorizontally, layer);
                    }
                }
            }

            DrawGrapple(spriteBatch);
        }

        /// <summary>
        /// Draws the 8x8 hook turned by its launch angle minus 90 degrees. The rope line runs from
        /// near the player centre to the hook whenever length is above 0, including while attached,
        /// until ResetGrapple zeroes it.
        /// </summary>
        private void DrawGrapple(SpriteBatch spriteBatch)
        {
            if (grappleVisible == true)
            {
                spriteBatch.Draw(grappleTexture, new Rectangle((int)grapplePos.X, (int)grapplePos.Y, 8, 8), null, Color.White, grappleRotDisplay - MathHelper.ToRadians(90), new Vector2(4, 4), SpriteEffects.None, 1f);
            }

            if (length > 0)
            {
                LineDrawer.DrawLine(spriteBatch, Color.Gray, new Vector2(pos.X + 16 + 2, pos.Y + 16), new Vector2(grapplePos.X, grapplePos.Y), 1);
            }
        }


        #endregion


        /// <summary>
        /// Mouse snapshots used only for Ctrl plus wheel zoom.
        /// </summary>
        MouseState prevState, currentState;
    }
}
