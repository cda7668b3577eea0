/*
 * Holds shared settings: the mutable gameMultiple read by rewards, catch odds and AI logic, plus
 * two constants.
 */
using UnityEngine;
using DG.Tweening;

namespace FishGame {
    /// <summary>
    /// 配置文件
    /// </summary>
    public class Config {
        public static int gameMultiple = 1;

        public const int bulletBounceTimes = 2;
        public const int CanvasY = 1080;
    }
}
