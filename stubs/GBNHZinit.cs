// Stand-in for the ad SDK's initialiser. There is no ad server here, so the load always ends
// unloaded: each listener is called with false on a frame after it was added.
using System;
using UnityEngine;

public class GBNHZinit : MonoBehaviour
{
    private static readonly Listeners<Action<bool>> listeners = new Listeners<Action<bool>>(cb => cb(false));

    public static void AddOnLoadListener(Action<bool> callback)
    {
        listeners.Add(callback);
    }

    public static void RemoveOnLoadListener(Action<bool> callback)
    {
        listeners.Remove(callback);
    }
}
