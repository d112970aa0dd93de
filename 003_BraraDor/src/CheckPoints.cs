/*
 * Keeps a shared list of checkpoint ranges. Each range is a pair of terrain block indices, with
 * the start in Point.X and the end in Point.Y. GetCheckPoint maps a world X position to the range
 * that contains it, using the block positions in TerrainBlocks.Blocks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BraraDor
{
    static class CheckPoints
    {
           
        internal static List<Point> lstCheckPoints = new List<Point>();
        internal static void AddCheckPoint(int startPos, int endposition)
        {
            lstCheckPoints .Add( new Point(startPos,endposition));
            
        }
        internal static void RemoveCheckPoint(int no)
        {
            // Removing a range moves every later checkpoint down by one, so any index stored
            // earlier for one of those ranges now refers to a different range.
            lstCheckPoints.RemoveAt(no);

        }

        /// <summary>
        /// Returns the index of the first range whose start block X and end block X include pos,
        /// with both ends counted. It returns -1 when no range matches. For example, with block 0
        /// at X -40 and block 2 at X 30, a range (0, 2) matches pos 10. Every referenced block
        /// index must exist in TerrainBlocks.Blocks.
        /// </summary>
        internal static int GetCheckPoint(float pos)
        {
            foreach (Point point in lstCheckPoints)
            {

                if (pos >= TerrainBlocks.Blocks[point.X].Position.X && pos <= TerrainBlocks.Blocks[point.Y].Position.X)
                {
                    return lstCheckPoints.IndexOf(point);
                }
            }
            return -1;
        }
    }
}
