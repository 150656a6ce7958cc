/*
 * Gives each background particle a random ParticleID at construction; position, direction, angle
 * and speed are only stored here for other code to set and read.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Solvirix
{
    class BackgroundParticle
    {
        const int OPTION_SIZE = 3;
        /// <summary>
        /// Static, so every particle draws from one shared sequence.
        /// </summary>
        private static Random generator = new Random();

        private ParticleID type;
        public ParticleID Type
        {
            get { return type; }
            set { type = value; }
        }

        public Vector2 direction;
        public Vector2 position;
        private float angle;
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        private float speed;
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public BackgroundParticle()
        {
            int b = RandomNumber();
            // GetValues orders values by underlying number, so b picks the first, second or third
            // ParticleID; fewer than three values would throw IndexOutOfRangeException.
            type = (ParticleID)Enum.GetValues(typeof(ParticleID)).GetValue(b);
        }
        private int RandomNumber()
        {
            // Next(3) yields 0, 1 or 2.
            return generator.Next(OPTION_SIZE);
        }
    }
}
