// Stand-in for the XNA Framework 4.0: Game, its components, GameTime and GraphicsDeviceManager.
// Run() ticks the game from Application.Idle, so only once the window has handled the events that
// wait, as XNA's loop does; a thread wakes the loop every 1/60 s. One update and one draw while a
// frame fits in 1/60 s, and each tick's frame is painted when the tick ends.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
        public bool Visible { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        public virtual void Draw(GameTime gameTime) { }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        internal void Unload() { UnloadContent(); }
    }

    public class GameComponentCollection
    {
        private readonly List<GameComponent> components = new List<GameComponent>();
        private readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        // A component added after the game has initialized its components is initialized at once.
        public void Add(GameComponent item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            components.Add(item);
            if (game.ComponentsInitialized)
            {
                item.Initialize();
            }
        }

        internal GameComponent[] Snapshot() { return components.ToArray(); }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game game;

        // Registers itself with the game, which makes its device at the preferred back buffer size.
        public GraphicsDeviceManager(Game game)
        {
            if (game == null)
            {
                throw new ArgumentNullException("game");
            }
            this.game = game;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
            game.GraphicsManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private const int MaxUpdates = 5;
        private readonly Stopwatch clock = new Stopwatch();
        private GameForm form;
        private TimeSpan total, last, owed;
        private bool initialized, ticking, exitRequested, exitRaised, disposed, mouseVisible;
        private Exception failure;

        public Game()
        {
            Components = new GameComponentCollection(this);
            Content = new ContentManager(new Services(this));
        }

        public event EventHandler<EventArgs> Exiting;

        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        public GameComponentCollection Components { get; private set; }

        public bool IsMouseVisible
        {
            get { return mouseVisible; }
            set { mouseVisible = value; if (form != null) form.UpdateCursor(); }
        }

        internal GraphicsDeviceManager GraphicsManager { get; set; }
        internal bool ComponentsInitialized { get; private set; }

        public void Run()
        {
            if (form != null)
            {
                throw new InvalidOperationException("The game is already running.");
            }
            Start(true);
            try
            {
                if (exitRequested)
                {
                    RaiseExiting();
                }
                else
                {
                    // Mono fires a Windows Forms timer only about 33 times a second, so a thread keeps the pace.
                    clock.Restart();
                    last = owed = TimeSpan.Zero;
                    Thread pacer = new Thread(Pace) { IsBackground = true };
                    EventHandler idle = delegate { Tick(); };
                    form.Shown += delegate { pacer.Start(form); };
                    Application.Idle += idle;
                    Application.Run(form);
                    Application.Idle -= idle;
                }
                foreach (GameComponent component in Components.Snapshot())
                {
                    if (component is DrawableGameComponent)
                    {
                        ((DrawableGameComponent)component).Unload();
                    }
                }
                UnloadContent();
            }
            finally
            {
                form.Dispose();
                form = null;
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        // For tests and hosts with no window: the first call makes the device and initializes the
        // game; every call runs one Update and one Draw of 1/60 s.
        public void RunOneFrame()
        {
            Start(false);
            Step(1);
        }

        public void Exit()
        {
            exitRequested = true;
            if (form == null)
            {
                RaiseExiting();
            }
            else if (form.Visible)
            {
                form.Close();
            }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Content.Unload();
                if (form != null)
                {
                    form.Dispose();
                }
                if (GraphicsDevice != null)
                {
                    GraphicsDevice.BackBuffer.Dispose();
                }
            }
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components.Snapshot())
            {
                component.Initialize();
            }
            ComponentsInitialized = true;
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.Snapshot())
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (GameComponent component in Components.Snapshot())
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null && drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        protected virtual void OnExiting(object sender, EventArgs args)
        {
            EventHandler<EventArgs> handler = Exiting;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        // Makes the device (and the window), then initializes the game once.
        private void Start(bool window)
        {
            if (GraphicsDevice == null)
            {
                GraphicsDevice = GraphicsManager == null ? new GraphicsDevice(800, 480)
                    : new GraphicsDevice(GraphicsManager.PreferredBackBufferWidth, GraphicsManager.PreferredBackBufferHeight);
            }
            if (window)
            {
                form = new GameForm(this);
                form.FormClosed += delegate
                {
                    if (failure == null)
                    {
                        RaiseExiting();
                    }
                };
            }
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
        }

        // Runs the given number of fixed 1/60 s updates, then one draw.
        private void Step(int updates)
        {
            GameTime gameTime = null;
            for (int i = 0; i < updates; i++)
            {
                total += FrameTime;
                gameTime = new GameTime(total, FrameTime);
                Update(gameTime);
                if (exitRequested && form != null)
                {
                    return;
                }
            }
            Draw(gameTime);
        }

        // Waits on the clock for each 1/60 s and posts an empty message to the window, so its loop
        // goes idle once more and ticks; when ticks run late, Tick catches up.
        private void Pace(object window)
        {
            Form target = (Form)window;
            MethodInvoker wake = delegate { };
            TimeSpan next = TimeSpan.Zero, wait;
            try
            {
                for (;;)
                {
                    next += FrameTime;
                    while ((wait = next - clock.Elapsed) > TimeSpan.Zero)
                    {
                        Thread.Sleep(wait);
                    }
                    if (exitRequested)
                    {
                        return;
                    }
                    if (-wait > FrameTime)
                    {
                        next = clock.Elapsed;
                    }
                    target.BeginInvoke(wake);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        // Runs when the window's queue is empty. Skips ticks that come while one is still running
        // (modal dialogs keep the window's messages flowing). Like XNA's fixed time step, a tick runs
        // one update for each 1/60 s that has passed (at most five; a longer backlog is dropped),
        // draws once and paints the frame at once, before the next wake message is handled.
        private void Tick()
        {
            if (ticking || exitRequested)
            {
                return;
            }
            ticking = true;
            try
            {
                TimeSpan now = clock.Elapsed;
                owed += now - last;
                last = now;
                int updates = (int)Math.Min(MaxUpdates, owed.Ticks / FrameTime.Ticks);
                if (updates > 0)
                {
                    owed = updates == MaxUpdates ? TimeSpan.Zero : owed - TimeSpan.FromTicks(updates * FrameTime.Ticks);
                    Step(updates);
                    if (!exitRequested)
                    {
                        form.Invalidate();
                        form.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                failure = ex;
                exitRequested = true;
                form.Close();
            }
            finally
            {
                ticking = false;
            }
        }

        private void RaiseExiting()
        {
            if (!exitRaised)
            {
                exitRaised = true;
                OnExiting(this, EventArgs.Empty);
            }
        }

        private sealed class Services : IServiceProvider
        {
            private readonly Game game;

            public Services(Game game)
            {
                this.game = game;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(GraphicsDevice) ? game.GraphicsDevice : serviceType.IsInstanceOfType(game) ? (object)game : null;
            }
        }
    }
}
