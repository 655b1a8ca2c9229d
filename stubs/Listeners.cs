// Shared part of the ad SDK and cloud-sheet stand-ins: callbacks that are called once, on a frame
// after they were added, never inside the call that adds them.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class Listeners<T> where T : class
{
    private readonly List<KeyValuePair<T, int>> waiting = new List<KeyValuePair<T, int>>();
    private readonly Action<T> call;

    public Listeners(Action<T> call)
    {
        this.call = call;
        Engine.frameEnd += Tick;
    }

    public void Add(T callback)
    {
        waiting.Add(new KeyValuePair<T, int>(callback, Engine.frameCount));
    }

    public void Remove(T callback)
    {
        waiting.RemoveAll(w => Equals(w.Key, callback));
    }

    private void Tick()
    {
        foreach (var w in waiting.ToArray())
        {
            if (w.Value >= Engine.frameCount || !waiting.Remove(w)) continue;
            call(w.Key);
        }
    }
}
