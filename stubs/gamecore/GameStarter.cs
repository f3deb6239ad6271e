// Stand-in for the downloaded game core's entry point: the launcher adds it once the core is loaded.
using UnityEngine;

public class GameStarter : MonoBehaviour
{
    void Start()
    {
        Debug.Log("GameStarter: game core started");
    }
}
