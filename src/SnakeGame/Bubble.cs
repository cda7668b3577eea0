/*
 * A component whose setPosition places its object at a world position.
 */
using UnityEngine;

namespace SnakeGame
{
    public class Bubble : MonoBehaviour
    {
        public Vector3 distance;

        public void setPosition(Vector3 position)
        {
            transform.position = position;
        }
    }
}
