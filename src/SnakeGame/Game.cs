/*
 * Keeps the snake game's shared settings in static fields that other scenes set and read: level,
 * difficulty, snake choice, step frames, colours, wall and light. On Awake it points instance at
 * the live component.
 */
using UnityEngine;

namespace SnakeGame
{
    public class Game : MonoBehaviour
    {
        public static Game instance;
        public static int level;
        public static int difficulty;
        public static int snakeId;
        /// <summary>
        /// frames a body step takes, by difficulty
        /// </summary>
        public static int[] fLoopArray = new int[] { 8, 6, 4 };
        public static Color[] snakeColor = new Color[] { Color.green, Color.yellow, Color.red };
        public static GameObject currentWall;
        public static GameObject pointLight;
        public GameObject physics;

        void Awake()
        {
            instance = this;
        }
    }
}
