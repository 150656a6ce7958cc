/*
 * Holds one player's bot as plain fields behind get/set properties that check nothing, so every
 * rule on ranges and units lives in the code that reads and writes them. The constructor's colour
 * choice is the only logic. position and textureCenter are public fields, so callers can change
 * their X and Y in place, which the struct-typed properties such as Bounds do not allow.
 */
using System;
using Microsoft.Xna.Framework;
using SpriteSheetRuntime;

namespace Solvirix
{
    /// <summary>
    /// One player's bot: the atom it has collected, where it is and how it moves, and the sprite
    /// sheet it is drawn from. Player 1's bot is cyan, player 2's orange-red.
    /// </summary>
    class Bot
    {
        private int playerNumber;
        /// <summary>
        /// Counts of collected protons, neutrons and electrons; the setters take any int, negatives
        /// included.
        /// </summary>
        private int protons;
        private int neutrons;
        private int electrons;
        private float angle;
        private float speed;
        /// <summary>
        /// Stays DateTime.MinValue until it is first assigned.
        /// </summary>
        private DateTime reduceSpeedTimer;
        private Rectangle bounds;
        private float boundSize;
        private float offset;
        private SpriteSheet spriteSheet;
        private int ssIndex;
        private float ssTimer;
        private string firstIndex;
        private Color color;

        public Vector2 position;
        public Vector2 textureCenter;

        public int PlayerNumber
        {
            get { return playerNumber; }
            set { playerNumber = value; }
        }

        public int Protons
        {
            get { return protons; }
            set { protons = value; }
        }

        public int Neutrons
        {
            get { return neutrons; }
            set { neutrons = value; }
        }

        public int Electrons
        {
            get { return electrons; }
            set { electrons = value; }
        }

        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>
        /// Pixels a frame; 0 until the bot first moves.
        /// </summary>
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public DateTime ReduceSpeedTimer
        {
            get { return reduceSpeedTimer; }
            set { reduceSpeedTimer = value; }
        }

        /// <summary>
        /// Rectangle is a struct, so this returns a copy: assigning Bounds.X does not compile, and
        /// a change means reading, editing and assigning back the whole rectangle.
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public float BoundSize
        {
            get { return boundSize; }
            set { boundSize = value; }
        }

        public float Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public SpriteSheet SpriteSheet
        {
            get { return spriteSheet; }
            set { spriteSheet = value; }
        }

        public int SSIndex
        {
            get { return ssIndex; }
            set { ssIndex = value; }
        }

        public float SSTimer
        {
            get { return ssTimer; }
            set { ssTimer = value; }
        }

        public string FirstIndex
        {
            get { return firstIndex; }
            set { firstIndex = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public Bot(int playerNumber)
        {
            this.playerNumber = playerNumber;
            // Any number other than 1 gives OrangeRed, not only 2; new Bot(3) is drawn orange-red
            // as well.
            color = playerNumber == 1 ? Color.Cyan : Color.OrangeRed;
        }
    }
}
