/*
 * Base for targetable agents. It holds health, counts the agent as dead once health is zero or
 * below, and raises a destroyed event that listeners join through the add and remove methods.
 */
using System;
using UnityEngine;

public class Bot : MonoBehaviour, ITargetable
{
    [SerializeField] protected int healthMax;
    protected int health;

    public bool IsDead { get { return health <= 0; } }

    /// <summary>
    /// Averages the bounds centres of all child renderers, so renderers centred at (0,0,0) and
    /// (2,0,4) give (1,0,2). With no renderers, 0/0 yields NaN components.
    /// </summary>
    public virtual Vector3 GetCenter()
    {
        var renderers = GetComponentsInChildren<Renderer>();
		Vector3 center = Vector3.zero;
		foreach(var r in renderers)
		{
			center += r.bounds.center;
		}
		center /= renderers.Length;
		return center;
    }

    protected void InvokeDestroyedEvent()
    {
        if (DestroyedEvent != null)
        {
            DestroyedEvent(this);
        }
    }

    public void AddListenerDestroyed(Action<ITargetable> handler) { DestroyedEvent += handler; }
    public void RemoveListenerDestroyed(Action<ITargetable> handler) { DestroyedEvent -= handler; }
    protected event Action<ITargetable> DestroyedEvent;

    public bool CanTarget()
    {
        return IsDead == false;
    }
}
