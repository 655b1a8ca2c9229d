/*
 * Disables a button for a set time and shows the remaining fraction as an image fill. The button
 * is restored when the time runs out or when the component is disabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonCooldown : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image image;
    [SerializeField] private float cooldown = 3;

    public float Cooldown
    {
        get { return cooldown; }
        set
        {
            cooldown = value;
            // Changing the cooldown cancels any countdown in progress and resets the button
            // instead of rescaling the running one.
            OnDisable();
        }
    }

	// Use this for initialization
	void Start ()
    {
        image.fillAmount = 0;
	}

    private void OnDisable()
    {
        StopAllCoroutines();
        button.interactable = true;
        image.fillAmount = 0;
    }

    public void StartCooldown()
    {
        StartCoroutine(CooldownCoroutine());
    }

    private IEnumerator CooldownCoroutine()
    {
        float cdEndTime = Time.time + cooldown;
        button.interactable = false;

        while (cdEndTime > Time.time)
        {
            // The fill falls from 1 toward 0, so with a cooldown of 3 and 1.5 s left it is 0.5.
            image.fillAmount = Mathf.Clamp01((cdEndTime - Time.time) / cooldown);
            yield return null;
        }

        image.fillAmount = 0;
        button.interactable = true;
    }
}
