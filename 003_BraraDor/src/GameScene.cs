/*
 * Builds the shared terrain block list and a simple scene holder. TerrainBlocks makes five cave
 * meshes and then plain blocks laid out every 35 units along X. Each block gets a 9×12×9 bounding
 * box, an index and a type that cycles from 1 to 5. The block list is static, so Enemy,
 * CheckPoints and other code read it through TerrainBlocks.Blocks, and each new TerrainBlocks
 * replaces it. Scene stores a state and the screen it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ValdaLor;

namespace BraraDor
{
    /// <summary>
    /// Block is one terrain segment. Only the first five blocks have a body mesh, and the rest are
    /// just a position and a bounding box.
    /// </summary>
    class Block
    {
        internal GameObject body;
        internal Vector3 Position;
        internal BoundingBox boundingBox;
        internal int Type;
        internal int Index;
        internal float Inclin;
        internal float height;
        internal float Y;
    }
    class TerrainBlocks
    {
        /// <summary>
        /// These are the boundary limits handed to each block body and enemy body through
        /// SetBoundaryPoints.
        /// </summary>
        public static Vector3 minPos = new Vector3(-100, -100, -100);
        public static Vector3 maxPos = new Vector3(500, 100, 100);

        private static List<Block> lstBlocks;


        public static List<Block> Blocks
        {
            get { return lstBlocks; }
        }
        internal List<Block> lstInitialblocks;
        private Effect multiLights;

        public TerrainBlocks(int number, Scene scene)
        {
            float inPos = -40;
            int type = 1;
            multiLights = Engine.Content.Load<Effect>("Content/Effects/MultiLights");

            // Sets up five directional lights. The fifth one, pointing along -Z, is four times as
            // strong as the others.
            multiLights.Parameters["xLightDir1"].SetValue(new Vector3(1, 0, 0));
            multiLights.Parameters["xLightDir2"].SetValue(new Vector3(0, 1, 0));
            multiLights.Parameters["xLightDir3"].SetValue(new Vector3(-1, 0, 0));
            multiLights.Parameters["xLightDir4"].SetValue(new Vector3(0, 0, 1));
            multiLights.Parameters["xLightDir5"].SetValue(new Vector3(0, 0, -1));
            multiLights.Parameters["xLightPower1"].SetValue(0.2f);
            multiLights.Parameters["xLightPower2"].SetValue(0.2f);
            multiLights.Parameters["xLightPower3"].SetValue(0.2f);
            multiLights.Parameters["xLightPower4"].SetValue(0.2f);
            multiLights.Parameters["xLightPower5"].SetValue(0.8f);
            lstInitialblocks = new List<Block>();

            // The cave meshes sit at X = -40, -5, 30, 65 and 100. When the loop ends, inPos has
            // reached 135, which is where the first plain block is placed.
            for (int i = 1; i <= 5; i++)
            {
                Model TerrainMesh = Engine.Content.Load<Model>("Content/RandomTerrains/cave/cavemodel");
                Block b = new Block();
                b.body = new GameObject(ref TerrainMesh, new Vector3(inPos, 2.5f, -1), BoundingBoxTypes.BoundingBox, scene.Screen);
                b.body.SetBoundaryPoints(minPos, maxPos);
                b.body.ComponentType = ComponentType.temp;
                b.body.IsDisposable = false;
                b.body.BoundingBoxSize = new Vector3(9, 12, 9);
                b.Position = b.body.Position;
                inPos += 35f;
                lstInitialblocks.Add(b);

            }
            lstBlocks = new List<Block>();
            for (int i = 0; i < number; i++)
            {
                Block block;
                // The first five indices reuse the mesh blocks. If number is less than 5, the
                // extra mesh blocks are built but never added to Blocks.
                if (i < 5)
                {
                    block = lstInitialblocks[i];

                }
                else
                {
                    block = new Block();
                    block.Position = new Vector3(inPos, 2.5f, -1);
                    inPos += 35f;
                }
                // The box is centred on Position, so it covers X ± 4.5, Y ± 6 and Z ± 4.5.
                // Enemy.CheckPosition uses it to work out which block the enemy is on.
                block.boundingBox = new BoundingBox(block.Position - new Vector3(9, 12, 9) / 2, block.Position + new Vector3(9, 12, 9) / 2);
                // The type cycles 1, 2, 3, 4, 5, 1 and so on, which gives (i mod 5) + 1. Types 2
                // and 4 are the ones where Enemy snaps its height to the block.
                block.Type = type;
                block.Index = i;

                lstBlocks.Add(block);

                type += 1;
                if (type > 5)
                {
                    type = 1;
                }
            }

        }

        public void Reset()
        {

        }
    }
    /// <summary>
    /// Scene holds a scene's lifecycle state and the GameScreen whose components belong to it.
    /// Reset returns the state to None.
    /// </summary>
    public class Scene
    {
        public enum SceneState
        {
            None,
            Start,
            Run,
            Reset,
            Scripting,
            Exit,
        }
        private SceneState state;

        private GameScreen screen;

        public Scene(GameScreen screen)
        {
            this.screen = screen;
        }
        internal int index;

        public SceneState State
        {
            get { return state; }
            set { state = value; }
        }

        public GameScreen Screen
        {
            get { return screen; }
            set { screen = value; }
        }

        public void Reset()
        {
            state = SceneState.None;
        }
    }
}
