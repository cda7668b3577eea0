/*
 * Loads the scene named Enter from a static call.
 */
using UnityEngine.SceneManagement;

namespace FarmGame
{
    public class Base
    {
        public static void BackHome()
        {
            SceneManager.LoadScene("Enter");
        }
    }
}
