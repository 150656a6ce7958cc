/*
 * Pairs an integer player number with a settable DateTime timestamp, both exposed as read-write
 * properties.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Solvirix
{
    class PlayerSpecifics
    {
        private int player;
        /// <summary>
        /// Holds DateTime's default value (MinValue) until assigned, because the constructor sets
        /// only the player number.
        /// </summary>
        private DateTime pauseTimer;

        public int Player
        {
            get { return player; }
            set { player = value; }
        }

        public DateTime PauseTimer
        {
            set { pauseTimer = value; }
            get { return pauseTimer; }
        }


        public PlayerSpecifics(int player)
        {
            this.player = player;
        }
    }
}
