// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Model, bones, meshes and mesh parts, a placeholder shape with no geometry, no rendering.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Model
    {
        private ModelBone root;
        private ModelMeshCollection meshes;

        /// <summary>
        /// The placeholder ContentManager loads: a root bone "Root" and one mesh "Mesh" on it, with
        /// two parts (003's track gives part 1 its own effect), each drawn by a BasicEffect.
        /// </summary>
        internal Model()
        {
            root = new ModelBone("Root", 0, null);
            ModelMeshPart part = new ModelMeshPart();
            part.Effect = new BasicEffect(null, null);
            ModelMeshPart part1 = new ModelMeshPart();
            part1.Effect = new BasicEffect(null, null);
            ModelMesh mesh = new ModelMesh("Mesh", root, new ModelMeshPart[] { part, part1 });
            meshes = new ModelMeshCollection(new ModelMesh[] { mesh });
        }

        public ModelBone Root
        {
            get { return root; }
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }
    }

    public class ModelBone
    {
        internal ModelBone(string name, int index, ModelBone parent)
        {
            Name = name;
            Index = index;
            Parent = parent;
            // Always identity here; XNA's bone holds the transform stored in the model file.
            Transform = Matrix.Identity;
        }

        public string Name { get; private set; }

        public int Index { get; private set; }

        public ModelBone Parent { get; private set; }

        public Matrix Transform { get; set; }
    }

    public class ModelMesh
    {
        private ModelMeshPartCollection meshParts;

        internal ModelMesh(string name, ModelBone parentBone, IList<ModelMeshPart> parts)
        {
            Name = name;
            ParentBone = parentBone;
            meshParts = new ModelMeshPartCollection(parts);
            // Every mesh gets a unit sphere at the origin here; XNA's holds a sphere computed from
            // the mesh's vertices.
            BoundingSphere = new BoundingSphere(Vector3.Zero, 1f);
        }

        public string Name { get; private set; }

        public ModelBone ParentBone { get; private set; }

        public BoundingSphere BoundingSphere { get; private set; }

        public ModelMeshPartCollection MeshParts
        {
            get { return meshParts; }
        }

        /// <summary>
        /// The parts' effects, each once, as they are now.
        /// </summary>
        public ModelEffectCollection Effects
        {
            get
            {
                List<Effect> effects = new List<Effect>();
                foreach (ModelMeshPart part in meshParts)
                {
                    if (part.Effect != null && !effects.Contains(part.Effect))
                        effects.Add(part.Effect);
                }
                return new ModelEffectCollection(effects);
            }
        }

        /// <summary>
        /// Draws nothing; XNA's draws each part with its effect.
        /// </summary>
        public void Draw()
        {
        }
    }

    public class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    public class ModelMeshPart
    {
        internal ModelMeshPart()
        {
        }

        public Effect Effect { get; set; }
    }

    public class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts)
            : base(parts)
        {
        }
    }

    public class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}
