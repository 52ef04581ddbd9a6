// Stand-in for the Camera Path Animator plug-in: holds the play state and orientation settings; the camera is not moved.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
    public enum orientationModes { targetWorldPositon, fixedPoint }

    public orientationModes orientationMode;
    public Transform orientationTarget;
    public Vector3 fixedOrientaion;
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
}
