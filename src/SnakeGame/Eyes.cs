/*
 * While the left mouse button is held, turns the eyes about z to point from their position at the
 * pointer and keeps that angle, in degrees with 0 facing right, in outputAngles. Otherwise both
 * keep their last values.
 */
using UnityEngine;

namespace SnakeGame
{
    public class Eyes : MonoBehaviour
    {
        /// <summary>
        /// the heading the snake follows
        /// </summary>
        public float outputAngles;
        public GameObject leftBlackEye;
        public GameObject rightBlackEye;

        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 aim = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
                outputAngles = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg;
                transform.eulerAngles = new Vector3(0, 0, outputAngles);
            }
        }
    }
}
