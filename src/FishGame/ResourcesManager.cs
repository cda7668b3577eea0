/*
 * Loads the net prefabs and bullet textures from Resources in Awake, picks a random background and
 * exposes itself through the static instance. Other classes read its lists by index. Every Bezier
 * adds its MoveInfo entries to moveInfoList, which the AI scans for targets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FishGame {
    /// <summary>
    /// 资源管理
    /// </summary>
    public class ResourcesManager : MonoBehaviour {
        public Bullet bullet;
        public Number number;
        public SpriteRenderer background;
        public Sprite[] backgrounds;
        public MoveGold moveGold;
        public List<GameObject> netList = new List<GameObject>();
        public List<Texture2D> bulletList = new List<Texture2D>();
        public List<Smoke> smokeList = new List<Smoke>();
        public List<MoveInfo> moveInfoList = new List<MoveInfo>();
        public GameObject[] addFishArray;
        public static ResourcesManager instance;
        private bool isLoadPrefabs;//防止加载多次
        private bool isLoadImages;

        void Awake() {
            // Clearing discards inspector contents, so these lists hold only what is loaded below.
            // smokeList is not cleared and keeps its inspector entries.
            netList.Clear();
            bulletList.Clear();
            moveInfoList.Clear();
            // instance is set in Awake so that Bezier.Start and bullets, which run later, can
            // reach it.
            instance = this;
            LoadPrefabs();
            LoadImages();
            if (backgrounds.Length > 0) {
                background.sprite = backgrounds[Random.Range(0, backgrounds.Length)];
            }
        }

        private void LoadPrefabs() {
            if (!isLoadPrefabs) {
                for (int i = 1; i <= 11; i++) {
                    GameObject obj = (GameObject)Resources.Load("Prefabs/net_" + i);
                    if (obj != null) {
                        // A missing prefab is skipped, so each later net moves down one index.
                        netList.Add(obj);
                    } else {
                        Debug.LogError("objPrefab == null");
                    }
                }
                isLoadPrefabs = true;
            }
        }

        /// <summary>
        /// 加载纹理
        /// </summary>
        private void LoadImages() {
            if (!isLoadImages) {
                for (int i = 1; i <= 11; i++) {
                    // The path gives bullet01 to bullet09, then bullet010 and bullet011.
                    Texture2D image = (Texture2D)Resources.Load("Images/bullet0" + i);
                    if (image != null) {
                        bulletList.Add(image);
                    } else {
                        Debug.LogError("image == null");
                    }
                }
                isLoadImages = true;
            }
        }

        public static void addMoveGameObjectList(List<MoveInfo> moveInfoList) {
            for (int i = 0; i < moveInfoList.Count; i++)
            {
                instance.moveInfoList.Add(moveInfoList[i]);
            }
        }
    }
}
