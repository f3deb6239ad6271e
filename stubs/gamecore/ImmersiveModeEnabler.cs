// Stand-in for the downloaded game core's immersive-mode switch (a device setting of Android's, not rebuilt).
using UnityEngine;

public class ImmersiveModeEnabler : MonoBehaviour
{
}
