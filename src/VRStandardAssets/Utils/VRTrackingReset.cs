/*
 * Recentres headset tracking every time the application pauses or resumes, because pauseStatus is
 * never checked.
 */
using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
    public class VRTrackingReset : MonoBehaviour
    {
        private void OnApplicationPause(bool pauseStatus)
        {
            InputTracking.Recenter();
        }
    }
}
