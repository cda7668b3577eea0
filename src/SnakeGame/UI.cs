/*
 * Holds the single scene UI instance, set in Awake, and the text fields that Snake updates through
 * it. Its public methods serve as handlers for restart, pause, buy, back and home. Max length is
 * read per level and difficulty with a default of 10. A coroutine launches fireworks with random
 * colors and sounds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SnakeGame
{
    public class UI : MonoBehaviour
    {
        public static UI instance;
        public Text lengthText;
        public Text pauseText;
        public Text priceText;
        public Text maxLengthText;
        public Snake snake;
        public ParticleSystem fireworks;
        public Text speed;
        public Bubble sleep;
        public MoveGold moveGold;
        private Color[] colors = new Color[] 
        {
            Color.blue,
            Color.green,
            Color.magenta,
            Color.red,
            Color.yellow,
            Color.white
        };

        void Awake()
        {
            instance = this;
            // The bubble's scene position becomes the offset that Snake.setSleep adds to the
            // snake's position.
            sleep.distance = sleep.transform.position;
        }

        void Start()
        {
            int maxsize = PlayerPrefs.GetInt("maxLength_" + Game.level + "_" + Game.difficulty, 10);
            maxLengthText.text = "" + maxsize;
            speed.text = "" + Config.getSpeed();
        }

        public void setLength()
        {
            lengthText.text = "" + snake.headCollision.length;
        }

        public void setPrice()
        {
            int length = snake.headCollision.length;
            priceText.text = "" + Config.getSellSnakePrice(length);
        }

        public void SetOffFireworks()
        {
            StartCoroutine(WaitForFireworks());
        }

        /// <summary>
        /// 50 bursts, each after a random 0.2–0.5 s pause. Even bursts land at x in [−10, 0) and
        /// odd ones at x in [0, 10). The color is set on the template before cloning so the clone
        /// inherits it.
        /// </summary>
        IEnumerator WaitForFireworks()
        {
            for (int i = 0; i < 50; i++)
			{
                yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
                fireworks.startColor = colors[Random.Range(0, colors.Length)];
                GameObject clone = Instantiate(fireworks.gameObject);
                clone.transform.position = new Vector3(Random.Range(-10f + 10 * (i % 2), 10 * (i % 2)), Random.Range(0f, 7f), -2);
                Sound.instance.Play(Sound.soundName.fireworks);
			}
        }

        public void Restart()
        {
            snake.Reset();
            snake.enabled = true;
            snake.eyes.enabled = true;
            // Matches the 10 segments Reset leaves.
            lengthText.text = "10";
        }

        public void Pause()
        {
            // A running snake is put to sleep and a sleeping one is woken, then the state is
            // saved.
            snake.setSleep(snake.enabled).SaveAll();
        }

        public void Buy()
        {
            if (snake.gameObject.activeSelf)
            {
                MessageBoxPanel.instance.ShowMessage("只能养一条蛇哦！",3f);
            }
            else
            {
                SceneManager.LoadScene("selectSnake");
            }
        }

        public void Back()
        {
            if(Game.currentWall!=null)
                Destroy(Game.currentWall);
            if (Game.pointLight != null)
            {
                Game.pointLight.transform.SetParent(null);
                
                Game.pointLight.transform.position = new Vector3(0, -4f, 199f);
                // The light is detached and kept alive across the scene load.
                DontDestroyOnLoad(Game.pointLight);
            }
            Application.LoadLevel("select");
        }

        public void BackHome()
        {
            snake.SaveAll();
            FarmGame.Base.BackHome();
        }
    }
}
