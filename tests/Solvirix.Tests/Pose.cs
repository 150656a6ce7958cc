using System;
using System.Globalization;
using System.Text;

namespace Solvirix.Tests
{
    /// <summary>
    /// Kinect script lines (time 0: applied at the sensor's next frame) for two people standing side
    /// by side: A on the left and closer to the sensor, B on the right.
    /// </summary>
    static class Pose
    {
        public const int A = 11, B = 12;

        static float X(int id) { return id == A ? -0.5f : 0.5f; }
        static float Z(int id) { return id == A ? 2.2f : 2.6f; }

        static string Joint(int id, string joint, float x, float y)
        {
            return string.Format(CultureInfo.InvariantCulture, "0 {0} {1} {2} {3} {4}\n", id, joint, X(id) + x, y, Z(id));
        }

        /// <summary>
        /// Standing, left hand down, right forearm pointing down.
        /// </summary>
        public static string Body(int id)
        {
            return Joint(id, "Head", 0, 0.65f) + Joint(id, "ShoulderCenter", 0, 0.45f) + Joint(id, "ShoulderLeft", -0.18f, 0.42f)
                + Joint(id, "ShoulderRight", 0.18f, 0.42f) + Joint(id, "ElbowLeft", -0.25f, 0.15f) + Joint(id, "ElbowRight", 0.25f, 0.2f)
                + Joint(id, "HipCenter", 0, -0.1f) + Joint(id, "FootLeft", -0.12f, -0.9f) + Joint(id, "FootRight", 0.12f, -0.9f)
                + LeftDown(id) + Point(id, 180);
        }

        /// <summary>
        /// The right forearm pointing at the angle the game reads: 0 up, 90 to the player's right, 180 down.
        /// </summary>
        public static string Point(int id, double degrees)
        {
            double r = degrees * Math.PI / 180;
            return Joint(id, "HandRight", 0.25f + (float)(0.3 * Math.Sin(r)), 0.2f + (float)(0.3 * Math.Cos(r)));
        }

        public static string LeftDown(int id) { return Joint(id, "HandLeft", -0.25f, -0.15f); }

        public static string LeftUp(int id) { return Joint(id, "HandLeft", -0.2f, 0.8f); }

        /// <summary>
        /// The pause gesture: the left arm held out sideways, the hand below the shoulder.
        /// </summary>
        public static string LeftOut(int id) { return Joint(id, "HandLeft", -0.65f, 0.3f); }

        public static string Gone(int id) { return "0 " + id + " gone\n"; }

        public static string Both(Func<int, string> pose) { return pose(A) + pose(B); }
    }
}
