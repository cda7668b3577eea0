using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scene : MonoBehaviour  {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void OnClickBack() {
        // This returns to the "Enter" scene.
        SceneManager.LoadScene("Enter");
    }
}
