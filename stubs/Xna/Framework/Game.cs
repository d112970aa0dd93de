// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the game loop, fixed 1/60 s steps paced in real time, no window.
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private readonly GameServiceContainer services = new GameServiceContainer();
        private readonly GameComponentCollection components = new GameComponentCollection();
        private readonly ContentManager content;
        private readonly GameWindow window = new GameWindow();
        private TimeSpan totalTime = TimeSpan.Zero;
        private bool initialized;
        private bool exitRequested;
        private bool exiting;
        private bool disposed;

        public Game()
        {
            content = new ContentManager(services);
            InputQueue.Start();
        }

        public event EventHandler Exiting;

        public GameServiceContainer Services
        {
            get { return services; }
        }

        public GameComponentCollection Components
        {
            get { return components; }
        }

        public ContentManager Content
        {
            get { return content; }
        }

        public GameWindow Window
        {
            get { return window; }
        }

        /// <summary>
        /// The device of the IGraphicsDeviceService in Services (the GraphicsDeviceManager registers itself).
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service != null ? service.GraphicsDevice : null;
            }
        }

        /// <summary>
        /// Always true: there is no window to lose focus.
        /// </summary>
        public bool IsActive
        {
            get { return true; }
        }

        public bool IsMouseVisible { get; set; }

        public TimeSpan TargetElapsedTime { get; set; } = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        /// <summary>
        /// Initializes, then runs steps paced to TargetElapsedTime until Exit is called.
        /// </summary>
        public void Run()
        {
            EnsureInitialized();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            while (!exitRequested)
            {
                Tick();
                next += TargetElapsedTime;
                TimeSpan now = clock.Elapsed;
                if (next > now)
                {
                    Thread.Sleep(next - now);
                }
                else if (now - next > TimeSpan.FromSeconds(0.5))
                {
                    // Far behind (a long load): drop the backlog instead of racing to catch up.
                    next = now;
                }
            }
            UnloadContent();
            Dispose();
        }

        /// <summary>
        /// One step: input advances a frame, Update, Draw, then the screen is flushed. The first call initializes.
        /// </summary>
        public void Tick()
        {
            EnsureInitialized();
            InputQueue.NextFrame();
            totalTime += TargetElapsedTime;
            // Real time is the summed fixed steps too, not the measured clock as in XNA.
            GameTime gameTime = new GameTime(totalTime, TargetElapsedTime, totalTime, TargetElapsedTime);
            Update(gameTime);
            if (BeginDraw())
            {
                Draw(gameTime);
                EndDraw();
            }
            TerminalScreen.EndFrame();
            VideoPlayer.FramePassed(TargetElapsedTime);
            Cue.FramePassed(TargetElapsedTime);
        }

        public void Exit()
        {
            exitRequested = true;
            if (!exiting)
            {
                exiting = true;
                if (Exiting != null)
                {
                    Exiting(this, EventArgs.Empty);
                }
            }
        }

        private void EnsureInitialized()
        {
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
        }

        protected virtual void Initialize()
        {
            // A component added after this point is never initialized in this stub; XNA
            // initializes a component when it is added to a running game.
            IGameComponent[] current = new IGameComponent[components.Count];
            components.CopyTo(current, 0);
            foreach (IGameComponent component in current)
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            IGameComponent[] current = new IGameComponent[components.Count];
            components.CopyTo(current, 0);
            // Runs in the order the components were added and only on GameComponent subclasses;
            // XNA sorts any IUpdateable by UpdateOrder.
            foreach (IGameComponent component in current)
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null && updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        protected virtual bool BeginDraw()
        {
            return true;
        }

        protected virtual void Draw(GameTime gameTime)
        {
            IGameComponent[] current = new IGameComponent[components.Count];
            components.CopyTo(current, 0);
            foreach (IGameComponent component in current)
            {
                // Only DrawableGameComponent subclasses draw, in the order added; XNA sorts any
                // IDrawable by DrawOrder.
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null && drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        protected virtual void EndDraw()
        {
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            foreach (IGameComponent component in components)
            {
                IDisposable disposable = component as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            content.Dispose();
        }
    }
}
