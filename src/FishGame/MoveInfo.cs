/*
 * Holds one moving object's progress along a Bezier path: the current curve, the parameter t, the
 * rate of t per second and the start offsets. Bezier creates and advances these entries,
 * ResourcesManager lists them, and shooters read score to pick targets.
 */
using UnityEngine;
using DG.Tweening;

namespace FishGame {
    public class MoveInfo {
        public GameObject moveGameObject;
        public float score = 1;
        public int moveCurveIndex;
        public float lastTime = -1;
        public float speed = 1;
        /// <summary>
        /// -1 marks the rate as not yet computed; Bezier then calls initMove on the next step.
        /// </summary>
        public float addTPerSecond = -1;
        public float delay;
        public float dy;
        public float t;

        public MoveInfo(GameObject moveGameObject) {
            this.moveGameObject = moveGameObject;
            // Score is copied once here, so later changes to the Fish's score are not seen.
            score = moveGameObject.GetComponent<Fish>().score;
        }

        public MoveInfo(GameObject moveGameObject, float dx, float dy) {
            this.moveGameObject = moveGameObject;
            score = moveGameObject.GetComponent<Fish>().score;
            // speed still has its default of 1 here, so the delay equals dx.
            delay = dx / speed;
            this.dy = dy;
        }

        /// <summary>
        /// 改变速度
        /// </summary>
        public void changeSpeed(float speed) {
            // Scales the rate with the speed: a rate of 0.25 at speed 1 becomes 0.5 at speed 2. A
            // -1 mark stays negative, so initialisation still happens.
            addTPerSecond = addTPerSecond * speed / this.speed;
            this.speed = speed;
        }

        /// <summary>
        /// 重置移动信息
        /// </summary>
        public void Reset() {
            lastTime = -1;
            moveCurveIndex = 0;
            speed = 1;
            t = 0;
            addTPerSecond = -1;
            moveGameObject.transform.position = new Vector3(-1000, -1000, 0);
            moveGameObject.SetActive(true);
        }
    }
}
