// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Effect, its parameters, techniques and passes, and BasicEffect, keeping values only, no shaders.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPool
    {
    }

    public class Effect : GraphicsResource
    {
        private EffectParameterCollection parameters = new EffectParameterCollection();
        private EffectTechniqueCollection techniques = new EffectTechniqueCollection();
        private EffectTechnique currentTechnique;

        /// <summary>
        /// The blank placeholder ContentManager loads: any parameter and technique name answers.
        /// </summary>
        internal Effect()
            : this(null)
        {
        }

        internal Effect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            // Starts on a technique named "Default", which the collection creates on demand; XNA's
            // starts on the effect's first technique.
            currentTechnique = techniques["Default"];
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return techniques; }
        }

        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
            set { currentTechnique = value; }
        }

        /// <summary>
        /// Begin, End and CommitChanges do nothing here; XNA's apply the current technique and
        /// parameter values to the device.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        public void CommitChanges()
        {
        }

        /// <summary>
        /// A blank effect of its own: no values are kept to copy.
        /// </summary>
        public Effect Clone(GraphicsDevice device)
        {
            return new Effect(device);
        }
    }

    /// <summary>
    /// Takes the values the code sets; only a texture is kept, for GetValueTexture2D.
    /// </summary>
    public class EffectParameter
    {
        private Texture texture;

        internal EffectParameter()
        {
        }

        public void SetValue(Matrix value)
        {
        }

        public void SetValue(Vector3 value)
        {
        }

        public void SetValue(float value)
        {
        }

        public void SetValue(Texture value)
        {
            texture = value;
        }

        public Texture2D GetValueTexture2D()
        {
            return texture as Texture2D;
        }
    }

    /// <summary>
    /// Answers any name with the same parameter each time.
    /// </summary>
    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        /// <summary>
        /// An unknown name adds and returns a new parameter here, unlike XNA, which gives null for
        /// a name the effect does not define.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                lock (parameters)
                {
                    EffectParameter parameter;
                    if (!parameters.TryGetValue(name, out parameter))
                    {
                        parameter = new EffectParameter();
                        parameters.Add(name, parameter);
                    }
                    return parameter;
                }
            }
        }
    }

    public class EffectTechnique
    {
        private EffectPassCollection passes = new EffectPassCollection(new EffectPass[] { new EffectPass() });

        internal EffectTechnique()
        {
        }

        /// <summary>
        /// One pass.
        /// </summary>
        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    /// <summary>
    /// Answers any name with the same one-pass technique each time.
    /// </summary>
    public class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        internal EffectTechniqueCollection()
        {
        }

        /// <summary>
        /// An unknown name makes a new technique here, where XNA gives null.
        /// </summary>
        public EffectTechnique this[string name]
        {
            get
            {
                lock (techniques)
                {
                    EffectTechnique technique;
                    if (!techniques.TryGetValue(name, out technique))
                    {
                        technique = new EffectTechnique();
                        techniques.Add(name, technique);
                    }
                    return technique;
                }
            }
        }
    }

    public class EffectPass
    {
        internal EffectPass()
        {
        }

        /// <summary>
        /// Does nothing; XNA's applies the pass's render states and shaders.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection(IList<EffectPass> passes)
            : base(passes)
        {
        }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public bool LightingEnabled { get; set; }

        public bool VertexColorEnabled { get; set; }

        public Texture2D Texture { get; set; }

        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Turns lighting on, as XNA's does.
        /// </summary>
        public void EnableDefaultLighting()
        {
            LightingEnabled = true;
        }
    }
}
