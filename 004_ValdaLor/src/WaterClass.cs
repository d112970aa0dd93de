/*
 * Draws a square water surface that reflects and refracts the scene around it. Update reads the
 * shared Camera service, writes its rotated look-at and up vectors back, and builds a view matrix
 * mirrored about the water height. Draw then renders a refraction map and a reflection map into
 * off-screen targets, each clipped by a plane near the water, and draws the skybox and the water
 * quad, whose effect samples both maps. Camera position and matrices set in Update are used by
 * Draw, so Update must run first in each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using AvatarCustomAnimation;

namespace ValdaLor
{
    public class WaterClass : Component
    {
        private const float rotationSpeed = 0.8f;
        private const float moveSpeed = 30.0f;
        GraphicsDevice device;
        Vector3 camPosition;
        Matrix cameraProjectionMatrix;
        Matrix cameraViewMatrix;
        Matrix reflectionViewMatrix;
        RenderTarget2D reflectionRenderTarget;
        Texture2D reflectionMap;
        RenderTarget2D refractionRenderTarget;
        Texture2D refractionMap;
        VertexBuffer waterVertexBuffer;
        VertexDeclaration waterVertexDeclaration;
        Effect effect;
        Effect waterEffect;
        Model skyboxModel;
        Effect skyboxEffect;
        TextureCube cube;
        
        /// <summary>
        /// The quad spans x from 0 to waterWidth and z from 0 to -waterLength at height
        /// waterHeight.
        /// </summary>
        private int waterWidth = 128;
        private int waterLength = 128;
        private float waterHeight = 4.0f;

        public float WaterHeight
        {
            get { return waterHeight; }

            set
            {
                waterHeight = value;
                // Each change rebuilds the vertex buffer at once, so setting all three properties
                // builds it three times.
                SetUpWaterVertices();
            }
        }

        public int Width
        {
            get { return waterWidth; }
            set
            {
                waterWidth = value;
                SetUpWaterVertices();
            }
        }

        public int Length
        {
            get { return waterLength; }

            set
            {
                waterLength = value;
                SetUpWaterVertices();
            }
        }
        
        /// <summary>
        /// Angles for the rotation applied in UpdateViewMatrix; at 0 that rotation is the identity.
        /// </summary>
        private float leftrightRot = 0;
        private float updownRot = 0;
        private Vector3 windDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        private GameScreen gScreen;
        private Texture2D waterBumpMap;
        private Texture2D cloudMap;
        /// <summary>
        /// When false, the refraction target is only cleared to black and nothing is drawn into it.
        /// </summary>
        private bool refraction;

        public Matrix ProjectionMatrix
        {
            get { return cameraProjectionMatrix; }
            set { cameraProjectionMatrix = value; }
        }

        public bool Refraction
        {
            get { return refraction; }
            set { refraction = value; }
        }
        public WaterClass()
        {
            Initialize(Engine.DefaultScreen);
        }
        public WaterClass(GameScreen parent)
            : base(parent)
        {
            Initialize(parent);
        }

        private void Initialize(GameScreen parent)
        {
            gScreen = parent;
            device = Engine.GraphicsDevice;
            effect = Engine.Content.Load<Effect>("Content/Series4Effects");
            waterEffect = Engine.Content.Load<Effect>("Content/WaterEffect");
            skyboxModel = Engine.Content.Load<Model>("Content/SkyBoxModel");
            skyboxEffect = Engine.Content.Load<Effect>("Content/SkyBoxEffect");
            cube = Engine.Content.Load<TextureCube>("Content/cubemap");
            waterBumpMap = Engine.Content.Load<Texture2D>("Content/waterbump");
            cloudMap = Engine.Content.Load<Texture2D>("Content/cloudMap");

            PresentationParameters pp = device.PresentationParameters;
            // Both targets match the back buffer size, with one mip level and the display format.
            refractionRenderTarget = new RenderTarget2D(device,
            pp.BackBufferWidth, pp.BackBufferHeight, 1, device.DisplayMode.Format);

            reflectionRenderTarget = new RenderTarget2D(device,
            pp.BackBufferWidth, pp.BackBufferHeight, 1, device.DisplayMode.Format);

            SetUpWaterVertices();
            waterVertexDeclaration = new VertexDeclaration(device,
            VertexPositionTexture.VertexElements);
        }

        private void SetUpWaterVertices()
        {
            VertexPositionTexture[] waterVertices = new VertexPositionTexture[6];

            // Two triangles in array order: (0,h,0), (0,h,-L), (W,h,-L) and (0,h,0), (W,h,-L),
            // (W,h,0). Texture u runs 0 to 1 along x, and v runs 1 to 0 as z goes from 0 to -L.
            waterVertices[0] = new VertexPositionTexture(new Vector3(0, waterHeight, 0), new Vector2(0, 1));
            waterVertices[2] = new VertexPositionTexture(new Vector3(waterWidth, waterHeight, -waterLength), new Vector2(1, 0));
            waterVertices[1] = new VertexPositionTexture(new Vector3(0, waterHeight, -waterLength), new Vector2(0, 0));
            waterVertices[3] = new VertexPositionTexture(new Vector3(0, waterHeight, 0), new Vector2(0, 1));
            waterVertices[5] = new VertexPositionTexture(new Vector3(waterWidth, waterHeight, 0), new Vector2(1, 1));
            waterVertices[4] = new VertexPositionTexture(new Vector3(waterWidth, waterHeight, -waterLength), new Vector2(1, 0));

            // Every rebuild creates a new buffer that replaces the previous one, which is disposed.
            if (waterVertexBuffer != null)
                waterVertexBuffer.Dispose();
            // Sized for exactly six vertices; DrawWater derives the vertex count back from this
            // size.
            waterVertexBuffer = new VertexBuffer(device, waterVertices.Length *
            VertexPositionTexture.SizeInBytes, BufferUsage.WriteOnly);

            waterVertexBuffer.SetData<VertexPositionTexture>(waterVertices);
        }

        private void UpdateViewMatrix()
        {
            // Rotation about X is applied before rotation about Y.
            Matrix cameraRotation = Matrix.CreateRotationX(updownRot) * Matrix.CreateRotationY(leftrightRot);

            Vector3 lookatvector = Engine.Services.GetService<Camera>().LookAt;
            Vector3 upvector = Engine.Services.GetService<Camera>().UpVector;

            Vector3 cameraLookat = Vector3.Transform(lookatvector, cameraRotation);
            Vector3 cameraUpvector = Vector3.Transform(upvector, cameraRotation);
            // camPosition was read from the same camera in Update, so the position written back is
            // unchanged.
            Engine.Services.GetService<Camera>().Position = camPosition;
            Engine.Services.GetService<Camera>().LookAt = cameraLookat;
            Engine.Services.GetService<Camera>().UpVector = cameraUpvector;


            Vector3 reflectionCamPosition = camPosition;
            // Mirrors height about the water plane as y' = 2h - y; with h = 4 a camera at y = 10
            // becomes y = -2, while x and z stay the same.
            reflectionCamPosition.Y = -camPosition.Y + waterHeight * 2;

            Vector3 reflectionTargetPosition = cameraLookat;
            reflectionTargetPosition.Y = -cameraLookat.Y + waterHeight * 2;

            // The camera's own right vector: its view direction crossed with its up vector.
            Vector3 cameraRight = Vector3.Cross(cameraLookat - camPosition, cameraUpvector);

            // Crossing the camera's right vector with the mirrored view direction gives an up
            // vector perpendicular to that direction.
            Vector3 reflectionCamUpVector = Vector3.Cross(cameraRight, reflectionTargetPosition - reflectionCamPosition);

            // Used both to render the reflection map and, as xReflectionView, to sample it in
            // DrawWater.
            reflectionViewMatrix = Matrix.CreateLookAt(reflectionCamPosition,
                                reflectionTargetPosition, reflectionCamUpVector);
        }

        private void DrawSkyBox(Matrix currentViewMatrix)
        {
			// The skybox effect is assigned to every mesh part on each call, so any effect the
			// model was loaded with is replaced.
			for(int i=0; i<skyboxModel.Meshes.Count; i++)
            {
				for(int j=0; j<skyboxModel.Meshes[i].MeshParts.Count; j++)
                {
                    skyboxModel.Meshes[i].MeshParts[j].Effect = skyboxEffect;
                    // waterWidth / 2 is integer division. A width of 128 places the box at x = 64
                    // with scale 128; a width of 127 places it at x = 63. The same goes for z and
                    // waterLength.
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["World"].SetValue(Matrix.CreateScale(waterWidth) * Matrix.CreateTranslation(waterWidth / 2, -2, -waterLength / 2));
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["View"].SetValue(currentViewMatrix);
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["Projection"].SetValue(cameraProjectionMatrix);
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["SkyBoxTexture"].SetValue(cube);
                    skyboxModel.Meshes[i].MeshParts[j].Effect.Parameters["EyePosition"].SetValue(camPosition);
				}

                // Each mesh is drawn only after all of its parts have their parameters set.
                skyboxModel.Meshes[i].Draw();
            }
        }

        /// <summary>
        /// Builds a plane from the normal and height as (n, height), negates it when clipSide is
        /// true to swap the side, then multiplies by the inverse-transpose of view times projection
        /// so the plane is expressed after that transform, as plane coefficients are transformed.
        /// </summary>
        private Plane CreatePlane(float height, Vector3 planeNormalDirection,
                                      Matrix currentViewMatrix, bool clipSide)
        {
            planeNormalDirection.Normalize();
            Vector4 planeCoeffs = new Vector4(planeNormalDirection, height);
            if (clipSide)
                planeCoeffs *= -1;

            Matrix worldViewProjection = currentViewMatrix * cameraProjectionMatrix;
            Matrix inverseWorldViewProjection = Matrix.Invert(worldViewProjection);
            inverseWorldViewProjection = Matrix.Transpose(inverseWorldViewProjection);

            planeCoeffs = Vector4.Transform(planeCoeffs, inverseWorldViewProjection);
            return new Plane(planeCoeffs);
        }

        private void DrawRefractionMap()
        {
            // Refraction clips at WaterHeight + 0.5 with the normal unflipped, using the normal
            // camera view; with the default height 4 the plane lies at 4.5.
            Plane refractionPlane = CreatePlane(WaterHeight + 0.5f, new Vector3(0, -1, 0), cameraViewMatrix, false);
            device.ClipPlanes[0].Plane = refractionPlane;
            device.ClipPlanes[0].IsEnabled = true;

            // Cleared even when refraction is false, so the water then samples a black refraction
            // map.
            device.SetRenderTarget(0, refractionRenderTarget);
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
                                       Color.Black, 1.0f, 0);

            if (refraction)
            {
                DrawSkyBox(cameraViewMatrix);
                DrawObjects();
            }
            device.ClipPlanes[0].IsEnabled = false;

            // The back buffer is restored before GetTexture reads the finished target.
            device.SetRenderTarget(0, null);
            refractionMap = refractionRenderTarget.GetTexture();
        }

        private void DrawReflectionMap()
        {
            // Reflection clips at WaterHeight - 1.5 with the plane flipped and uses the mirrored
            // view, so the opposite side is kept compared with refraction.
            Plane reflectionPlane = CreatePlane(WaterHeight - 1.5f, new Vector3(0, -1, 0), reflectionViewMatrix, true);
            device.ClipPlanes[0].Plane = reflectionPlane;
            device.ClipPlanes[0].IsEnabled = true;

            device.SetRenderTarget(0, reflectionRenderTarget);
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
                                       Color.Black, 1.0f, 0);

            DrawSkyBox(reflectionViewMatrix);
            DrawObjects();

            device.ClipPlanes[0].IsEnabled = false;

            device.SetRenderTarget(0, null);
            reflectionMap = reflectionRenderTarget.GetTexture();

        }

        private void DrawWater(float time)
        {
            // All parameters are set before Begin so every pass sees them.
            waterEffect.CurrentTechnique = waterEffect.Techniques["Water"];
            Matrix worldMatrix = Matrix.Identity;
            waterEffect.Parameters["xWorld"].SetValue(worldMatrix);
            waterEffect.Parameters["xView"].SetValue(cameraViewMatrix);
            waterEffect.Parameters["xReflectionView"].SetValue(reflectionViewMatrix);
            waterEffect.Parameters["xProjection"].SetValue(cameraProjectionMatrix);
            waterEffect.Parameters["xReflectionMap"].SetValue(reflectionMap);
            waterEffect.Parameters["xRefractionMap"].SetValue(refractionMap);
            waterEffect.Parameters["xWaterBumpMap"].SetValue(waterBumpMap);
            waterEffect.Parameters["xWaveLength"].SetValue(0.1f);
            waterEffect.Parameters["xWaveHeight"].SetValue(0.3f);
            waterEffect.Parameters["xCamPos"].SetValue(camPosition);
            waterEffect.Parameters["xTime"].SetValue(time);
            waterEffect.Parameters["xWindForce"].SetValue(0.002f);
            waterEffect.Parameters["xWindDirection"].SetValue(windDirection);

            waterEffect.Begin();

            foreach (EffectPass pass in waterEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.Vertices[0].SetSource(waterVertexBuffer, 0,
                VertexPositionTexture.SizeInBytes);
                device.VertexDeclaration = waterVertexDeclaration;
                // Six vertices give 6 / 3 = 2 triangles.
                int noVertices = waterVertexBuffer.SizeInBytes / VertexPositionTexture.SizeInBytes;
                device.DrawPrimitives(PrimitiveType.TriangleList, 0, noVertices / 3);
                pass.End();
            }
            waterEffect.End();
        }

        /// <summary>
        /// Draws only visible components that are GameObjects, into whatever target is current,
        /// which is how the same call fills the reflection and refraction maps.
        /// </summary>
        private void DrawObjects()
        {
            if (gScreen != null)
            {
                for (int i = 0; i < gScreen.components.Count; i++)
                {
                    if (gScreen.components[i] is GameObject)
                    {
                        if (gScreen.components[i].Visible)
                            gScreen.components[i].Draw();
                    }
                }
            }
        }
        
        public override void Update()
        {
            // Takes the camera state for this frame; Draw relies on these values.
            camPosition = Engine.Services.GetService<Camera>().Position;
            cameraViewMatrix = Engine.Services.GetService<Camera>().ViewMatrix;
            cameraProjectionMatrix = Engine.Services.GetService<Camera>().ProjectionMatrix;
            UpdateViewMatrix();
        }

        public override void Draw()
        {
            // Milliseconds divided by 100, so 2500 ms of game time gives a time of 25 for the wave
            // animation.
            float time = (float)Engine.GameTime.TotalGameTime.TotalMilliseconds / 100.0f;

            // Both maps must be ready before DrawWater samples them, and each resets the render
            // target to the back buffer when done.
            DrawRefractionMap();
            DrawReflectionMap();

            // Clears the back buffer after the off-screen passes and before the skybox and the
            // water are drawn into it.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);
            DrawSkyBox(cameraViewMatrix);
            
            DrawWater(time);
        }
    }
}
