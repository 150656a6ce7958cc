using System;
using Microsoft.Research.Kinect.Nui;

namespace Solvirix
{
    /// <summary>
    /// One tracked person: the skeleton tracking ID, the player number (1 or 2) given to that person,
    /// the newest skeleton data and the player's pause state.
    /// </summary>
    class Player
    {
        private int trackingID;
        private bool tracked;
        private int playerNumber;
        private SkeletonData skeleton;
        private PlayerSpecifics specifics;

        public int TrackingID
        {
            get { return trackingID; }
            set { trackingID = value; }
        }

        public int PlayerNumber
        {
            get { return playerNumber; }
            set { playerNumber = value; }
        }

        public SkeletonData Skeleton
        {
            get { return skeleton; }
            set { skeleton = value; }
        }

        public PlayerSpecifics Specifics
        {
            get { return specifics; }
            set { specifics = value; }
        }

        public Player(int trackingID, bool tracked)
        {
            this.trackingID = trackingID;
            this.tracked = tracked;
        }
    }
}
