/*
 * Holds one public length value, which starts at 10.
 */
using UnityEngine;

namespace SnakeGame
{
    public class HeadCollision : MonoBehaviour
    {
        public int length = 10;
    }
}
