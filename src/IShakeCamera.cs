/*
 * A camera shake host that exposes a gate, start and end hooks, a transform and a rest position.
 */
using UnityEngine;

public interface IShakeCamera
{
    bool CanShake();

    void OnShakeStart();

    void OnShakeEnd();
    Transform CameraTransform { get; }

    Vector3 GetNormalPosition();
}
