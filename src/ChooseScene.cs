/*
 * Scene-menu handlers: Escape returns to the "enter" scene, each multiplier button stores its
 * value in Config.gameMultiple and then loads "FishGame", and two buttons open panels.
 */
using FishGame;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChooseScene : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("enter");
        }
    }
    public void OnClick1() {
        // The multiplier is set before LoadScene so it is already in place when the new scene
        // starts.
        Config.gameMultiple = 1;
        SceneManager.LoadScene("FishGame");
    }
    public void OnClick5()
    {
        Config.gameMultiple = 5;
        SceneManager.LoadScene("FishGame");
    }
    public void OnClick20()
    {
        Config.gameMultiple = 20;
        SceneManager.LoadScene("FishGame");
    }
    public void OnClick50()
    {
        Config.gameMultiple = 50;
        SceneManager.LoadScene("FishGame");
    }
    /// <summary>
    /// Both panels must be assigned, or their click handlers fail; nothing here hides them again.
    /// </summary>
    public GameObject settingPanel;
    public GameObject payPanel;
    public void OnClickSetting()
    {
        settingPanel.SetActive(true);
    }
    public void OnClickPay()
    {
        payPanel.SetActive(true);
    }
}
