using System;
using Microsoft.Xna.Framework;

namespace Solvirix
{
    /// <summary>
    /// A proton, neutron or electron that drifts across the play field until a bot collects it.
    /// </summary>
    class Particle
    {
        /// <summary>
        /// Pixels a frame before CollectSetup adds its random gain.
        /// </summary>
        const float BASE_SPEED = 2.0f;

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
        private float speed = BASE_SPEED;
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        private Rectangle bounds;
        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public Particle(ParticleID type)
        {
            this.type = type;
        }
    }
}
