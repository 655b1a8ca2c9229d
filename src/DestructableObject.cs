/*
 * Gives a scene object hit points, and each Hit lowers them by the damage and pushes any attached
 * body by the impulse. When health first reaches zero, it notifies listeners added through
 * AddDestroyedListener, removes itself, spawns a timed destruction effect, plays a sound and
 * reports the kill to GameManager.
 */
using Managers;
using System;
using UnityEngine;

public class DestructableObject : MonoBehaviour, IHitable
{
    private int health;
    [SerializeField]
    private int healthMax = 50;

    [SerializeField]
    private GameObject destructionPrefab;
    [SerializeField]
    private string destructSound;

    [SerializeField]
    private float destroyAfterDestructTime = 5f;

    private Rigidbody rigid;


    #region Custom event

    private event Action<DestructableObject> DestroyedEvent;

    #endregion Custom event


    public bool IsDead
    {
        get { return health <= 0; }
    }

    private void Start()
    {
        rigid = GetComponent<Rigidbody>();

        health = healthMax;
    }

    public void AddDestroyedListener(Action<DestructableObject> cb)
    {
        DestroyedEvent += cb;
    }

    public void Hit(int damage, Vector3 impulse, bool isPlayer)
    {
        // Hits after death are ignored, so the destruction steps run only once.
        if (IsDead) return;

        health -= damage;

        if (rigid != null)
        {
            rigid.isKinematic = false;
            rigid.velocity += impulse;
        }

        if (IsDead)
        {
            if (DestroyedEvent != null) DestroyedEvent(this);

            Destroy(gameObject);

            Destroy(Instantiate(destructionPrefab, transform.position, transform.rotation), destroyAfterDestructTime);

            AudioManager.PlaySound(destructSound, transform.position, 1f);

            GameManager.Instance.OnObjectKill();
        }
    }
}
