using System;
using UnityEngine;

/// <summary>
/// A target that can be aimed at until it dies; listeners hear when it is destroyed.
/// </summary>
public interface ITargetable
{
    Vector3 GetCenter();
    bool CanTarget();
    void AddListenerDestroyed(Action<ITargetable> handler);
    void RemoveListenerDestroyed(Action<ITargetable> handler);
}
