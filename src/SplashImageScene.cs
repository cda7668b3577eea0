/*
 * Turns the logo about its y axis from its starting angle to 0 over one second and holds it there.
 * Once two seconds have passed, it loads the Enter scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashImageScene : Scene {
    public RectTransform logo;
    const float targetAngles = 0;
    float initAngles = 90f;
    float beginTime;
    float time = 1;

    // Use this for initialization
    void Start() {
        initAngles = logo.localEulerAngles.y;
        beginTime = Time.time;
    }

    // Update is called once per frame
    void FixedUpdate() {
        float t = Time.time - beginTime;
        if (t < 2) {
            // Mathf.Lerp clamps proportion to 1, so after the first second the angle stays at 0.
            float proportion = t / time;
            logo.localEulerAngles = new Vector3(0, Mathf.Lerp(initAngles, targetAngles, proportion), 0);
        } else {
            SceneManager.LoadScene("Enter");
        }
    }
}
