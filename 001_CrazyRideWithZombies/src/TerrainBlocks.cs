/*
 * Lays out the terrain as blocks spaced 35 units apart along X and publishes them through the
 * static Blocks list. Five cave models are created as game objects and lit by a five-light effect.
 * The remaining blocks carry only position data. Each block gets a 9 x 12 x 9 bounding box and a
 * type that cycles from 1 to 5.
 */
using System;
using System.Collections.Generic;
using ValdaLor;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace CrazyRideWithZombies
{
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
        internal List<Block> lstInitialblocks;
        /// <summary>
        /// Static, so Blocks reflects the most recently built TerrainBlocks.
        /// </summary>
        private static List<Block> lstBlocks;
        private Effect multiLights;

        public static Vector3 minPos = new Vector3(-100.0f, -100.0f, -100.0f);
        public static Vector3 maxPos = new Vector3(500.0f, 100.0f, 100.0f);

        public static List<Block> Blocks
        {
            get
            {
                return lstBlocks;
            }
        }

        public TerrainBlocks(int number,Scene scene)
        {
            float x = -40;
            int type = 1;

            multiLights = Engine.Content.Load<Effect>("Content/Effects/MultiLights");

            // Five fixed light directions; the light along -Z gets power 0.8 and the other four
            // get 0.2.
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
            // The five caves sit at X = -40, -5, 30, 65 and 100, leaving x at 135 for the next
            // block.
            for (int i = 1; i <= 5; i++)
            {
                Model cave = Engine.Content.Load<Model>("Content/RandomTerrains/cave/cavemodel");

                Block block = new Block();
                block.body = new GameObject(ref cave, new Vector3(x, 2.5f, -1), BoundingBoxTypes.Vertices, scene.Screen);
                block.body.SetBoundaryPoints(minPos, maxPos);
                block.body.ComponentType = ComponentType.Static;
                block.body.IsDisposable = false;
                block.body.BoundingBoxSize = new Vector3(9.0f, 12.0f, 9.0f);

                // The block keeps the position of its body after construction.
                block.Position = block.body.Position;
                x += 35;

                lstInitialblocks.Add(block);
            }

            lstBlocks = new List<Block>();

            for (int i = 0; i < number; i++)
            {
                Block block;
                // The first five blocks reuse the caves; if number is below 5, only that many
                // caves join the list.
                if (i<5)
                {
                    block = lstInitialblocks[i];
                }
                else
                {
                    block = new Block();
                    block.Position = new Vector3(x, 2.5f, -1);
                    
                    x += 35;

                }
                // Box centred on the position, e.g. (-40, 2.5, -1) gives min (-44.5, -3.5, -5.5)
                // and max (-35.5, 8.5, 3.5).
                block.boundingBox = new BoundingBox(block.Position - (new Vector3(9.0f, 12.0f, 9.0f) / 2),
                    block.Position + (new Vector3(9.0f, 12.0f, 9.0f) / 2));
                block.Type = type;
                block.Index = i;

                lstBlocks.Add(block);
                type++;
                if (type > 5)
                    type = 1;
            }
        }

        public void Reset()
        {
        }
    }
}
