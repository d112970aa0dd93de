using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// A model placed in the scene by Position, EulerRotation (radians) and Scale. Its world
    /// matrix is RotY * RotX * RotZ * Scale * Translation, the order the games use.
    /// </summary>
    public class GameObject : Component, I3DComponent
    {
        Model model;
        Vector3 position;
        Vector3 eulerRotation = Vector3.Zero;
        Vector3 scale = Vector3.One;
        Vector3 boundingBoxSize = Vector3.Zero;
        BoundingBoxTypes boundingBoxType;
        ComponentType componentType = ComponentType.Type3D;
        // Until SetBoundaryPoints is called nothing is clamped.
        Vector3 minPosition = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Vector3 maxPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        BoundaryTypes boundryType = BoundaryTypes.None;
        bool alive = true;
        bool moveOnTerrain;
        bool checkFrustrum = true;
        bool isTransparent;

        public GameObject(ref Model model, Vector3 position, BoundingBoxTypes boundingBoxType)
        {
            SetUp(ref model, position, boundingBoxType);
        }

        public GameObject(ref Model model, Vector3 position, BoundingBoxTypes boundingBoxType, GameScreen parent)
            : base(parent)
        {
            SetUp(ref model, position, boundingBoxType);
        }

        private void SetUp(ref Model model, Vector3 position, BoundingBoxTypes boundingBoxType)
        {
            this.model = model;
            this.position = position;
            this.boundingBoxType = boundingBoxType;
        }

        public Model Model
        {
            get { return model; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 EulerRotation
        {
            get { return eulerRotation; }
            set { eulerRotation = value; }
        }

        public Vector3 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Size of the box centred on Position. Zero (the default) takes the size from the model,
        /// except for BoundingBoxTypes.None.
        /// </summary>
        public Vector3 BoundingBoxSize
        {
            get { return boundingBoxSize; }
            set { boundingBoxSize = value; }
        }

        public BoundingBox BoundingBox
        {
            get
            {
                Vector3 size = boundingBoxSize;
                if (size == Vector3.Zero && boundingBoxType != BoundingBoxTypes.None)
                {
                    // There is no vertex data to walk, so every kind takes the model's extent
                    // from its meshes' bounding spheres.
                    float radius = 0;
                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        radius = Math.Max(radius, mesh.BoundingSphere.Center.Length() + mesh.BoundingSphere.Radius);
                    }
                    size = 2 * radius * scale;
                }
                return new BoundingBox(position - size / 2, position + size / 2);
            }
        }

        public ComponentType ComponentType
        {
            get { return componentType; }
            set { componentType = value; }
        }

        public Vector3 MinPosition
        {
            get { return minPosition; }
        }

        public Vector3 MaxPosition
        {
            get { return maxPosition; }
        }

        /// <summary>
        /// The side of the boundary the last Update pushed the object back from, or None.
        /// </summary>
        public BoundaryTypes BoundryType
        {
            get { return boundryType; }
        }

        public bool Alive
        {
            get { return alive; }
            set { alive = value; }
        }

        public bool MoveOnTerrain
        {
            get { return moveOnTerrain; }
            set { moveOnTerrain = value; }
        }

        /// <summary>
        /// When true, Draw skips the object while its box lies outside the camera's view.
        /// </summary>
        public bool CheckFrustrum
        {
            get { return checkFrustrum; }
            set { checkFrustrum = value; }
        }

        /// <summary>
        /// When true, the object is drawn with alpha blending.
        /// </summary>
        public bool IsTransparent
        {
            get { return isTransparent; }
            set { isTransparent = value; }
        }

        /// <summary>
        /// Sets the box Update keeps Position in. Position itself is clamped on the next Update,
        /// so a position set just before a new boundary is judged against the new one.
        /// </summary>
        public void SetBoundaryPoints(Vector3 min, Vector3 max)
        {
            minPosition = min;
            maxPosition = max;
        }

        /// <summary>
        /// Adds this object to another screen as well; it stays in the screens it is already in.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }

        /// <summary>
        /// Gives every mesh part the effect. 003 passes cloneEffect = true where two objects take
        /// one effect whose textures change between the calls, i.e. where each wants its own
        /// copy; the flag is not acted on, so every part is given this same effect.
        /// </summary>
        public void ChangeEffectTo(Effect effect, bool cloneEffect)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }
        }

        /// <summary>
        /// Gives one mesh part the effect; cloneEffect as in ChangeEffectTo(Effect, bool).
        /// </summary>
        public void ChangeEffectTo(Effect effect, int meshIndex, int meshPartIndex, bool cloneEffect)
        {
            model.Meshes[meshIndex].MeshParts[meshPartIndex].Effect = effect;
        }

        public override void Update()
        {
            // Each axis is clamped on its own; the last side crossed is kept in BoundryType.
            boundryType = BoundaryTypes.None;
            if (position.X < minPosition.X) { position.X = minPosition.X; boundryType = BoundaryTypes.Left; }
            if (position.X > maxPosition.X) { position.X = maxPosition.X; boundryType = BoundaryTypes.Right; }
            if (position.Y < minPosition.Y) { position.Y = minPosition.Y; boundryType = BoundaryTypes.Bottom; }
            if (position.Y > maxPosition.Y) { position.Y = maxPosition.Y; boundryType = BoundaryTypes.Top; }
            if (position.Z < minPosition.Z) { position.Z = minPosition.Z; boundryType = BoundaryTypes.Forward; }
            if (position.Z > maxPosition.Z) { position.Z = maxPosition.Z; boundryType = BoundaryTypes.Back; }
        }

        public override void Draw()
        {
            Camera camera = Engine.Services.GetService<Camera>();
            if (checkFrustrum && !new BoundingFrustum(camera.ViewMatrix * camera.ProjectionMatrix).Intersects(BoundingBox))
            {
                return;
            }
            if (isTransparent)
            {
                Engine.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                Engine.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                Engine.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            }
            Matrix world = Matrix.CreateRotationY(eulerRotation.Y) * Matrix.CreateRotationX(eulerRotation.X) *
                Matrix.CreateRotationZ(eulerRotation.Z) * Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect.Parameters["World"].SetValue(world);
                    part.Effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    part.Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }
                mesh.Draw();
            }
            if (isTransparent)
            {
                Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            }
        }
    }

    /// <summary>
    /// How a GameObject's box is found. The games name the same kinds differently, so the names
    /// of one kind share a value.
    /// </summary>
    public enum BoundingBoxTypes
    {
        None = 0,
        /// <summary>A box around the model's bounding sphere.</summary>
        Sphere = 1,
        SphereBox = Sphere,
        SimpleSphere = Sphere,
        BoundingSphereFromModel = Sphere,
        MovingSphere = Sphere,
        /// <summary>A box around the model.</summary>
        BoundingBox = 2,
        OrientedBox = BoundingBox,
        OrientedBoundingBox = BoundingBox,
        Vertices = BoundingBox,
        Mesh = BoundingBox,
    }

    /// <summary>
    /// The engine moves a Type2D object in the X/Y plane and a Type3D one in space. The games'
    /// names are all 3D scene objects.
    /// </summary>
    public enum ComponentType
    {
        Type2D = 0,
        Type3D = 1,
        Static = Type3D,
        Dynamic = Type3D,
        Animated = Type3D,
        Trap = Type3D,
        temp = Type3D,
    }

    /// <summary>
    /// The side of a GameObject's boundary it was last held back from. Forward is -Z.
    /// </summary>
    public enum BoundaryTypes
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Forward,
        Back,
    }
}
