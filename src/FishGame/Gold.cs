/*
 * Keeps one player's or AI's coin balance and shows it in a UI text. For the human player only,
 * every change is saved through MyPlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FishGame {
    public class Gold : MonoBehaviour {
        public RectTransform coin;
        public Text goldNumText;
        private int goldNum;
        private bool isAI;

        // Use this for initialization
        void Start() {
            if (isAI)
            {
                // The int Random.Range excludes its upper bound, so an AI starts with 1000 to 4999
                // coins, times gameMultiple.
                goldNum = Random.Range(1000, 5000) * Config.gameMultiple;
            }
            else
            {
                goldNum = MyPlayerPrefs.getGoldNum();
            }
            goldNumText.text = string.Empty + goldNum;
        }

        public RectTransform getGoldRectTransform() {
            return GetComponent<RectTransform>();
        }

        public bool changeGold(int num) {
            // A change that would drop the balance below zero is refused and returns false. For
            // example, 100 coins and a change of -150 leave the balance at 100.
            if (goldNum + num >= 0) {
                goldNum = goldNum + num;
                goldNumText.text = string.Empty + goldNum;
                if(!isAI)
                {
                    MyPlayerPrefs.setGoldNum(goldNum);
                }
                return true;
            } else {
                Debug.Log("金币不足");
                return false;
            }
        }

        public void setIsAI(bool isAI) {
            this.isAI = isAI;
        }

        public int getGoldNum() {
            return goldNum;
        }

        public void setGoldNum(int goldNum)
        {
            // Sets the number only; the text and the saved value are not updated.
            this.goldNum = goldNum;
        }
    }
}
