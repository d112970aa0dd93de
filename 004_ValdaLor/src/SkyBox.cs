/*
 * Draws a model as a sky box, textured from a cube map through a chosen effect and placed with the
 * view and projection of the Camera service. Each Draw sets the effect on every mesh part and
 * writes its parameters before drawing that mesh. Position, Size and EulerRotation feed the world
 * matrix. The cull mode is flipped only for the duration of the draw. Dispose releases the cube
 * map and effect, so the sky box cannot be drawn afterwards.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// This Component Draws an SkyBox on the screen.
    /// 
    /// If you need to use more than one n Screen, 
    /// you must manualy Dispose of this component first and 
    /// properly remove it 
    /// Simply calling screen.remove() it will not work. 
    /// </summary>
    public class SkyBox : Component, I3DComponent
    {
        private Model skyboxModel;
        private TextureCube skyboxCubeMap;
        private Effect skyboxEffect;

        private Vector3 position;
        private Camera camera;
        /// <summary>
        /// Angles in radians, applied Y first, then X, then Z in the world matrix.
        /// </summary>
        private Vector3 eulerRotation;

        /// <summary>
        /// Uniform scale of the model, applied after rotation and before translation.
        /// </summary>
        private float size = 512;

        /// <summary>
        /// Loop bounds, re-read from the model on every Draw.
        /// </summary>
        int meshCount;
        int meshPartCount;


        public virtual float Size { get { return size; } set { size = value; } }
        public Vector3 Position { get { return position; } set { position = value; } }



        /// <summary>
        /// Skybox Component
        /// </summary>
        public SkyBox(Model model, Effect effect, TextureCube tCube, Vector3 skyboxPosition)
        {
            skyboxModel = model;
            skyboxEffect = effect;
            skyboxCubeMap = tCube;
            position = skyboxPosition;
            // The camera is looked up once, so a Camera service must be registered before the sky
            // box is built.
            camera = Engine.Services.GetService<Camera>();
        }
        public SkyBox(Model model, Effect effect, TextureCube tCube, Vector3 skyboxPosition, GameScreen Parent)
            : base(Parent)
        {
            skyboxModel = model;
            skyboxEffect = effect;
            skyboxCubeMap = tCube;
            position = skyboxPosition;
            camera = Engine.Services.GetService<Camera>();
        }
        /// <summary>
        /// Changes the current shader to a new one.
        /// </summary>
        public void ChangeEffectTo(Effect newEffect)
        {
            skyboxEffect = newEffect;
        }
        /// <summary>
        /// Changes the current textureCube to a new texturecube
        /// </summary>
        public void ChangeTextureCube(TextureCube newTextureCube)
        {
            skyboxCubeMap = newTextureCube;
        }
        public override void Update()
        {
        }
        public override void Draw()
        {
            // Inverts the usual culling so the oppositely wound faces are drawn, which for a
            // camera inside the model are its inner faces.
            Engine.GraphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;

            meshCount = skyboxModel.Meshes.Count;
            for (int i = 0; i < meshCount;i++ )
            {
                meshPartCount = skyboxModel.Meshes[i].MeshParts.Count;
                for (int j = 0; j < meshPartCount; j++)
                {
                    // The effect is reassigned on each draw, so ChangeEffectTo applies from the
                    // next frame. Any effect used must declare World, View, Projection,
                    // SkyBoxTexture and CameraPosition.
                    skyboxModel.Meshes[i].MeshParts[j].Effect = skyboxEffect;
                    // With no rotation, size 512 and position (0,10,0), the model vertex (1,0,0)
                    // lands at (512,10,0).
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["World"].SetValue(Matrix.CreateRotationY(eulerRotation.Y) * Matrix.CreateRotationX(eulerRotation.X) * Matrix.CreateRotationZ(eulerRotation.Z) * Matrix.CreateScale(size) * Matrix.CreateTranslation(position));
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["SkyBoxTexture"].SetValue(skyboxCubeMap);
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["CameraPosition"].SetValue(camera.Position);
                }
                skyboxModel.Meshes[i].Draw();
            }

            // Sets counterclockwise culling, XNA's default, rather than the mode that was active
            // before Draw.
            Engine.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
        }
        

        #region Implement I3DComponent

        public Vector3 EulerRotation
        {
            get { return eulerRotation; }
            set { eulerRotation = value; }
        }
        /// <summary>
        /// Scale, Rotation and BoundingBox throw on every access; use Size and EulerRotation
        /// instead.
        /// </summary>
        public Vector3 Scale
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public Matrix Rotation
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public BoundingBox BoundingBox
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region Dispose Pattern Override
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Nulls the model and disposes the cube map and effect, so a later Draw fails.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            lock (this)
            {
                // If you need thread safety, use a lock around these  
                // operations, as well as in your methods that use the resource. 
                if (disposing)
                {
                    // Dispose managed resources here. 
                    skyboxModel = null;
                    skyboxCubeMap.Dispose();
                    skyboxEffect.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds this component to the parent's list unless it is already there.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }
    }
}
