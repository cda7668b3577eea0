/*
 * Removes its object one second after Start runs.
 */
using UnityEngine;

/// <summary>
/// 子弹击中时显示的网，片刻后自行消失
/// </summary>
public class Smoke : MonoBehaviour {
    void Start() {
        Destroy(gameObject, 1f);
    }
}
