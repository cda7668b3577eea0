using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EnterScene : MonoBehaviour {

    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// The name must match a scene in the build settings.
    /// </summary>
    public void OnClickStartGame() {
        SceneManager.LoadScene("choose");
    }
}
