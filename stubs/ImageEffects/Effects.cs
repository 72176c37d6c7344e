// Stand-in for the camera/visual effect scripts from Unity Standard Assets and asset packs: plain components holding what the game sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class GrayScaleEffect : MonoBehaviour { }
}

public class RainEffect : MonoBehaviour { }

public class UnderwaterCameraEffect : MonoBehaviour { }

public class HoloRotator : MonoBehaviour
{
	public float speedY;
}

public class HologramControlScript : MonoBehaviour
{
	public float GatherScale;
}
