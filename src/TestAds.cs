/*
 * Test screen that shows a loading panel while it waits for two load events: one from GBNHZinit
 * and one from LANRIDORCloud for the configured bookId. It hides the panel once both have arrived,
 * in either order. The cloud callback reads the "characters" sheet into CharInfo rows and appends
 * a status line plus one line per row. Listeners are added on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;


public class TestAds : MonoBehaviour
{
	[System.Serializable]
	public class CharInfo
	{
		public string name;
		public int age;
		public float health;
	}

	[SerializeField]
	private GameObject loadingPanel;
	[SerializeField]
	private Text charText;

	[SerializeField]
	private string bookId;

	private bool adsLoaded;
	private bool balanceLoaded;

	// Use this for initialization
	void Start ()
	{
		charText.text = "Загрузка данных..\n";
	}


	private void OnEnable()
	 {
		 loadingPanel.SetActive(true);
		 GBNHZinit.AddOnLoadListener(OnAdsLoad);
		 LANRIDORCloud.AddOnLoadListener(OnLoad);
	 }

	 private void OnDisable()
	 {
		GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
		LANRIDORCloud.RemoveOnLoadListener(OnLoad);
	 }

	 private void OnAdsLoad( bool ok )
	 {
		 charText.text += !ok ? "Не загружены данные по Crosspromo и Youtube\n": "Загружены данные по Crosspromo и Youtube\n";
		adsLoaded = true;
		// Whichever of the two callbacks arrives second sees the other flag set and hides the
		// panel.
		if( balanceLoaded )
			loadingPanel.SetActive(false);
	 }

	private void OnLoad( string id, bool succsess )
	{
		// Load events for other book ids are ignored and leave balanceLoaded unset.
		if( id == bookId )
		{
			var chars = LANRIDORCloud.ReadSheet<CharInfo>(bookId,"characters");
			if( chars != null )
			{
				// The success flag only picks which status line is shown; any rows that were
				// returned are listed either way.
				charText.text += !succsess ? "<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n" : "Облако доступно\nЗагружены данные из <b>облака</b>\n";
				for( int i = 0; i < chars.Length; i++)
				{
					// Each row is written as its index, name, age in parentheses and health in
					// red.
					charText.text += i+" - "+chars[i].name+" ("+chars[i].age+") <color=red>"+chars[i].health+"</color>\n";
				}
			}
			else
			{
				charText.text += !succsess ? "<color=red>Облако недоступно</color>\nДанных в файле нет\n" : "Облако доступно\nДанных нет\n";
			}

			balanceLoaded = true;
			if( adsLoaded )
			{
				loadingPanel.SetActive(false);
			} 


		}
	}


	/// <summary>
	/// Shows the loading panel again before reloading the first scene in build order.
	/// </summary>
	public void Restart()
	{
		loadingPanel.SetActive(true);
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
	}

	public void Reward()
	{
		charText.text = "Reward\n";
	}
}
