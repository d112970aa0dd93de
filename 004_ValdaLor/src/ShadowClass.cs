/*
 * Renders a heightmap terrain and the game objects of one screen with shadow mapping, in two
 * passes per Draw. The first pass draws the scene with the ShadowMap technique into a
 * single-channel float render target the size of the back buffer. That target's texture then
 * becomes the shadow map read by the second pass, which draws the scene again with the
 * ShadowedScene technique. Update must run before Draw so the light's view-projection matrix and
 * power values are set, since SetEffects passes them to every draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ValdaLor
{
    public class ShadowClass : Component
    {
        GraphicsDevice device;
        Effect effect;

        Vector3 lightPos;
        Vector3 lightLookAt;
        float lightPower;
        float ambientPower;
        Matrix lightsViewProjectionMatrix;

        RenderTarget2D renderTarget;
        Texture2D shadowMap;

        GameScreen gameScreen;
        Terrain localTerrain;

        public Vector3 LightPosition
        {
            get { return lightPos; }
            set { lightPos = value; }
        }

        public Vector3 LightLookAt
        {
            get { return lightLookAt; }
            set { lightLookAt = value; }
        }

        public ShadowClass(Terrain targetSurface)
        {
            device = Engine.GraphicsDevice;
            effect = Engine.Content.Load<Effect>("Content/Sh_Effect1");
            gameScreen = Engine.BackgroundScreen;
            localTerrain = targetSurface;

            PresentationParameters pp = device.PresentationParameters;
            renderTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, SurfaceFormat.Single);
            // The light sits 300 units above the heightmap's centre with Z negated: a 256 by 256
            // map gives (128, 300, -128), looking down at (128, 0, -128).
            lightPos = new Vector3(localTerrain.HeightMap.Width / 2, 300, -(localTerrain.HeightMap.Height / 2));
            lightLookAt = new Vector3(localTerrain.HeightMap.Width / 2, 0, -(localTerrain.HeightMap.Height / 2));
        }

        public ShadowClass(Terrain targetSurface, GameScreen Parent) : base(Parent)
        {
            device = Engine.GraphicsDevice;
            effect = Engine.Content.Load<Effect>("Content/Sh_Effect1");
            gameScreen = Parent;
            localTerrain = targetSurface;

            PresentationParameters pp = device.PresentationParameters;
            renderTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, SurfaceFormat.Single);
            lightPos = new Vector3(localTerrain.HeightMap.Width / 2, 300, -(localTerrain.HeightMap.Height / 2));
            // Same placement as the other constructor, but aimed at height 2 instead of 0.
            lightLookAt = new Vector3(localTerrain.HeightMap.Width / 2, 2, -(localTerrain.HeightMap.Height / 2));
        }
        
        public void UpdateLightData()
        {
            ambientPower = 0.6f;
            lightPower = 2.0f;
            // Forward is the up vector because, with the default positions, the light looks
            // straight down, and the usual Up vector would be parallel to the view direction.
            Matrix lightsView = Matrix.CreateLookAt(lightPos, lightLookAt, Vector3.Forward);
            // The light's view spans 45 degrees at the viewport's aspect ratio, from 1 to 500
            // units away; anything outside that range falls outside its frustum.
            Matrix lightsProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, device.Viewport.AspectRatio, 1, 500);
            lightsViewProjectionMatrix = lightsView * lightsProjection;
        }

        public void DrawScene(string technique)
        {
            // The terrain is drawn here straight from its buffers, and its Visible flag is cleared
            // first.
            localTerrain.Visible = false;
            SetEffects(Matrix.Identity, technique, localTerrain.Texture);
            int terrainWidth = localTerrain.HeightMap.Width;
            int terrainHeight = localTerrain.HeightMap.Height;

            effect.Begin();
            for (int pass = 0; pass < effect.CurrentTechnique.Passes.Count; pass++)
            {
                effect.CurrentTechnique.Passes[pass].Begin();
                device.VertexDeclaration = localTerrain.MyVertexDeclaration;
                device.Vertices[0].SetSource(localTerrain.VertexBuffer, 0, VertexPositionNormalTexture.SizeInBytes);
                device.Indices = localTerrain.IndexBuffer;
                // A width by height grid gives width*height vertices and width*2*(height-1)-2
                // strip triangles; a 4 by 3 grid gives 12 vertices and 14 triangles.
                device.DrawIndexedPrimitives(
                PrimitiveType.TriangleStrip, 0, 0, terrainWidth * terrainHeight,
                0, terrainWidth * 2 * (terrainHeight - 1) - 2);
                effect.CurrentTechnique.Passes[pass].End();
            }
            effect.End();

            // Objects are drawn after the terrain with the same technique.
            DrawGameObjects(gameScreen, technique);
        }

        public void DrawGameObjects(GameScreen gScreen, string technique)
        {
            if (gScreen != null)
            {
                for (int i = 0, count = gScreen.components.Count; i < count; i++)
                {
                    if (gScreen.components[i] is GameObject)
                    {
                        GameObject go = (GameObject)gScreen.components[i];
                        // XNA multiplies row vectors left to right, so each vertex is rotated
                        // about Y, then X, then Z, then scaled, and finally moved to the object's
                        // position.
                        Matrix objWorld = Matrix.CreateRotationY(go.EulerRotation.Y) *
                                          Matrix.CreateRotationX(go.EulerRotation.X) *
                                          Matrix.CreateRotationZ(go.EulerRotation.Z) *
                                          Matrix.CreateScale(go.Scale) *
                                          Matrix.CreateTranslation(go.Position);

                        SetEffects(objWorld, technique, null);
                        // Only visible game objects are drawn, in both passes.
                        if (go.Visible)
                            go.Draw();
                    }
                }
            }
        }

        public void SetEffects(Matrix world, string technique, Texture2D texture)
        {
            // Camera matrices come from the Camera service on each call, while world times the
            // light's view-projection places each vertex as the light sees it, which is how
            // xShadowMap is sampled.
            effect.CurrentTechnique = effect.Techniques[technique];

            effect.Parameters["World"].SetValue(world);
            effect.Parameters["View"].SetValue(Engine.Services.GetService<Camera>().ViewMatrix);
            effect.Parameters["Projection"].SetValue(Engine.Services.GetService<Camera>().ProjectionMatrix);
            effect.Parameters["WorldViewProjection"].SetValue(world * Engine.Services.GetService<Camera>().ViewMatrix * Engine.Services.GetService<Camera>().ProjectionMatrix);
            effect.Parameters["Texture"].SetValue(texture);
            effect.Parameters["xLightPos"].SetValue(lightPos);
            effect.Parameters["xLightPower"].SetValue(lightPower);
            effect.Parameters["xAmbient"].SetValue(ambientPower);
            effect.Parameters["xLightsWorldViewProjection"].SetValue(world * lightsViewProjectionMatrix);
            // During the first frame's ShadowMap pass shadowMap is still null; after that, the
            // first pass gets the texture from the previous Draw and the second pass gets the one
            // captured just before it.
            effect.Parameters["xShadowMap"].SetValue(shadowMap);
        }

        public override void Update()
        {
            UpdateLightData();
        }

        public override void Draw()
        {
            device.SetRenderTarget(0, renderTarget);
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.CornflowerBlue, 1.0f, 0);
            DrawScene("ShadowMap");
            // The back buffer must be restored before GetTexture can hand the rendered shadow map
            // to the second pass.
            device.SetRenderTarget(0, null);

            shadowMap = renderTarget.GetTexture();
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.CornflowerBlue, 1.0f, 0);
            DrawScene("ShadowedScene");
        }

        #region IDisposable Members

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    //dispose managed resources
                    effect.Dispose();
                    renderTarget.Dispose();
                    if (shadowMap != null)
                        shadowMap.Dispose();
                }
            }
        }
        #endregion
    }
}
