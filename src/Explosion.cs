using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns an explosion effect and hits every IHitable within radius, with damage and impulse
/// falling off with squared distance.
/// </summary>
public static class Explosion
{
    public static void Explode(GameObject explodePrefab, Vector3 position, float radius, float maxDamage, float maxImpulse)
    {
        GameObject.Instantiate(explodePrefab, position, Quaternion.identity);

        var colliders = Physics.OverlapSphere(position, radius);
        var sqrRadius = radius * radius;
        var hitables = new HashSet<IHitable>();

        for (var i = 0; i < colliders.Length; i++)
        {
            // The rigidbody's object is checked first, so a compound body gets its hit through its
            // root.
            var curHitable = colliders[i].attachedRigidbody != null ? colliders[i].attachedRigidbody.GetComponent<IHitable>() : colliders[i].GetComponent<IHitable>();
            // A body with several colliders in the radius is hit once.
            if (curHitable != null && hitables.Add(curHitable))
            {
                var pos = (curHitable as MonoBehaviour).transform.position - position;
                // Linear in squared distance: with radius 10, a target 5 away gets 1 - 25/100 =
                // 0.75 of max damage and impulse; a large target whose centre lies outside gets 0.
                var falloff = Mathf.Clamp01(1f - (Vector3.SqrMagnitude(pos) / sqrRadius));
                curHitable.Hit((int)(maxDamage * falloff), (pos.normalized * falloff) * maxImpulse, true);
            }
        }
    }
}
