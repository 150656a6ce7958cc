// Stand-in for the Kinect sensor (Microsoft.Research.Kinect.Nui), which cannot be had here. It is not
// the Kinect SDK: it replays the joint script named by the KINECT_SCRIPT environment variable (lines
// appended while it runs included) and raises skeleton and 320 x 240 depth frames from it about 30
// times a second. Only the members that the game calls exist.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Microsoft.Research.Kinect.Nui
{
    [Flags]
    public enum RuntimeOptions { UseDepthAndPlayerIndex = 1, UseSkeletalTracking = 8 }

    /// <summary>
    /// Script joint names must match these names exactly, case included, for Enum.Parse; each value
    /// indexes JointsCollection's array, which Count (20) sizes.
    /// </summary>
    public enum JointID
    {
        HipCenter, Spine, ShoulderCenter, Head, ShoulderLeft, ElbowLeft, WristLeft, HandLeft,
        ShoulderRight, ElbowRight, WristRight, HandRight, HipLeft, KneeLeft, AnkleLeft, FootLeft,
        HipRight, KneeRight, AnkleRight, FootRight, Count
    }

    public enum SkeletonTrackingState { NotTracked, PositionOnly, Tracked }

    public struct Vector
    {
        public float X, Y, Z;
    }

    public struct Joint
    {
        public JointID ID;
        public Vector Position;
    }

    public class JointsCollection
    {
        /// <summary>
        /// A joint the script never set stays default, ID HipCenter at (0, 0, 0), and Paint skips
        /// it because its Z is 0.
        /// </summary>
        private readonly Joint[] joints = new Joint[(int)JointID.Count];

        public Joint this[JointID id]
        {
            get { return joints[(int)id]; }
            internal set { joints[(int)id] = value; }
        }
    }

    public class SkeletonData
    {
        public int TrackingID { get; internal set; }
        public SkeletonTrackingState TrackingState { get; internal set; }
        public JointsCollection Joints { get; internal set; }
    }

    public class SkeletonFrame
    {
        public SkeletonData[] Skeletons { get; internal set; }
    }

    public class SkeletonFrameReadyEventArgs : EventArgs
    {
        public SkeletonFrame SkeletonFrame { get; internal set; }
    }

    public class PlanarImage
    {
        public int Width, Height;
        public byte[] Bits;
    }

    public class ImageFrame
    {
        public PlanarImage Image;
    }

    public class ImageFrameReadyEventArgs : EventArgs
    {
        public ImageFrame ImageFrame { get; internal set; }
    }

    public class Runtime
    {
        const int WIDTH = 320, HEIGHT = 240;
        const float FOCAL = 285f;       // depth camera focal length in pixels at 320 x 240
        const float BODY_RADIUS = 0.12f; // metres painted around the joints

        public event EventHandler<SkeletonFrameReadyEventArgs> SkeletonFrameReady;
        public event EventHandler<ImageFrameReadyEventArgs> DepthFrameReady;

        private struct Line
        {
            public double Time;
            public int ID;
            public string Joint;
            public Vector Position;
        }

        private string path;
        /// <summary>
        /// Bytes of the script already parsed; it only ever covers whole lines.
        /// </summary>
        private long read;
        private List<Line> pending = new List<Line>();
        /// <summary>
        /// Tracking ID to latest joints; also the lock that keeps ticks from overlapping.
        /// </summary>
        private readonly Dictionary<int, JointsCollection> tracked = new Dictionary<int, JointsCollection>();
        /// <summary>
        /// IDs in the order first seen; a gone line does not remove one, so an ID that comes back
        /// keeps its player index.
        /// </summary>
        private readonly List<int> slots = new List<int>();
        private DateTime start;
        private Timer timer;

        /// <summary>
        /// Throws, as a missing sensor would, when KINECT_SCRIPT names no readable file.
        /// </summary>
        public void Initialize(RuntimeOptions options)
        {
            path = Environment.GetEnvironmentVariable("KINECT_SCRIPT");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new InvalidOperationException("No Kinect sensor is connected.");

            start = DateTime.Now;
            ReadScript();
            // First tick at once, then every 33 ms on thread-pool threads, so both events are
            // raised off the caller's thread.
            timer = new Timer(Tick, null, 0, 33);
        }

        /// <summary>
        /// Reads the whole lines added to the script since the last read, so that lines can also be
        /// appended while the game runs; a line whose time has passed applies at the next frame.
        /// </summary>
        private void ReadScript()
        {
            string text;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                if (stream.Length == read)
                    return;
                stream.Seek(read, SeekOrigin.Begin);
                text = new StreamReader(stream).ReadToEnd();
            }
            // A half-written last line waits for the next read; with no newline at all LastIndexOf
            // gives -1 and nothing is kept.
            text = text.Substring(0, text.LastIndexOf('\n') + 1);
            // Counted as UTF-8 bytes, the reader's default decoding, so the next Seek lands just
            // past the last whole line.
            read += System.Text.Encoding.UTF8.GetByteCount(text);

            foreach (string raw in text.Split('\n'))
            {
                string fields = raw.Split('#')[0].Trim();
                if (fields.Length == 0)
                    continue;
                // Whitespace-separated fields: time, tracking ID, joint name, then X Y Z, e.g. 1.5
                // 3 HandLeft 0.2 0.4 2.0; a gone line ends after the name.
                string[] f = fields.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Line line = new Line();
                // Invariant culture, so 1.5 parses the same under any locale; a missing or
                // malformed field throws.
                line.Time = double.Parse(f[0], CultureInfo.InvariantCulture);
                line.ID = int.Parse(f[1], CultureInfo.InvariantCulture);
                line.Joint = f[2];
                if (f[2] != "gone")
                {
                    // Parsed here only so an unknown joint name throws when the line is read, not
                    // later when it is applied.
                    Enum.Parse(typeof(JointID), f[2]);
                    line.Position.X = float.Parse(f[3], CultureInfo.InvariantCulture);
                    line.Position.Y = float.Parse(f[4], CultureInfo.InvariantCulture);
                    line.Position.Z = float.Parse(f[5], CultureInfo.InvariantCulture);
                }
                pending.Add(line);
            }
            // Lines appended out of order still apply by time; OrderBy is stable, so equal times
            // keep file order.
            pending = pending.OrderBy(l => l.Time).ToList();
        }

        public void Uninitialize()
        {
            // Disposing stops further ticks, but one already running may still finish and raise
            // its events.
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        private void Tick(object state)
        {
            // If the previous tick still holds the lock this call is dropped, not queued, so
            // frames never overlap and one may be skipped.
            if (!Monitor.TryEnter(tracked))
                return;
            try
            {
                ReadScript();
                double now = DateTime.Now.Subtract(start).TotalSeconds;
                // Applies every due line; e.g. at now = 1.2, lines at 0, 1.0 and 1.2 apply and one
                // at 1.3 waits.
                while (pending.Count > 0 && pending[0].Time <= now)
                {
                    Apply(pending[0]);
                    pending.RemoveAt(0);
                }

                List<SkeletonData> skeletons = new List<SkeletonData>();
                foreach (KeyValuePair<int, JointsCollection> pair in tracked)
                {
                    SkeletonData data = new SkeletonData();
                    data.TrackingID = pair.Key;
                    data.TrackingState = SkeletonTrackingState.Tracked;
                    data.Joints = new JointsCollection();
                    for (JointID j = 0; j < JointID.Count; j++)
                        data.Joints[j] = pair.Value[j];
                    skeletons.Add(data);
                }

                SkeletonFrameReadyEventArgs skeletonArgs = new SkeletonFrameReadyEventArgs();
                skeletonArgs.SkeletonFrame = new SkeletonFrame();
                skeletonArgs.SkeletonFrame.Skeletons = skeletons.ToArray();
                ImageFrameReadyEventArgs depthArgs = new ImageFrameReadyEventArgs();
                depthArgs.ImageFrame = new ImageFrame();
                depthArgs.ImageFrame.Image = new PlanarImage();
                depthArgs.ImageFrame.Image.Width = WIDTH;
                depthArgs.ImageFrame.Image.Height = HEIGHT;
                // Painted from the same copied joints the handlers get, so one tick's depth and
                // skeleton frames agree and later script lines do not change them.
                depthArgs.ImageFrame.Image.Bits = Paint(skeletons);

                if (DepthFrameReady != null)
                    DepthFrameReady(this, depthArgs);
                if (SkeletonFrameReady != null)
                    SkeletonFrameReady(this, skeletonArgs);
            }
            finally
            {
                Monitor.Exit(tracked);
            }
        }

        private void Apply(Line line)
        {
            if (line.Joint == "gone")
            {
                // Drops all of the ID's joints; a later line for it starts from an empty
                // collection, while its slot is kept.
                tracked.Remove(line.ID);
                return;
            }
            if (!tracked.ContainsKey(line.ID))
            {
                tracked.Add(line.ID, new JointsCollection());
                if (!slots.Contains(line.ID))
                    slots.Add(line.ID);
            }
            JointID id = (JointID)Enum.Parse(typeof(JointID), line.Joint);
            Joint joint = new Joint();
            joint.ID = id;
            joint.Position = line.Position;
            tracked[line.ID][id] = joint;
        }

        /// <summary>
        /// Two bytes a pixel: the player index (1 to 6) in the low 3 bits, millimetres above them.
        /// Each skeleton is painted as the convex hull of its projected joints, widened by a margin.
        /// </summary>
        private byte[] Paint(List<SkeletonData> skeletons)
        {
            byte[] bits = new byte[WIDTH * HEIGHT * 2];
            foreach (SkeletonData data in skeletons)
            {
                List<float[]> points = new List<float[]>();
                float depth = 0;
                for (JointID j = 0; j < JointID.Count; j++)
                {
                    Vector p = data.Joints[j].Position;
                    // Joints at or behind the sensor plane are left out, which also avoids
                    // dividing by zero.
                    if (p.Z <= 0)
                        continue;
                    // Pinhole projection around the image centre: X 0.5, Y 0, Z 2 gives x = 160 +
                    // 0.25 × 285 = 231.25, y = 120.
                    points.Add(new float[] { WIDTH / 2 + p.X / p.Z * FOCAL, HEIGHT / 2 - p.Y / p.Z * FOCAL });
                    depth += p.Z;
                }
                if (points.Count == 0)
                    continue;
                depth /= points.Count;
                List<float[]> hull = Hull(points);
                // The margin in pixels shrinks with distance: at 2 m it is 0.12 / 2 × 285 = 17.1.
                float radius = BODY_RADIUS / depth * FOCAL;
                // The first ID ever seen gets index 1, the second 2, and the seventh wraps back to
                // 1.
                int player = slots.IndexOf(data.TrackingID) % 6 + 1;
                // Depth 2 m, player 1 gives 2000 << 3 | 1 = 16001; only up to 8191 mm fits the two
                // bytes written below.
                int value = ((int)(depth * 1000) << 3) | player;

                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                foreach (float[] p in hull)
                {
                    minX = Math.Min(minX, p[0]); maxX = Math.Max(maxX, p[0]);
                    minY = Math.Min(minY, p[1]); maxY = Math.Max(maxY, p[1]);
                }
                for (int y = Math.Max(0, (int)(minY - radius)); y < Math.Min(HEIGHT, (int)(maxY + radius) + 1); y++)
                    for (int x = Math.Max(0, (int)(minX - radius)); x < Math.Min(WIDTH, (int)(maxX + radius) + 1); x++)
                        if (Inside(hull, x, y, radius))
                        {
                            bits[(y * WIDTH + x) * 2] = (byte)(value & 0xFF);
                            bits[(y * WIDTH + x) * 2 + 1] = (byte)(value >> 8);
                        }
            }
            return bits;
        }

        /// <summary>
        /// Sign of the turn from OA to OB: positive one way, negative the other, zero when O, A and
        /// B are collinear.
        /// </summary>
        private static float Cross(float[] o, float[] a, float[] b)
        {
            return (a[0] - o[0]) * (b[1] - o[1]) - (a[1] - o[1]) * (b[0] - o[0]);
        }

        /// <summary>
        /// Convex hull in counter-clockwise order (monotone chain).
        /// </summary>
        private static List<float[]> Hull(List<float[]> points)
        {
            // Sorts the caller's list in place by x, then y.
            points.Sort((a, b) => a[0] != b[0] ? a[0].CompareTo(b[0]) : a[1].CompareTo(b[1]));
            List<float[]> hull = new List<float[]>();
            // Pass 0 builds one chain left to right, pass 1 the other chain right to left.
            for (int pass = 0; pass < 2; pass++)
            {
                int bottom = hull.Count;
                for (int i = 0; i < points.Count; i++)
                {
                    float[] p = points[pass == 0 ? i : points.Count - 1 - i];
                    // Popping on zero as well drops collinear middle points, so only corners
                    // remain.
                    while (hull.Count >= bottom + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                // Each chain's last point is the next chain's first, so it is removed to avoid
                // doubling.
                hull.RemoveAt(hull.Count - 1);
            }
            // A single point, or all points equal, leaves the hull empty after both passes.
            if (hull.Count == 0)
                hull.Add(points[0]);
            return hull;
        }

        private static bool Inside(List<float[]> hull, float x, float y, float radius)
        {
            float[] p = { x, y };
            // Fewer than 3 points have no interior; only the margin test below paints them, as a
            // dot or capsule.
            bool inside = hull.Count >= 3;
            for (int i = 0; i < hull.Count; i++)
            {
                float[] a = hull[i], b = hull[(i + 1) % hull.Count];
                // All hull edges turn the same way, so a negative cross against any edge puts the
                // point outside.
                if (Cross(a, b, p) < 0)
                    inside = false;
                float dx = b[0] - a[0], dy = b[1] - a[1];
                float length = dx * dx + dy * dy;
                // t is the point's projection onto the edge clamped to 0 to 1, giving the nearest
                // point of the segment; a zero-length edge uses its start.
                float t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a[0]) * dx + (y - a[1]) * dy) / length));
                float ex = a[0] + t * dx - x, ey = a[1] + t * dy - y;
                if (ex * ex + ey * ey <= radius * radius)
                    return true;
            }
            return inside;
        }
    }
}
