// Stand-in for the ZenFulcrum.Track asset, outside code that can't be had here: the members that
// TrainController uses, with no cart physics. The host part puts a cart on a track.
using UnityEngine;

namespace ZenFulcrum.Track
{
    /// <summary>
    /// A speed that a track drives or brakes a cart toward.
    /// </summary>
    public class SpeedTarget
    {
        public float targetSpeed;
    }

    public class Track : MonoBehaviour
    {
        public SpeedTarget acceleration = new SpeedTarget();
        public SpeedTarget brakes = new SpeedTarget();
        public Track _nextTrack;
    }

    public class TrackCart : MonoBehaviour
    {
        public Track _currentTrack;
    }
}
