/*
 * Drives a computer-controlled cannon. Every 600 frames it sets its weapon grade from its gold.
 * Every 10 frames it has a one-in-three chance to aim at and fire on the highest-scoring fish
 * currently on screen.
 */
using UnityEngine;
using DG.Tweening;

namespace FishGame {
    /// <summary>
    /// 人机类
    /// </summary>
    public class AIWenpon : Wenpon {

        private int frameCount;

        void Awake()  {
            AwakeInit();

            // Marks the gold as AI in Awake, so the gold's Start, which runs later, picks the
            // random AI balance instead of the saved one.
            gold.setIsAI(true);
            setIsAI(true);
        }

        // Use this for initialization
        void Start() {
            Init();
        }

        // Update is called once per frame
        void Update() {
            if (frameCount % 600 == 0) {
                // Example: 4500 gold at multiple 1 gives grade 4. The clamp keeps the grade
                // between 1 and the number of loaded nets.
                int wenponGrade = gold.getGoldNum() / 1000 / Config.gameMultiple;
                setWenponGrade(Mathf.Clamp(wenponGrade, 1, ResourcesManager.instance.netList.Count));
            }

            if (frameCount % 10 == 0) {
                if (Random.Range(0, 3) == 0) {
                    MoveInfo mif = getMaxScoreMoveInfo();
                    if (mif != null)
                    {
                        setWenponRotation(calAngle(mif.moveGameObject.transform.position));
                        Play();
                        shootBullet();
                        Sound.instance.Play(Sound.soundName.otherFire);
                    }
                }
            }

            frameCount++;
        }

        private MoveInfo getMaxScoreMoveInfo() {
            float maxScore = -1;
            MoveInfo mif = null;
            for (int i = 0; i < ResourcesManager.instance.moveInfoList.Count; i++)
            {
                MoveInfo mi = ResourcesManager.instance.moveInfoList[i];
                if (mi.moveGameObject.tag == "fish" && Util.isInScreen(mi.moveGameObject.transform.position))
                {
                    // The strict comparison keeps the first fish found among equal scores. Null
                    // comes back when no fish-tagged object is on screen.
                    if (mi.score > maxScore)
                    {
                        maxScore = mi.score;
                        mif = mi;
                    }
                }
            }
            return mif;
        }
    }
}
