/*
 * Turns a fish into a catchable target. At start it sets its depth, swaps its animation clips and
 * derives its score from the parent object's name. When a bullet calls Catch, the fish plays its
 * catch animation untagged for 2 seconds and then hides itself. It then shows the reward as a
 * rising Number, sends a MoveGold toward the shooter's coin icon and credits the reward to that
 * Gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace FishGame {

    /// <summary>
    /// 鱼的信息类
    /// </summary>
    public class Fish : MonoBehaviour {
        public AnimationClip fishClip;
        public AnimationClip catchClip;
        public int score = 1;

        private Animator animator;

        // Use this for initialization
        void Start() {
            // A random local z in [0, 0.1] spreads fish over slightly different depths.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, Random.Range(0, 0.1f));//层级
            animator = GetComponent<Animator>();
            if (fishClip != null && catchClip != null)
            {
                AnimatorOverrideController controller = new AnimatorOverrideController();

                // The override controller wraps the existing controller and replaces the clips in
                // its slots named fish and catch.
                controller.runtimeAnimatorController = animator.runtimeAnimatorController;
                controller["fish"] = fishClip;
                controller["catch"] = catchClip;
                animator.runtimeAnimatorController = null;
                animator.runtimeAnimatorController = controller;
            }
            // Overwrites the inspector value of score, so anything that reads score before this
            // Start sees the inspector value instead.
            score = getScoreByName();
        }

        public void Catch(bool isAI, Gold gold) {
            if (animator != null) {
                animator.SetBool("isCatch", true);
                // Clearing the tag keeps bullets, AI targeting and the Bezier mover from treating
                // the fish as live during the catch animation. WaitForCatch restores the tag
                // afterwards.
                tag = "Untagged";
                StartCoroutine(WaitForCatch(isAI, gold));
            } else {
                // If Catch runs before Start has run, animator is still null, so the call only
                // logs.
                Debug.LogError("animator == null");
            }
        }

        IEnumerator WaitForCatch(bool isAI, Gold gold) {
            yield return new WaitForSeconds(2f);
            tag = "fish";
            gameObject.SetActive(false);

            // Example: a fish worth 15 at gameMultiple 3 credits 45.
            int getScore = score * Config.gameMultiple;

            Number number = Instantiate(ResourcesManager.instance.number);
            number.setNum(getScore);
            number.transform.position = transform.position;

            MoveGold moveGold = Instantiate(ResourcesManager.instance.moveGold);
            moveGold.transform.position = transform.position;
            // The gold passed in belongs to the shooter, so the coin flies to that shooter's coin
            // icon and only that balance changes.
            moveGold.setGoldRectTransform(gold.coin);
            moveGold.onComplete = () => {
                Sound.instance.Play(Sound.soundName.jinbi);
            };

            gold.changeGold(getScore);
            transform.position = new Vector3(-1000, -1000);
        }

        /// <summary>
        /// 获取积分
        /// </summary>
        private int getScoreByName() {
            int type = getTypeByName();
            int score = 1;
            // Maps fish type to score: for example, type 6 gives 15 and type 20 gives 300. Types
            // 18, 19 and any other unlisted value keep the default of 1.
            switch (type) {
                case 1:
                    score = 1;
                    break;
                case 2:
                    score = 2;
                    break;
                case 3:
                    score = 3;
                    break;
                case 4:
                    score = 4;
                    break;
                case 5:
                    score = 8;
                    break;
                case 6:
                    score = 15;
                    break;
                case 7:
                    score = 30;
                    break;
                case 8:
                    score = 50;
                    break;
                case 9:
                    score = 60;
                    break;
                case 10:
                    score = 70;
                    break;
                case 11:
                    score = 80;
                    break;
                case 12:
                    score = 90;
                    break;
                case 13:
                    score = 100;
                    break;
                case 14:
                    score = 120;
                    break;
                case 15:
                    score = 150;
                    break;
                case 16:
                    score = 200;
                    break;
                case 17:
                    score = 250;
                    break;
                case 20:
                    score = 300;
                    break;
            }
            return score;
        }

        /// <summary>
        /// 根据名字获取类型
        /// </summary>
        private int getTypeByName() {
            try {
                // The type is the second underscore-separated part of the parent's name, so a
                // parent named fish_6 gives 6. A missing parent or a non-numeric part throws, and
                // the empty catch falls back to type 1.
                string[] str = transform.parent.name.Split('_');
                if (str.Length >= 2) {
                    return int.Parse(str[1]);
                }
            } catch { }
            return 1;
        }
    }
}
