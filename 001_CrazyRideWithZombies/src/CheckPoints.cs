/*
 * Records checkpoints as pairs of terrain block indices and finds which checkpoint covers an X
 * position by reading those blocks' positions from TerrainBlocks.Blocks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CrazyRideWithZombies
{
    static class CheckPoints
    {
        internal static List<Point>  lstCheckPoints = new List<Point>();

        internal static void AddCheckPoint(int startPos, int endposition)
        {
            lstCheckPoints.Add(new Point(startPos, endposition));
        }

        internal static void RemoveCheckPoint(int no)
        {
            lstCheckPoints.RemoveAt(no);
        }

        internal static int GetCheckPoint(float pos)
        {
            // The first checkpoint in list order whose inclusive X range, from block X's position
            // to block Y's, holds pos wins; -1 means none does.
            foreach (var cp in lstCheckPoints)
            {
                if (pos >= TerrainBlocks.Blocks[cp.X].Position.X && pos <= TerrainBlocks.Blocks[cp.Y].Position.X)
                {
                    return lstCheckPoints.IndexOf(cp);
                }
            }

            return -1;
        }
    }
}
