/*
 * Drives the snake scene with a snake saved as JSON in PlayerPrefs under snakeInfo, then checks
 * what comes back. It covers the empty-hole message, position and length, sleep and wake by the
 * pause button, crawling and growing, restart, refused buying, fireworks, leaving the scene, and
 * the JSON round trip.
 */
using System.IO;
using System.Linq;
using SnakeGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SnakeTests
{
    /// <summary>
    /// Empties the prefs, writes the snake only when it is not null, loads the scene, and returns
    /// the first Snake found.
    /// </summary>
    static Snake LoadSnakeGame(SnakeInfo saved)
    {
        Host.Load("SnakeGame", () =>
        {
            if (saved != null)
                PlayerPrefs.SetString("snakeInfo", saved.ToJson());
        });
        return Host.Find<Snake>();
    }

    /// <summary>A snake saved lying along y = 2, its head at x = 1.</summary>
    static SnakeInfo Saved(int length, bool isDead = false)
    {
        // Segments lie 0.3 apart from the head at entry 0, so entry 11 of 12 sits at 1 - 3.3 =
        // -2.3.
        SnakeInfo info = new SnakeInfo { isDead = isDead };
        for (int i = 0; i < length; i++)
            info.snakeTransform.Add(new SnakeInfo.SnakeTransform { x = 1 - 0.3f * i, y = 2 });
        return info;
    }

    /// <summary>
    /// Null when the message box is hidden, otherwise its text.
    /// </summary>
    static string Message => Host.Find("MessageBox").activeSelf ? Host.Find<MessageBoxPanel>().messageText.text : null;

    static SnakeInfo SavedNow()
    {
        SnakeInfo info = new SnakeInfo();
        // Reads back the snake JSON currently held in PlayerPrefs.
        info.FromJsonOverwrite(PlayerPrefs.GetString("snakeInfo"));
        return info;
    }

    [Fact]
    public void WithNoSnakeOrADeadOneTheGameAsksToBuyOne()
    {
        // With no save, or with a dead snake, the snake stays off and the empty-hole message
        // shows. Its button then opens selectSnake.
        foreach (SnakeInfo saved in new[] { null, Saved(12, true) })
        {
            Snake snake = LoadSnakeGame(saved);
            Assert.False(snake.gameObject.activeSelf);
            Assert.Equal("蛇洞里空空如也，快去买一条小蛇养吧！", Message);
        }
        Scenes.Press("OnClick");
        Engine.Step();
        Assert.Equal("selectSnake", Engine.scene);
    }

    [Fact]
    public void ASavedSnakeComesBackWhereItWasAsLongAsItWasAsleep()
    {
        Snake snake = LoadSnakeGame(Saved(12));
        Assert.True(snake.gameObject.activeSelf);
        Assert.Equal(12, snake.snakeList.Count);
        Assert.Equal(new Vector3(1, 2, 0), snake.snakeSprite.transform.position);
        Assert.Equal(1 - 0.3f * 11, snake.snakeList[11].transform.position.x, 4);
        // A loaded snake starts asleep: disabled, with its eyes small at 0.2 scale and the sleep
        // sign shown.
        Assert.False(snake.enabled);
        Assert.Equal(0.2f, snake.eyes.leftBlackEye.transform.localScale.x);
        Assert.True(UI.instance.sleep.gameObject.activeSelf);
        // Length 12 sells for 12 * 10 = 120. Speed 6 matches Config.getSpeed at difficulty 0,
        // which is 50 / 8 in integer division.
        Assert.Equal(new[] { "12", "120", "10", "6", "进食" }, new[] { "length", "price", "maxLength", "speed", "pause" }.Select(t => Host.Find(t).GetComponent<Text>().text));
        Assert.Null(Message);
    }

    [Fact]
    public void TheSnakeCrawlsTowardThePointerAndGrows()
    {
        Snake snake = LoadSnakeGame(Saved(10));
        Scenes.Press("Pause");
        // Pause wakes the snake, and 1.6 s lets the wake finish before the pointer is set 3 units
        // above the head.
        Engine.Run(1.6f);
        Vector3 start = snake.snakeSprite.transform.position;
        Host.Click(start + new Vector3(0, 3, 0));
        Engine.Run(1);
        Vector3 head = snake.snakeSprite.transform.position;
        Assert.True(head.y > start.y + 1);
        Assert.Equal(start.x, head.x, 1);
        Assert.True(snake.snakeList[1].transform.position.y < head.y);

        // Pressing Add three times grows the snake to 13 segments, and the new length is saved.
        Scenes.Press("Add", 3);
        Engine.Run(0.2f);
        Assert.Equal(13, snake.snakeList.Count);
        Assert.Equal(13, SavedNow().snakeTransform.Count);
    }

    [Fact]
    public void PauseSendsTheSnakeToSleepAndWakesItSavingEachTime()
    {
        Snake snake = LoadSnakeGame(Saved(10));
        Scenes.Press("Pause");
        Assert.Equal("睡觉", UI.instance.pauseText.text);
        // The first pause already writes the prefs file.
        Assert.True(File.Exists(Host.prefsFile));
        Engine.Run(0.6f);
        Assert.False(UI.instance.sleep.gameObject.activeSelf);
        Engine.Run(1);
        Assert.True(snake.enabled && snake.eyes.enabled);
        Assert.Equal(0.6f, snake.eyes.rightBlackEye.transform.localScale.x);

        Engine.Run(1);
        // The file is deleted so the second pause must write it again. The saved head x then
        // matches the snake's.
        File.Delete(Host.prefsFile);
        Scenes.Press("Pause");
        Assert.False(snake.enabled || snake.eyes.enabled);
        Assert.Equal("进食", UI.instance.pauseText.text);
        Assert.True(UI.instance.sleep.gameObject.activeSelf);
        Assert.Equal(snake.transform.position + UI.instance.sleep.distance, UI.instance.sleep.transform.position);
        PlayerPrefs.Reload();
        Assert.Equal(snake.transform.position.x, SavedNow().snakeTransform[0].x, 4);

        // With no snake, 5.1 s of waiting shows no message, but pressing pause shows the
        // empty-hole message.
        LoadSnakeGame(null);
        Engine.Run(5.1f);
        Assert.Null(Message);
        Scenes.Press("Pause");
        Assert.Equal("蛇洞里空空如也，快去买一条小蛇养吧！", Message);
    }

    [Fact]
    public void RestartPutsBackTenSegmentsAwake()
    {
        Snake snake = LoadSnakeGame(Saved(12));
        Scenes.Press("Restart");
        // Restart leaves ten awake segments 0.3 apart along local x, so the last one sits at -2.7,
        // and shows length 10.
        Assert.Equal(10, snake.snakeList.Count);
        Assert.True(snake.enabled && snake.eyes.enabled);
        Assert.Equal("10", UI.instance.lengthText.text);
        Assert.Equal(-0.3f * 9, snake.snakeList[9].transform.localPosition.x, 4);
    }

    [Fact]
    public void BuyingASecondSnakeIsRefused()
    {
        LoadSnakeGame(Saved(10));
        Scenes.Press("Buy");
        Engine.Step();
        // Buying while a snake is alive shows a message and stays in the scene.
        Assert.Equal("只能养一条蛇哦！", Message);
        Assert.Equal("SnakeGame", Engine.scene);
    }

    [Fact]
    public void FiftyFireworksGoOffWithTheirSounds()
    {
        LoadSnakeGame(null);
        Scenes.Press("SetOffFireworks");
        Engine.Run(30);
        // Over 30 s, fifty fireworks objects appear, each with one printed fireworks sound line.
        Assert.Equal(50, Engine.objects.Count(g => g.name == "fireworks"));
        Assert.Equal(50, Host.Printed.Split('\n').Count(l => l.StartsWith("sound: fireworks")));
    }

    [Fact]
    public void BackKeepsThePointLightAndBackHomeSavesTheSnake()
    {
        LoadSnakeGame(Saved(10));
        Game.currentWall = new GameObject("wall");
        Game.pointLight = new GameObject("pointLight");
        Game.pointLight.transform.parent = Game.currentWall.transform;
        Scenes.Press("Back");
        Engine.Step();
        // Back opens select and destroys the current wall, yet keeps its point light, moved to (0,
        // -4, 199).
        Assert.Equal("select", Engine.scene);
        Assert.True(Game.currentWall == null);
        Assert.Equal(new Vector3(0, -4, 199), Game.pointLight.transform.position);
        Object.Destroy(Game.pointLight);

        LoadSnakeGame(Saved(11));
        Scenes.Press("BackHome");
        Engine.Step();
        // BackHome opens Enter and saves the 11-segment snake.
        Assert.Equal("Enter", Engine.scene);
        PlayerPrefs.Reload();
        Assert.Equal(11, SavedNow().snakeTransform.Count);
    }

    [Fact]
    public void TheSavedSnakeIsReadBackFromItsJson()
    {
        SnakeInfo saved = Saved(3, true);
        saved.snakeTransform[1].eulerAngles = new Vector3(0, 0, 45);
        SnakeInfo read = new SnakeInfo();
        read.FromJsonOverwrite(saved.ToJson());
        Assert.True(read.isDead);
        // isDead and each segment's x, y and eulerAngles all survive ToJson followed by
        // FromJsonOverwrite.
        Assert.Equal(saved.snakeTransform.Select(t => (t.x, t.y, t.eulerAngles)), read.snakeTransform.Select(t => (t.x, t.y, t.eulerAngles)));
    }
}
