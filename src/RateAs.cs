/*
 * Drives a five-star rating panel. When a star count is chosen it lights that many stars, then
 * opens either a feedback email, whose address is picked from the application's company name, or a
 * store page. Both star arrays must hold at least five objects, and disabling the component turns
 * every star off.
 */
using UnityEngine;

public class RateAs :MonoBehaviour {

	public GameObject[] starsOn;
    public GameObject[] starsOff;
    string email = "feedback07@mail.example";

    void OnDisable() {
        for (int i = 0; i < 5; i++)
        {
            starsOn[i].SetActive(false);
            starsOff[i].SetActive(true);
        }
    }

    private void Awake()
    {
        // The field is filled here, while RateAsButton looks the address up again through
        // GetEmail.
        email = GetEmail();
    }

    /// <summary>
    /// Matches the lower-cased, trimmed company name against a fixed table. Any name not in it
    /// yields an empty string, which leaves the mailto link without a recipient.
    /// </summary>
    string GetEmail()
    {
        string email = string.Empty;

        string company = Application.companyName;
        switch (company.ToLower().Trim())
        {
            case "dorsatix":
                email = "feedback00@mail.example";
                break;
            case "talnedex":
				email = "feedback01@mail.example";
                break;
            case "talnelor":
                email = "feedback02@mail.example";
                break;
            case "dalbevex":
                email = "feedback03@mail.example";
                break;
            case "fensazo":
                email = "feedback04@mail.example";
                break;
            case "zendevex":
                email = "feedback05@mail.example";
                break;
            case "briberio":
                email = "feedback06@mail.example";
                break;
            case "lanridor":
                email = "feedback07@mail.example";
                break;
            case "norrotec":
                email = "feedback08@mail.example";
                break;
            case "fenvivo":
                email = "feedback09@mail.example";
                break;
            case "valdatix":
                email = "feedback10@mail.example";
                break;
            case "galnonor":
                email = "feedback11@mail.example";
                break;
            case "torsavia":
                email = "feedback12@mail.example";
                break;
            case "branotor":
                email = "feedback13@mail.example";
                break;
            case "ixsaro":
                email = "feedback14@mail.example";
                break;
            case "melleto":
                email = "feedback15@mail.example";
                break;
            case "calrolor":
                email = "feedback16@mail.example";
                break;
            case "galravo":
                email = "feedback17@mail.example";
                break;
            default:
                email = string.Empty;
                break;
        }

        return email;
    }

    /// <summary>
    /// n is the number of stars to light, from 0 to 5. For n = 3, stars 0 to 2 turn on and 3 to 4
    /// turn off, and since 3 &lt; 4 the feedback email opens.
    /// </summary>
    public void RateAsButton(int n)
    {
        for (int i = 0; i < n; i++)
        {
            starsOn[i].SetActive(true);
            starsOff[i].SetActive(false);
        }
        for (int i = n; i < 5; i++)
        {
            starsOn[i].SetActive(false);
            starsOff[i].SetActive(true);
        }
        // Two spellings of one company name send every rating to a single store link; all other
        // builds choose between email and the market page.
        if (Application.companyName != "Amazing Games" && Application.companyName != "AmazingGames")
        {
            if (n < 4)
            {
                // The product name and body are escaped so that spaces and symbols survive in the
                // mailto query, and the body carries the rating number.
                Application.OpenURL("mailto:" + GetEmail() + "?subject=" + System.Uri.EscapeDataString(Application.productName) + "&body=" + System.Uri.EscapeDataString("I rate this game at " + n));
            }
            else
            {
                Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
            }
        }
        else
        {
            // In this branch every rating, low or high, opens the same store page.
            Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
        }
    }
}
