using System;
using System.Collections.Generic;

namespace ValdaLor
{
    /// <summary>
    /// A layer of components. Every screen adds itself to Engine.GameScreens when it is built, and
    /// Engine.Update and Engine.Draw walk that stack in creation order.
    /// </summary>
    public class GameScreen : IDisposable
    {
        public List<Component> components = new List<Component>();
        /// <summary>
        /// Reused copy of components, so a component may add or remove components while the
        /// screen walks the list.
        /// </summary>
        List<Component> working = new List<Component>();

        string name;
        bool visible = true;
        bool initialized = true;
        bool blocksUpdate;
        bool blocksDraw;
        bool blocksInput;
        bool overrideUpdateBlocked;
        bool overrideDrawBlocked;
        bool overrideInputBlocked;
        bool inputDisabled;
        bool isInputAllowed = true;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        /// <summary>
        /// The screens beneath this one are not updated, unless they set OverrideUpdateBlocked.
        /// </summary>
        public bool BlocksUpdate
        {
            get { return blocksUpdate; }
            set { blocksUpdate = value; }
        }

        public bool BlocksDraw
        {
            get { return blocksDraw; }
            set { blocksDraw = value; }
        }

        public bool BlocksInput
        {
            get { return blocksInput; }
            set { blocksInput = value; }
        }

        public bool OverrideUpdateBlocked
        {
            get { return overrideUpdateBlocked; }
            set { overrideUpdateBlocked = value; }
        }

        public bool OverrideDrawBlocked
        {
            get { return overrideDrawBlocked; }
            set { overrideDrawBlocked = value; }
        }

        public bool OverrideInputBlocked
        {
            get { return overrideInputBlocked; }
            set { overrideInputBlocked = value; }
        }

        public bool InputDisabled
        {
            get { return inputDisabled; }
            set { inputDisabled = value; }
        }

        /// <summary>
        /// Set by Engine.Update after each update pass.
        /// </summary>
        public bool IsInputAllowed
        {
            get { return isInputAllowed; }
            set { isInputAllowed = value; }
        }

        public GameScreen(string name)
        {
            this.name = name;
            Engine.GameScreens.Add(this);
        }

        public void Update()
        {
            working.Clear();
            working.AddRange(components);
            for (int i = 0; i < working.Count; i++)
            {
                if (working[i].Initialized)
                {
                    working[i].Update();
                }
            }
        }

        /// <summary>
        /// Draws the visible, initialized components: the 2D ones (I2DComponent) after all
        /// others, so they lie on top. Runs inside the SpriteBatch that Engine.Draw has begun.
        /// </summary>
        public void Draw(ComponentOfType renderType)
        {
            working.Clear();
            working.AddRange(components);
            for (int i = 0; i < working.Count; i++)
            {
                if (!(working[i] is I2DComponent) && working[i].Visible && working[i].Initialized)
                {
                    working[i].Draw();
                }
            }
            for (int i = 0; i < working.Count; i++)
            {
                if (working[i] is I2DComponent && working[i].Visible && working[i].Initialized)
                {
                    working[i].Draw();
                }
            }
        }

        /// <summary>
        /// Disposes and removes the components with IsDisposable; the others stay on the screen.
        /// </summary>
        public void Dispose()
        {
            for (int i = components.Count - 1; i >= 0; i--)
            {
                if (components[i].IsDisposable)
                {
                    Component component = components[i];
                    components.RemoveAt(i);
                    component.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// The stack of screens held by Engine.GameScreens.
    /// </summary>
    public class GameScreenCollection : List<GameScreen>
    {
    }

    /// <summary>
    /// Marks a component a screen draws after the others.
    /// </summary>
    public interface I2DComponent
    {
    }

    /// <summary>
    /// Marks a 3D scene component.
    /// </summary>
    public interface I3DComponent
    {
    }

    /// <summary>
    /// The render pass given to Engine.Draw. The games draw only ThirdPass, in which a screen
    /// draws all its components.
    /// </summary>
    public enum ComponentOfType
    {
        ThirdPass,
    }
}
