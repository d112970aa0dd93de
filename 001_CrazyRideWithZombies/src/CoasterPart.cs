/*
 * Builds a roller-coaster track from control points, either passed in or read from an XML Curve
 * file, and drives the ride along it frame by frame. SetUP must run before Update: it expands the
 * control points into a dense Catmull-Rom track, writes arrival times onto attached parts and puts
 * the car on the third track point. Update then writes position, rotation and camera values into
 * the static RollerCoaster fields, steps the index by the current speed and changes that speed on
 * slopes. Update can also hand the ride to another part linked through a junction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValdaLor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using System.Xml;
using System.IO;
using System.Globalization;
using Microsoft.Xna.Framework.GamerServices;
using ValdaLor.Physics;
using ValdaLor.AnimatedModels;

namespace CrazyRideWithZombies
{
    /// <summary>
    /// Marks a branch by two exact track points; SetUP raises startAddingPoint at the track point
    /// equal to firstPoint and lowers it at the one equal to secondPoint.
    /// </summary>
    class JunctionPoint
    {
        internal Vector3 firstPoint;
        internal Vector3 secondPoint;
        internal bool startAddingPoint = false;
    }

    class CoasterPart:Component
    {
        private XmlDocument xmlCurve = new XmlDocument();
        internal List<Vector3> Points =new List<Vector3>();
        internal List<Vector3> extendedTrackPoints =new List<Vector3>();
        /// <summary>
        /// Maps each junction to the part the ride can switch to; the value stays null until
        /// AddCoasterPart fills it.
        /// </summary>
        private Dictionary<JunctionPoint, CoasterPart> dictJunctionPoints = new Dictionary<JunctionPoint, CoasterPart>();
        /// <summary>
        /// Samples per Catmull-Rom segment, so n control points give (n - 1) * Details track
        /// points, e.g. 3 points give 200.
        /// </summary>
        internal int Details = 100;
        XmlNode node;
        /// <summary>
        /// Track points skipped per Update; the slope logic lowers it only while above minSpeed and
        /// raises it only while below maxSpeed, so the starting value of 1 can only climb.
        /// </summary>
        internal int speed = 1;
        internal float time = 0.0f;
        internal float finalTime = 0;
        public int maxSpeed = 4;
        public int minSpeed = 3;
        public float speedIncr = 1.0f;
        public bool speedVariation = true;
        public int index = 0;
        public Scene scene;
        public int coasterPartIndex;

        public CoasterPart(List<Vector3> Points,GameScreen parent):base(parent)
        {
            this.Points = Points;
        }

        public CoasterPart(string XmlPath,GameScreen parent):base(parent)
        {
            string path = Path.Combine(StorageContainer.TitleLocation, XmlPath);

            if (File.Exists(path))
            {
                // With no resolver, external resources named in the document are not fetched while
                // loading.
                xmlCurve.XmlResolver = null;
                xmlCurve.Load(path);
            }

            node = xmlCurve["Curve"];
            XmlNodeList points = node.ChildNodes;

            // Each child of Curve becomes one point from its first three attributes, taken in
            // order as X, Y and Z and parsed with the invariant culture so '.' is always the
            // decimal mark.
            for (int k = points.Count, i = 0; i < k; i++)
            {
                Vector3 point = new Vector3(float.Parse(points[i].Attributes[0].Value, CultureInfo.InvariantCulture),
                    float.Parse(points[i].Attributes[1].Value, CultureInfo.InvariantCulture),
                    float.Parse(points[i].Attributes[2].Value, CultureInfo.InvariantCulture));

                Points.Add(point);
            }
        }

        public void SetUP()
        {
            // GenerateTrackPoints inserts into the list it gets, so Points itself gains a
            // duplicated first and last point here.
            extendedTrackPoints = GenerateTrackPoints(Points);
            for (int i = 0; i < extendedTrackPoints.Count; i++)
            {
                foreach (var juncPoint in dictJunctionPoints.Keys)
                {
                    if (juncPoint.firstPoint == extendedTrackPoints[i])
                    {
                        juncPoint.startAddingPoint = true;
                    }

                    if (juncPoint.startAddingPoint)
                    {                        
                    }
                    if (juncPoint.secondPoint == extendedTrackPoints[i])
                    {
                        juncPoint.startAddingPoint = false;    
                        // The linked part gets the time at which this track reaches the junction's
                        // second point, at 0.0002 per track point.
                        dictJunctionPoints[juncPoint].time = time;
                    }
                }

                time += 0.0002f;
            }

            // Time of the last track point, e.g. 200 points give 199 * 0.0002 = 0.0398.
            finalTime = time - 0.0002f;

            time = 0;

            // Needs at least three track points.
            RollerCoaster.CurrentPosition = extendedTrackPoints[2];
        }

        public void AddJunctionPoint(Vector3 firstpoint, Vector3 secondPoint)
        {
            JunctionPoint junction = new JunctionPoint();
            junction.firstPoint = firstpoint;
            junction.secondPoint = secondPoint;
            dictJunctionPoints.Add(junction, null);
        }

        public void AddCoasterPart(CoasterPart coasterPart,int juncPoint)
        {
            // The junction is picked by its position in the key enumeration, so juncPoint counts
            // AddJunctionPoint calls.
            JunctionPoint junction = dictJunctionPoints.Keys.ToList()[juncPoint];
            dictJunctionPoints[junction] = coasterPart;
        }

        Vector3 nextPos;
        Vector3 translation;
        Matrix Rotation;
        internal List<int> lstSteadySnowBall = new List<int>();
        internal int currentSteadySnowBallIndex = 0;
        public bool setCameraOffset = false;
        public void Update()
        {
            if (index < extendedTrackPoints.Count)
            {
                RollerCoaster.CurrentPosition = extendedTrackPoints[index];
                // Near the end nextPos and the rotation keep their previous values, so the car
                // holds its last heading instead of reading past the list.
                if (index > extendedTrackPoints.Count - speed - 1)
                {}
                else
                {
                    nextPos = extendedTrackPoints[index + speed];
                    RollerCoaster.CurrentRotation = AngleTo(RollerCoaster.CurrentPosition, nextPos);
                }

                // The rotation turns the camera offsets with the car, so the camera and the point
                // it looks at follow the track's heading.
                Rotation = MathUtil.Vector3ToMatrix(RollerCoaster.CurrentRotation);

                RollerCoaster.CurrentCameraLookAt = RollerCoaster.CurrentPosition;
                translation = Vector3.Transform(RollerCoaster.camLookOffset, Rotation);
                RollerCoaster.CurrentCameraLookAt += translation;

                RollerCoaster.CurrentCameraPosition = RollerCoaster.CurrentPosition;
                translation = Vector3.Transform(RollerCoaster.camOffset, Rotation);
                RollerCoaster.CurrentCameraPosition += translation;

                #region To allow coaster parts to switch
                translation = Vector3.Zero;

                foreach (var  juncPoint in dictJunctionPoints.Keys)
                {
                    // Within 2 units of a junction's second point the ride switches only if
                    // takeDiversion is set; the flag is cleared so one request causes one switch.
                    if (Vector3.Distance(RollerCoaster.CurrentPosition, juncPoint.secondPoint) <= 2)
                    {
                        if (RollerCoaster.takeDiversion)
                        {
                            RollerCoaster.CurrentCoasterPart = dictJunctionPoints[juncPoint];
                            // The new part starts from its first track point.
                            RollerCoaster.CurrentCoasterPart.index = 0;
                            RollerCoaster.takeDiversion = false;
                            RollerCoaster.junctionTaken = true;
                        }
                    }
                }
                #endregion

                #region Speed variation
                // Track indices 53000 to 55060 are left out, so speed stays unchanged there.
                if (speedVariation && (index < 53000 || index > 55060))
                {
                    // A rise above 0.005 per step adds 0.015, so after 67 uphill frames (1.005)
                    // speed drops by one.
                    if(nextPos.Y > RollerCoaster.CurrentPosition.Y && nextPos.Y - RollerCoaster.CurrentPosition.Y >0.005f)
                    {
                        UpSpeed += 0.015f;
                        if (UpSpeed > 1.0f)
                        {
                            UpSpeed = 0.0f;
                            if (speed > minSpeed)
                            {
                                speed--;
                            }
                        }
                    }
                    else if (nextPos.Y < RollerCoaster.CurrentPosition.Y && RollerCoaster.CurrentPosition.Y - nextPos.Y > 0.005f)
                    {
                        // A drop above 0.005 adds 0.02, so about 50 downhill frames raise speed by
                        // one.
                        DownSpeed += 0.02f;
                        if (DownSpeed > 1.0f)
                        {
                            DownSpeed = 0.0f;
                            if (speed < maxSpeed)
                            {
                                speed++;
                            }  
                        }
                    }
                }
                #endregion

                // Once index reaches the end of the list Update does nothing more until it is
                // reset.
                index += speed;
            }
        }

        private float UpSpeed = 0.0f;
        private float DownSpeed = 0.0f;

        #region Private Functions
        /// <summary>
        /// Applies Catmull-Rom per component; the curve runs from v2 at amount 0 to v3 at amount 1,
        /// and v1 and v4 only shape it.
        /// </summary>
        private Vector3 CR3D(
            Vector3 v1,
            Vector3 v2,
            Vector3 v3,
            Vector3 v4,
            float  amount)
        {
            return new Vector3
            {
                X = MathHelper.CatmullRom(v1.X, v2.X, v3.X, v4.X, amount),
                Y = MathHelper.CatmullRom(v1.Y, v2.Y, v3.Y, v4.Y, amount),
                Z = MathHelper.CatmullRom(v1.Z, v2.Z, v3.Z, v4.Z, amount)
            };
        }

        private List<Vector3> InterpolateCR(
            Vector3 v1,
            Vector3 v2,
            Vector3 v3,
            Vector3 v4)
        {
            List<Vector3> InterpolatedList = new List<Vector3>();

            // Amounts run from 0 to (Details - 1) / Details and never reach 1, so a segment's end
            // point is left for the next segment's start.
            for (int i = 0; i < Details; i++)
            {
                InterpolatedList.Add(CR3D(v1, v2, v3, v4, (float)i / Details));
            }

            return InterpolatedList;
        }

        private List<Vector3> GenerateTrackPoints(List<Vector3> basePoints)
        {
            List<Vector3> fullTrackPoints = new List<Vector3>();

            // duplicate the start and end points of the list
            basePoints.Insert(0, basePoints[0]);
            basePoints.Add(basePoints[basePoints.Count - 1]);

            // interpolate the rest of the basepoints
            for (int i = 0; i < basePoints.Count - 3; i++)
            {
                // Each window of four points gives the curve between its second and third points;
                // the duplicated ends let the first and last control points serve as segment ends.
                List<Vector3> interpolatedPoints = InterpolateCR(basePoints[i], basePoints[i + 1], basePoints[i + 2], basePoints[i + 3]);

                fullTrackPoints.AddRange(interpolatedPoints);
            }
            // The last sampled point is swapped for the final control point so the track ends
            // exactly on it.
            fullTrackPoints.RemoveAt(fullTrackPoints.Count - 1);
            fullTrackPoints.Insert(fullTrackPoints.Count, basePoints[basePoints.Count - 1]);

            return fullTrackPoints;
        }

        private Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = new Vector3();
            Vector3 direction = Vector3.Normalize(location - from);
            // Pitch is asin of the rise and yaw is atan2 of the negated X and Z, so heading along
            // -Z gives zero rotation and along -X gives a yaw of pi/2.
            angle.X = (float)Math.Asin(direction.Y);
            angle.Y = (float)Math.Atan2(-direction.X, -direction.Z);
            return angle;
        }
        #endregion
    }
}
