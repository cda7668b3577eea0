/*
 * Wraps PlayerPrefs for the saved coin balance, which defaults to 500.
 */
using UnityEngine;

namespace FishGame {
    /// <summary>
    /// 实现 PlayerPrefs
    /// </summary>
    public class MyPlayerPrefs {

        const string goldNumKey = "goldNum";
        public static int GetAndSetInt(string key, int defaultValue) {
            // Writing the read value back stores the default for a key that did not exist yet.
            int result = PlayerPrefs.GetInt(key, defaultValue);
            PlayerPrefs.SetInt(key, result);
            return result;
        }

        public static int getGoldNum() {
            return GetAndSetInt(goldNumKey, 500);
        }

        public static void setGoldNum(int goldNum) {
            PlayerPrefs.SetInt(goldNumKey, goldNum);
        }
    }
}
