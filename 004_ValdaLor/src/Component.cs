using System;

namespace ValdaLor
{
    /// <summary>
    /// Base of everything a GameScreen updates and draws. A new component adds itself to its
    /// parent screen's list, or to Engine.DefaultScreen when no parent is given, so SetupEngine
    /// must have run first.
    /// </summary>
    public class Component : IDisposable
    {
        public GameScreen parent;
        string name;
        bool visible = true;
        bool initialized = true;
        bool isDisposable = true;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The screen draws only visible components. Update does not look at it.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// The screen updates and draws only initialized components.
        /// </summary>
        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        /// <summary>
        /// False keeps the component alive when its screen is disposed.
        /// </summary>
        public bool IsDisposable
        {
            get { return isDisposable; }
            set { isDisposable = value; }
        }

        public Component()
            : this(Engine.DefaultScreen)
        {
        }

        public Component(GameScreen parent)
        {
            this.parent = parent;
            parent.components.Add(this);
        }

        /// <summary>
        /// Its screen stops updating and drawing it (Initialized becomes false).
        /// </summary>
        public void DisableComponent()
        {
            initialized = false;
        }

        public virtual void Update()
        {
        }

        public virtual void Draw()
        {
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
