/*
 * A spinning pickup that shows one random mesh variant. The player's first touch spawns a particle
 * effect, grants 20, 30 or 40 currency, shows that amount for one second and removes the pickup
 * after two seconds. An Opponent's touch only plays the particle and removes the pickup after 0.1
 * seconds.
 */
using System.Collections;
using RGSK;
using UnityEngine;

public class Present : MonoBehaviour
{
    public GameObject[] mesh;
    public GameObject paticle;
    public Vector3 speed;
    // Set on the player's first touch, so a pickup pays once.
    private bool isTaken;

    void Start()
    {
        foreach (var item in mesh)
        {
            item.SetActive(false);
        }
        mesh[Random.RandomRange(0, mesh.Length)].SetActive(true);
    }

    void Update()
    {
        // Rotates by speed every frame, so the spin rate depends on frame rate.
        transform.Rotate(speed);
    }

    private void GetBonus()
    {
    }
    
    private IEnumerator TimeTrialMoney()
    {
        int randomNumber = Random.RandomRange(0, 100);

        // The roll is 0 to 99, so a remainder of 0 comes up 34 times and 1 or 2 come up 33 times
        // each; a roll of 47 gives remainder 2 and pays 40.
        switch (randomNumber % 3)
        {
            case 0:
                PlayerData.AddCurrency(20);
                RaceUI.instance.SetCountDownText("+20 Money");
                break;
            case 1:
                PlayerData.AddCurrency(30);
                RaceUI.instance.SetCountDownText("+30 Money");
                break;
            case 2:
                PlayerData.AddCurrency(40);
                RaceUI.instance.SetCountDownText("+40 Money");
                break;
        }

        yield return new WaitForSeconds(1);
        RaceUI.instance.SetCountDownText(string.Empty);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player") && !isTaken)
        {
            isTaken = true;
            Instantiate(paticle, transform);
            StartCoroutine(TimeTrialMoney());
            // The 2-second delay outlasts the coroutine's 1-second wait; destroying sooner would
            // stop it before it clears the text.
            Destroy(gameObject, 2);
        }

        if (col.CompareTag("Opponent"))
        {
            Instantiate(paticle, transform);
            Destroy(gameObject, 0.1f);
        }
    }
}
