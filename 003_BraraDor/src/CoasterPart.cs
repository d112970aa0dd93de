/*
 * Turns a set of control points into a dense Catmull-Rom path and moves the roller coaster along
 * it. The control points come either from a list or from the child nodes of an XML "Curve"
 * element, whose first three attributes are read as X, Y and Z. Junctions are registered with
 * AddJunctionPoint and linked to other parts with AddCoasterPart, and then SetUP runs once. After
 * that, each Update call advances an index by speed and writes the position, rotation and camera
 * into the static RollerCoaster fields. When a junction is reached, Update hands control to the
 * linked part.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using ValdaLor;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace BraraDor
{
    /// <summary>
    /// Marks the two track points of a junction. SetUP sets startAddingPoint when it passes
    /// firstPoint and clears it at secondPoint.
    /// </summary>
    class JunctionPoint
    {
        internal Vector3 firstPoint;
        internal Vector3 secondPoint;
        internal bool startAddingPoint;

        public JunctionPoint()
        {

        }
    }



    /// <summary>
    /// Holds one track segment. It keeps the control points, the expanded track points, its
    /// junction links and the speed state used while riding.
    /// </summary>
    class CoasterPart : Component
    {

        internal List<Vector3> Points = new List<Vector3>();
        private XmlNode node;

        internal List<Vector3> extendedTrackPoints = new List<Vector3>();

        XmlDocument xmlCurve = new XmlDocument();

        internal float time, finalTime;

        /// <summary>
        /// Each junction key maps to the part the coaster switches to. The value is null until
        /// AddCoasterPart fills it in.
        /// </summary>
        Dictionary<JunctionPoint, CoasterPart> dictJunctionPoints = new Dictionary<JunctionPoint, CoasterPart>();

        internal int Details = 100;   //between 20-100
        internal int speed = 1;

        public int maxSpeed = 4;
        public int minSpeed = 1;

        public float speedIncr = 1;
        public bool speedVariation = true;
        public Scene scene;
        public int coasterPartIndex;
        internal List<int> lstSteadySnowBall;
        internal int currentSteadySnowBallIndex;

        public CoasterPart(List<Vector3> Points, GameScreen parent):base(parent)
        {
            this.Points = Points;
        }

        public CoasterPart(String XmlPath, GameScreen parent)
            : base(parent)
        {
            string path = Path.Combine(StorageContainer.TitleLocation, XmlPath);
            if (File.Exists(path))
            {
                xmlCurve.Load(path);

            }
            node = xmlCurve["Curve"];
            XmlNodeList points = node.ChildNodes;
            int count = points.Count;
            for (int i = 0; i < count; i++)
            {
                // Attributes are read by position rather than by name, so the XML must list the
                // three coordinates first, in X, Y, Z order.
                Vector3 P = new Vector3(float.Parse(points[i].Attributes[0].Value), float.Parse(points[i].Attributes[1].Value), float.Parse(points[i].Attributes[2].Value));
                Points.Add(P);
            }

        }

       public int index = 0;

        /// <summary>
        /// Expands Points into extendedTrackPoints and gives each point an implied time, 0.0002
        /// more than the point before it. When a junction's secondPoint is reached, the linked
        /// part's time is set to the current time, so the part must already be linked by
        /// AddCoasterPart. finalTime ends as (count - 1) × 0.0002, which is the last point's time.
        /// The coaster is then placed at the third point, so at least three track points are
        /// needed.
        /// </summary>
        public void SetUP()
        {
            extendedTrackPoints = GenerateTrackPoints(Points);
            for (int i = 0; i < extendedTrackPoints.Count; i++)
            {
                foreach (JunctionPoint jp in dictJunctionPoints.Keys)
                {
                    if (jp.firstPoint == extendedTrackPoints[i])
                    {
                        jp.startAddingPoint = true;
                    }
                    if (jp.secondPoint == extendedTrackPoints[i])
                    {
                        jp.startAddingPoint= false;
                        dictJunctionPoints[jp].time = time;
                    }
                }
                time += 0.0002f;
            }
            finalTime = time-0.0002f;
            time = 0;
            RollerCoaster.CurrentPosition = extendedTrackPoints[2];
        }

        public void AddJunctionPoint(Vector3 firstpoint, Vector3 secondPoint)
        {
            JunctionPoint jPoint = new JunctionPoint();
            jPoint.firstPoint = firstpoint;
            jPoint.secondPoint = secondPoint;
            dictJunctionPoints.Add(jPoint, null);
        }

        /// <summary>
        /// juncPoint is the junction's position in the dictionary's key order, which is not a
        /// stored index. Keys are taken from the dictionary in its own order each time.
        /// </summary>
        public void AddCoasterPart(CoasterPart coasterPart, int juncPoint)
        {
            JunctionPoint jp = dictJunctionPoints.Keys.ToList()[juncPoint];
            dictJunctionPoints[jp] = coasterPart;
        }

        /// <summary>
        /// Does nothing once index has gone past the end of the track, so the coaster stays at its
        /// last point.
        /// </summary>
        public void Update()
        {

            if (index < extendedTrackPoints.Count)
            {
                RollerCoaster.CurrentPosition = extendedTrackPoints[index];

                // Near the end of the track, where index + speed would fall outside the list,
                // nextPos keeps its previous value. The heading then stays frozen instead of
                // reading past the end.
                if (index <= extendedTrackPoints.Count - 1 - speed)
                {
                    nextPos = extendedTrackPoints[index + speed];
                }
                RollerCoaster.CurrentRotation = AngleTo(RollerCoaster.CurrentPosition, nextPos);
                // Both camera offsets are turned by the track heading, so they stay relative to
                // the direction of travel.
                Rotation = MathUtil.Vector3ToMatrix(RollerCoaster.CurrentRotation);
                RollerCoaster.CurrentCameraLookAt = RollerCoaster.CurrentPosition;
                translation = Vector3.Transform(RollerCoaster.camLookOffset, Rotation);
                RollerCoaster.CurrentCameraLookAt += translation;
                RollerCoaster.CurrentCameraPosition = RollerCoaster.CurrentPosition;
                translation = Vector3.Transform(RollerCoaster.camOffset, Rotation);
                RollerCoaster.CurrentCameraPosition += translation;
                translation = Vector3.Zero;
                foreach (JunctionPoint jp in dictJunctionPoints.Keys)
                {
                    // A diversion is taken only when takeDiversion is set while the coaster is
                    // within 2 units of a junction's second point. The linked part starts again
                    // from index 0, and the flag is cleared so the switch happens only once.
                    if (Vector3.Distance(RollerCoaster.CurrentPosition, jp.secondPoint) <= 2)
                    {
                        if (RollerCoaster.takeDiversion)
                        {
                            RollerCoaster.CurrentCoasterPart = dictJunctionPoints[jp];
                            RollerCoaster.CurrentCoasterPart.index = 0;
                            RollerCoaster.takeDiversion = false;
                        }
                    }
                }
                if (speedVariation)
                {
                    // Speed only changes outside the index range 53000 to 55060.
                    if (index < 53000 || index > 55060)
                    {
                        if ((nextPos.Y > RollerCoaster.CurrentPosition.Y) && (nextPos.Y - RollerCoaster.CurrentPosition.Y) > 0.005f)
                        {

                            // On a climb, UpSpeed goes up by 0.015 per update. Once it passes 1,
                            // which takes about 67 climbing updates, speed drops by 1 but not
                            // below minSpeed. On a descent, DownSpeed goes up by 0.02, so roughly
                            // every 50 descending updates speed rises by 1, up to maxSpeed. A step
                            // in height of 0.005 or less counts as level and changes neither
                            // counter.
                            UpSpeed += 0.015f;
                            if (UpSpeed > 1)
                            {
                                UpSpeed = 0;
                                if (speed > minSpeed)
                                {
                                    speed -= 1;
                                }
                            }
                        }
                        else if ((nextPos.Y < RollerCoaster.CurrentPosition.Y) && (RollerCoaster.CurrentPosition.Y - nextPos.Y) > 0.005f)
                        {
                            DownSpeed += 0.02f;
                            if (DownSpeed > 1)
                            {
                                DownSpeed = 0;
                                if (speed < maxSpeed)
                                {
                                    speed += 1;
                                }
                            }
                        }
                    }
                }
                // The L, R, F and B keys choose the left, right, front and back camera views. The
                // new offsets take effect on the next update.
                if (Engine.Services.GetService<KeyboardDevice>().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.L))
                {
                    RollerCoaster.camOffset = new Vector3(-1.5f, 0.1f, 0);
                    RollerCoaster.camLookOffset = new Vector3(0, 0, 0);
                }
                if (Engine.Services.GetService<KeyboardDevice>().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.R))
                {
                    RollerCoaster.camOffset = new Vector3(1.5f, 0.1f, 0);
                    RollerCoaster.camLookOffset = new Vector3(0, 0, 0);
                }
                if (Engine.Services.GetService<KeyboardDevice>().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.F))
                {
                    RollerCoaster.camOffset = new Vector3(0, 0.8f, -1.3f);
                    RollerCoaster.camLookOffset = new Vector3(0, 0, 0);
                }
                if (Engine.Services.GetService<KeyboardDevice>().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.B))
                {
                    RollerCoaster.camOffset = new Vector3(0, 0.8f, 1.3f);
                    RollerCoaster.camLookOffset = new Vector3(0, 0.6f, -3f);
                }
                // Speed is the number of track points skipped per update, so a higher speed moves
                // the coaster further along the track in each frame.
                index += speed;
            }

        }

        #region Update Movement
        Vector3 nextPos = new Vector3();
        Vector3 translation = new Vector3();
        private Matrix Rotation;
        public bool setCameraOffset;
        private float UpSpeed;
        private float DownSpeed;
        #endregion

        private Vector3 CR3D(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, float amount)
        {
            Vector3 point = new Vector3();
            point.X = MathHelper.CatmullRom(v1.X, v2.X, v3.X, v4.X, amount);
            point.Y = MathHelper.CatmullRom(v1.Y, v2.Y, v3.Y, v4.Y, amount);
            point.Z = MathHelper.CatmullRom(v1.Z, v2.Z, v3.Z, v4.Z, amount);

            return point;
        }
        /// <summary>
        /// Samples Details points from v2 toward v3, with amounts i / Details. The last sample, at
        /// (Details - 1) / Details, stops short of v3, so v3 is added by the next segment or by
        /// GenerateTrackPoints.
        /// </summary>
        private List<Vector3> InterpolateCR(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
        {
            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < Details; i++)
            {
                Vector3 point = CR3D(v1, v2, v3, v4, i / (float)Details);
                points.Add(point);
            }
            return points;
        }

        /// <summary>
        /// Duplicates the first and last control points so that the spline passes through both
        /// ends. Because basePoints is the list passed in, Points itself grows by two on each call.
        /// With n control points there are n - 1 segments of Details samples each. For example, n =
        /// 4 with Details = 100 gives 300 points. The last sample is then swapped for the final
        /// control point, so the count stays the same and the track ends exactly on that point.
        /// </summary>
        private List<Vector3> GenerateTrackPoints(List<Vector3> basePoints)
        {
            List<Vector3> trackPoints = new List<Vector3>();

            #region CR Spline

            basePoints.Insert(0, basePoints[0]);
            basePoints.Add(basePoints[basePoints.Count - 1]);

            for (int i = 0; i < basePoints.Count - 3; i++)
            {
                List<Vector3> points = InterpolateCR(
                    basePoints[i + 0], // The point right before the current point
                    basePoints[i + 1], // The current point
                    basePoints[i + 2], // The next point from the current point
                    basePoints[i + 3]  // The next point after the next point
                    );

                trackPoints.AddRange(points);
            }
            #endregion

            trackPoints.RemoveAt(trackPoints.Count - 1);
            trackPoints.Insert(trackPoints.Count, basePoints[basePoints.Count - 1]);

            return trackPoints;

        }

        /// <summary>
        /// Returns Euler angles that point from one position toward another. The pitch is the
        /// arcsine of the direction's Y, and the yaw is measured so that facing -Z gives 0. Roll is
        /// always 0.
        /// </summary>
        private Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = new Vector3();
            Vector3 direction = Vector3.Normalize(location - from);
            angle.X = (float)Math.Asin(direction.Y);
            angle.Y = (float)Math.Atan2(-direction.X, -direction.Z);

            return angle;
        }


    }
}
