using UnityEngine;

/// <summary>
/// Anything that takes damage and an impulse from kicks, collisions and explosions.
/// </summary>
public interface IHitable
{
    void Hit(int damage, Vector3 impulse, bool isPlayer);
}
