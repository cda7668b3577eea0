/*
 * Declares an empty snake-game player component with no behaviour.
 */
using UnityEngine;

namespace SnakeGame
{
    public class Player : MonoBehaviour
    {
    }
}
