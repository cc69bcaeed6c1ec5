// Stand-in for the glow image effect (part of the renderer, not rebuilt here): the settings that the
// scripts set; nothing is drawn.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public float glowIntensity;
}
