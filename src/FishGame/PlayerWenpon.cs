/*
 * Handles the human player's cannon. A click near the cannon upgrades it, and any other click aims
 * at the click point and fires.
 */
using UnityEngine;
using DG.Tweening;

namespace FishGame {
    /// <summary>
    /// 玩家类
    /// </summary>
    public class PlayerWenpon : Wenpon {

        void Awake()  {
            AwakeInit();
        }

        // Use this for initialization
        void Start() {
            Init();
        }

        // Update is called once per frame
        void Update() {
            if (MyInput.GetMouseButtonDown(0)) {
                // Vector2.Distance ignores z, so only the distance in the screen plane counts. A
                // click within 0.3 world units of the cannon upgrades it instead of firing.
                if (Vector2.Distance(getMousePositionInWorld(), transform.position) < 0.3) {
                    upGrade();
                } else {
                    setWenponRotation(calAngle());
                    Play();
                    shootBullet();
                    Sound.instance.Play(Sound.soundName.fire);
                }
            }
        }

        private float calAngle() {
            return calAngle(getMousePositionInWorld());
        }

        private Vector3 getMousePositionInWorld() {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
