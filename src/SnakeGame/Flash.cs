using UnityEngine;

namespace SnakeGame
{
    public class Flash : MonoBehaviour
    {
        public static Flash instance;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// writes the saved PlayerPrefs out
        /// </summary>
        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
