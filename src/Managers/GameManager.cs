/*
 * A singleton found in the scene on first access, which starts the game music and adds money for
 * kills: 5 for each human and 10 for each car, stored in PlayerPrefs under "Money". Object kills
 * add nothing.
 */
using UnityEngine;

namespace Managers
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;
        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }

                return instance;
            }
        }

        private static int Money
        {
            // Every read and write goes through PlayerPrefs, so the total lasts across sessions.
            get { return PlayerPrefs.GetInt("Money", 0); }
            set { PlayerPrefs.SetInt("Money", value); }
        }

        private void Start()
        {
            AudioManager.PlayMusic("Game", 0.5f);
        }

        public void OnHumanKill()
        {
            Money += 5;
        }

        public void OnCarKill()
        {
            Money += 10;
        }

        public void OnObjectKill()
        {

        }
    }
}
