// Stand-in for the Oculus headset SDK (a device, not rebuilt here): the camera controller's settings
// that the scripts set, and an orientation reset that only counts the requests.
using UnityEngine;

public class OVRCameraController : MonoBehaviour
{
	public float NearClipPlane, FarClipPlane;
	public Color BackgroundColor;
}

public static class OVRDevice
{
	public static int Resets;

	public static void ResetOrientation(int sensor) => Resets++;
}
