/*
 * Makes the required Button play the "Click" sound on every click.
 */
using UnityEngine;
using UnityEngine.UI;
using Managers;

[RequireComponent(typeof(Button))]
public class ClickSound : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate { AudioManager.PlaySound("Click"); });
    }
}
