/*
 * Serializable snake state, a dead flag and each body part's position and angles, written to JSON
 * and read back into the same object through JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SnakeGame
{
    [System.Serializable]
    public class SnakeInfo
    {
        public bool isDead;
        public List<SnakeTransform> snakeTransform = new List<SnakeTransform>();

        [System.Serializable]
        public class SnakeTransform
        {
            public float x;
            public float y;
            public Vector3 eulerAngles;
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public void FromJsonOverwrite(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
        }
    }
}
