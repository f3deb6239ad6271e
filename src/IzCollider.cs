/*
 * An interface mirroring four Unity physics message signatures for trigger and collision events.
 */
using UnityEngine;

public interface IzCollider
{
    void OnTriggerEnter(Collider kOther);
    void OnTriggerExit(Collider kOther);
    void OnCollisionEnter(Collision kCol);
    void OnTriggerStay(Collider kOther);
}
