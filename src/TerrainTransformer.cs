/*
 * Sets up a random look for the scene at start. A first roll makes it night for rolls under 25 and
 * day otherwise, applying that phase's skybox, three ambient colors and directional light color.
 * Two further rolls pick the weather: rain or snow each come out at 0.5 × 49/100, about 24.5%, and
 * sun takes the remaining 51%, with the Rain and Snow tagged objects switched to match. Update
 * does nothing.
 */
using RGSK;
using UnityEngine;
using UnityEngine.UI;




public class TerrainTransformer : MonoBehaviour
{
    public enum Weather
    {
        Sun,
        Rain,
        Snow
    }

    public enum PartDay
    {
        Day,
        Night
    }


    public Terrain terra;
    public TerrainData terraData;

    public GameObject DirectLight;

    public Material SkyboxDay;
    public Color DirectLightDay;

    public Color[] Day;
    //AmbientSkyColor
    //AmbientEquatorColor
    //AmbientGroundColor

    public Material SkyboxNight;
    public Color DirectLightNight;

    public Color[] Night;
    //AmbientSkyColor
    //AmbientEquatorColor
    //AmbientGroundColor

    public Weather currentWeather = Weather.Sun;
    public PartDay currentPartDay = PartDay.Day;

    private int Variety;

    // Use this for initialization
    void Start ()
    {
        terraData = terra.terrainData;
        Variety = Random.Range(0, 100);

        // Rolls 0 to 24 make it night: 25 of the 100 rolls.
        if (Variety < 25)
        {
            currentPartDay = PartDay.Night;
            RenderSettings.skybox = SkyboxNight;
            // Both color arrays need at least three entries.
            RenderSettings.ambientSkyColor = Night[0];
            RenderSettings.ambientEquatorColor = Night[1];
            RenderSettings.ambientGroundColor = Night[2];
            DirectLight.GetComponent<Light>().color = DirectLightNight;
        }
        else
        {
            currentPartDay = PartDay.Day;
            RenderSettings.skybox = SkyboxDay;
            RenderSettings.ambientSkyColor = Day[0];
            RenderSettings.ambientEquatorColor = Day[1];
            RenderSettings.ambientGroundColor = Day[2];
            DirectLight.GetComponent<Light>().color = DirectLightDay;
        }


        Variety = Random.Range(0, 100);
        // This roll only chooses which precipitation is possible; the next roll, above 50 (51 to
        // 99, 49 values), decides whether it happens.
        if (Variety < 50)
        {
            Variety = Random.Range(0, 100);
            if (Variety > 50)
            {
                currentWeather = Weather.Rain;
                // FindGameObjectWithTag finds only active objects, so both the Rain and the Snow
                // object must be active in the scene when Start runs.
                GameObject.FindGameObjectWithTag("Rain").SetActive(true);
                GameObject.FindGameObjectWithTag("Snow").SetActive(false);
            }
            else
            {
                currentWeather = Weather.Sun;
                GameObject.FindGameObjectWithTag("Rain").SetActive(false);
                GameObject.FindGameObjectWithTag("Snow").SetActive(false);
            }
        }
        else
        {
            Variety = Random.Range(0, 100);
            if (Variety > 50)
            {
                currentWeather = Weather.Snow;
                GameObject.FindGameObjectWithTag("Rain").SetActive(false);
                GameObject.FindGameObjectWithTag("Snow").SetActive(true);
            }
            else
            {
                currentWeather = Weather.Sun;
                GameObject.FindGameObjectWithTag("Rain").SetActive(false);
                GameObject.FindGameObjectWithTag("Snow").SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
