/*
 * When a Player or Opponent enters the trigger after the timer has run out in a Checkpoints race,
 * it asks TileGenerator to generate one tile and delete one, then destroys itself. The timer
 * counts down from its inspector value, which delays the first possible trigger.
 */
using RGSK;
using UnityEngine;

public class TileCreator : MonoBehaviour
{
    public float timer;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player") || col.CompareTag("Opponent"))
        {
            // The RaceManager is only queried once the timer has gone negative, because the &&
            // stops at the first false test.
            if(timer <0f && RaceManager.instance._raceType==RaceManager.RaceType.Checkpoints)
            {
                timer = 1f;
                TileGenerator.instance.Generate(1);
                TileGenerator.instance.Delete(1);
                Destroy(gameObject);
            }
        }
    }
}
