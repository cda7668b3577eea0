/*
 * Checks the menu scenes through Host and Scenes. It covers the splash logo's turn and its timed
 * switch to Enter, the start and stake buttons, the escape key, the setting and pay panels, and
 * the fish game's back button.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashTurnsTheLogoThenOpensEnter()
    {
        Host.Load("SplashImage");
        Transform logo = Host.Find("logo").transform;
        Engine.Run(0.5f);
        // Half a second in, the logo is part-way through its turn. By 1.1 s it is back at 0, yet
        // the scene has not changed until about 2.1 s.
        Assert.InRange(logo.localEulerAngles.y, 1, 89);
        Engine.Run(0.6f);
        Assert.Equal(0, logo.localEulerAngles.y);
        Assert.Equal("SplashImage", Engine.scene);
        Engine.Run(1);
        Assert.Equal("Enter", Engine.scene);
    }

    [Fact]
    public void StartOpensChoose()
    {
        Host.Load("Enter");
        Scenes.Press("OnClickStartGame");
        Engine.Step();
        Assert.Equal("choose", Engine.scene);
    }

    [Fact]
    public void ChoosingAStakeOpensTheFishGameAndEscapeGoesBack()
    {
        Host.Load("choose");
        Scenes.Press("OnClick20");
        Engine.Step();
        // Choosing stake 20 sets the fish stake and opens the fish scene.
        Assert.Equal(20, FishGame.Config.gameMultiple);
        Assert.Equal("FishGame", Engine.scene);

        Host.Load("choose");
        // Escape in choose returns to Enter.
        Engine.Key(KeyCode.Escape);
        Engine.Step();
        Assert.Equal("Enter", Engine.scene);
    }

    [Fact]
    public void SettingAndPayButtonsOpenTheirPanels()
    {
        Host.Load("choose");
        ChooseScene choose = Host.Find<ChooseScene>();
        Scenes.Press("OnClickSetting");
        // Setting shows its panel while the pay panel stays hidden.
        Assert.True(choose.settingPanel.activeSelf);
        Assert.False(choose.payPanel.activeSelf);
        Scenes.Press("OnClickPay");
        Assert.True(choose.payPanel.activeSelf);
    }

    [Fact]
    public void BackLeavesTheFishGame()
    {
        Host.Load("FishGame");
        Scenes.Press("OnClickBack");
        Engine.Step();
        Assert.Equal("Enter", Engine.scene);
    }
}
