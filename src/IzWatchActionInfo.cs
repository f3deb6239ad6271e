/*
 * Stores an integer action type on a game object for other code to read.
 */
using UnityEngine;

public class IzWatchActionInfo : MonoBehaviour
{
    public int _ActionType;
}
