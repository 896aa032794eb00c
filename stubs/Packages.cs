// Stand-ins for the outside packages that the scripts use: TextMeshPro's TMP_Text, Cinemachine's
// CinemachineCamera and Feel's MMF_Player, as plain state holders.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
    }
}

namespace Unity.Cinemachine
{
    public struct CameraTarget
    {
        public Transform TrackingTarget;
    }

    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineCamera : Behaviour
    {
        public CameraTarget Target;
        public LensSettings Lens;
    }
}

namespace MoreMountains.Feedbacks
{
    /// <summary>
    /// A visual-effects player: it only counts that it played.
    /// </summary>
    public class MMF_Player : Behaviour
    {
        public int playCount;

        public void PlayFeedbacks() => playCount++;
    }
}
