/*
 * A Bot that moves through a NavMeshAgent. Start caches its components, gives the agent a random
 * speed and fills health to its maximum.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(NavMeshAgent))]
public class HumanController : Bot
{
    [SerializeField] private float moveSpeedMin = 2;
    [SerializeField] private float moveSpeedMax = 4;
    [SerializeField] private float deathImpulse = 100;

    private float fearTimer;
    private float speed;

    private Animator animator;
    private NavMeshAgent nav;
    private Rigidbody rigid;

    // Use this for initialization
    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        nav = GetComponent<NavMeshAgent>();
        rigid = GetComponent<Rigidbody>();

        // Random.Range with floats includes both ends, so the speed falls between 2 and 4 with the
        // defaults.
        speed = Random.Range(moveSpeedMin, moveSpeedMax);
        nav.speed = speed;
        health = healthMax;
    }

    void Update()
    {
    }
}
