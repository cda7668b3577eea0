/*
 * Drives the fish scene through Host and Engine and checks it by assertion. It covers resource
 * loading, fish paths and respawn, fish scores, firing and grade cycling, refused shots, bullet
 * bounces, catches and payouts, saved gold, and the computer's cannon. Each test loads the scene
 * afresh with a stake and starting gold, then steps frames or clicks world points. It reads names,
 * positions, angles, shown text and printed output.
 */
using System.Linq;
using FishGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FishTests
{
    /// <summary>
    /// The stake is set before loading so the first frame already sees it. The starting gold is
    /// written to PlayerPrefs under goldNum before the scene starts.
    /// </summary>
    static void LoadFishGame(int stake, int gold = 500)
    {
        Config.gameMultiple = stake;
        Host.Load("FishGame", () => PlayerPrefs.SetInt("goldNum", gold));
    }

    /// <summary>
    /// Reads the shown text of the object named who plus Gold, such as playerGold.
    /// </summary>
    static string GoldText(string who) => Host.Find(who + "Gold").GetComponent<Text>().text;

    /// <summary>
    /// Returns the first child of the object named after a fish kind, such as x_1.
    /// </summary>
    static GameObject FishOf(string kind) => Host.Find(kind).transform.Cast<Transform>().First().gameObject;

    /// <summary>
    /// Returns every live object that carries a Bullet, in Engine.objects order.
    /// </summary>
    static Bullet[] Bullets() => Engine.objects.Select(g => g.GetComponent<Bullet>()).Where(b => b != null).ToArray();

    [Fact]
    public void ResourcesAreLoadedAndAMissingOneIsAnError()
    {
        LoadFishGame(1);
        ResourcesManager resources = ResourcesManager.instance;
        Assert.Equal(11, resources.netList.Count);
        Assert.Equal(11, resources.bulletList.Count);
        Assert.Contains(resources.background.sprite, resources.backgrounds);

        // Registering null for one bullet image makes a fresh ResourcesManager load 10 bullets
        // instead of 11 and print the error.
        Resources.Register("Images/bullet05", null);
        // The component is added to an inactive object, and backgrounds is set before activation,
        // so its Awake runs only once that field is in place.
        GameObject again = new GameObject("again");
        again.SetActive(false);
        ResourcesManager other = again.AddComponent<ResourcesManager>();
        other.backgrounds = new Sprite[0];
        again.SetActive(true);
        Assert.Equal(10, other.bulletList.Count);
        Assert.Contains("error: image == null", Host.Printed);
    }

    [Fact]
    public void FishSwimAlongTheirPathsAndComeBackAfterIt()
    {
        LoadFishGame(1);
        // Turning off the computer's cannon keeps its shots out of the scene.
        Host.Find("computerCannon").SetActive(false);
        GameObject fish = FishOf("x_1");
        GameObject[] swarm = Host.Find("x_2").transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
        Vector3 lastOfSwarm = swarm[2].transform.position;
        Engine.Run(1);
        Assert.True(fish.transform.position.x > -10 && fish.transform.position.y > 1);
        Assert.InRange(fish.transform.eulerAngles.z, 180, 270);
        Assert.NotEqual(-12, swarm[0].transform.position.x, 1);
        // The third fish of the x_2 swarm has not moved after one second, so the swarm does not
        // all set off at once.
        Assert.Equal(lastOfSwarm, swarm[2].transform.position);

        // Steps at most 2000 frames, until the fish ends its path and is turned off.
        for (int i = 0; i < 2000 && fish.activeSelf; i++)
            Engine.Step();
        Assert.False(fish.activeSelf);
        // The fish stays off through 9.9 s, is back by 10.1 s, and one second later is near its
        // start on the left.
        Engine.Run(9.9f);
        Assert.False(fish.activeSelf);
        Engine.Run(0.2f);
        Assert.True(fish.activeSelf);
        Engine.Run(1);
        Assert.InRange(fish.transform.position.x, -11, -5);
    }

    [Fact]
    public void APathWithAWrongControlPointCountIsRemovedAndDebugDrawsTheCurve()
    {
        LoadFishGame(1);
        Bezier wrong = new GameObject("wrong", typeof(Bezier)).GetComponent<Bezier>();
        wrong.moveGameObject = FishOf("x_1");
        // Five control points is not of the form 3n + 1, so that Bezier is removed with an error.
        // Seven points (n = 2) is valid.
        wrong.controlPoints = Enumerable.Range(0, 5).Select(i => new GameObject("p" + i).transform).ToArray();
        Bezier drawn = new GameObject("drawn", typeof(Bezier)).GetComponent<Bezier>();
        drawn.moveGameObject = FishOf("x_5");
        drawn.controlPoints = Enumerable.Range(0, 7).Select(i => new GameObject("q" + i).transform).ToArray();
        drawn.isDebug = true;
        Engine.Step();
        Assert.Contains("error: 控制点数量错误！应该为3n+1", Host.Printed);
        Assert.Null(wrong.GetComponent<Bezier>());
        // With isDebug on, the valid curve is drawn as 60 LineRenderer positions.
        Assert.Equal(60, drawn.GetComponent<LineRenderer>().positions.Length);
    }

    [Fact]
    public void FishScoreComesFromTheKindInItsParentsName()
    {
        LoadFishGame(1);
        // A fish whose parent is named shark, with no kind number, scores 1.
        GameObject plain = new GameObject("fish", typeof(FishGame.Fish), typeof(Animator));
        plain.transform.parent = new GameObject("shark").transform;
        Engine.Step();
        // Scores by kind: x_1 is 1, x_2 is 2, x_5 is 8 and x_13 is 100.
        Assert.Equal(1, FishOf("x_1").GetComponent<FishGame.Fish>().score);
        Assert.Equal(8, FishOf("x_5").GetComponent<FishGame.Fish>().score);
        Assert.Equal(100, FishOf("x_13").GetComponent<FishGame.Fish>().score);
        Assert.Equal(2, FishOf("x_2").GetComponent<FishGame.Fish>().score);
        Assert.Equal(1, plain.GetComponent<FishGame.Fish>().score);
    }

    [Fact]
    public void ThePlayerFiresPaysAndRaisesTheGrade()
    {
        LoadFishGame(5);
        Host.Find("computerCannon").SetActive(false);
        GameObject cannon = Host.Find("playerCannon");
        // The cannon turns 45 degrees toward the click. One grade-1 shot at stake 5 costs 5,
        // leaving 495.
        Host.Click(new Vector3(-3, -1.6f));
        Assert.Equal(45, cannon.transform.eulerAngles.z, 2);
        Assert.Equal("495", GoldText("player"));
        Assert.True(Sound.instance.fire.isPlaying);
        Bullet bullet = Assert.Single(Bullets());
        Assert.Equal(45, bullet.transform.eulerAngles.z, 2);
        Assert.Equal("bullet01", bullet.spriteRenderer.sprite.name);

        // Clicking the cannon itself raises the grade instead of firing, so the gold stays at 495.
        // From grade 2, ten more clicks over 11 nets wrap back to grade 1.
        Host.Click(cannon.transform.position);
        Assert.Equal("net_2", cannon.transform.Cast<Transform>().Last().name);
        for (int i = 0; i < 10; i++)
            Host.Click(cannon.transform.position);
        // One frame passes so the destroyed nets are gone before the children are counted.
        Engine.Step();
        Assert.Equal("net_1", Assert.Single(cannon.transform.Cast<Transform>()).name);
        Assert.Equal("495", GoldText("player"));
    }

    [Fact]
    public void AShotIsRefusedWithTooLittleGold()
    {
        // With 4 gold at stake 5, the grade-1 shot costs 5 and is refused. No bullet appears and
        // the gold stays at 4.
        LoadFishGame(5, 4);
        Host.Find("computerCannon").SetActive(false);
        Host.Click(new Vector3(-3, 0));
        Assert.Empty(Bullets());
        Assert.Equal("4", GoldText("player"));
        Assert.Contains("金币不足", Host.Printed);
    }

    [Fact]
    public void ABulletFliesStraightBouncesTwiceAndIsGone()
    {
        LoadFishGame(1);
        Host.Find("computerCannon").SetActive(false);
        Bullet bullet = Object.Instantiate(ResourcesManager.instance.bullet);
        bullet.transform.position = new Vector3(0, -5, 0);
        bullet.transform.eulerAngles = new Vector3(0, 0, 90);
        // A bullet at (0, -5) heading 90 degrees moves toward negative x and is near x = -8 after
        // 2 s.
        bullet.move(90);
        Engine.Run(2);
        Assert.Equal(new Vector3(-8, -5, 0).x, bullet.transform.position.x, 1);
        Engine.Run(0.5f);
        // At the left edge it turns to 270. At the right edge it turns back to 90. After that
        // second bounce it is gone.
        Assert.Equal(270, bullet.transform.eulerAngles.z, 2);
        Engine.Run(4.9f);
        Assert.Equal(90, bullet.transform.eulerAngles.z, 2);
        Engine.Run(4.9f);
        Assert.True(bullet == null);
    }

    [Fact]
    public void ABulletBouncesOffEachEdgeAsFromAMirror()
    {
        LoadFishGame(1);
        Host.Find("computerCannon").SetActive(false);
        (float x, float y, float angle, float bounced)[] edges = { (-9.65f, -5, 45, 315), (9.65f, -5, 315, 45), (0, 5.45f, 30, 150), (3, -5.45f, 150, 30) };
        Bullet[] bullets = edges.Select(e =>
        {
            Bullet b = Object.Instantiate(ResourcesManager.instance.bullet);
            b.transform.position = new Vector3(e.x, e.y, 0);
            b.transform.eulerAngles = new Vector3(0, 0, e.angle);
            b.move(e.angle);
            return b;
        }).ToArray();
        Engine.Step();
        for (int i = 0; i < edges.Length; i++)
        {
            Assert.Equal(edges[i].bounced, bullets[i].transform.eulerAngles.z, 2);
            // After its bounce, each bullet is back inside the screen.
            Assert.True(Util.isInScreen(bullets[i].transform.position));
        }
    }

    [Fact]
    public void AHitShowsTheNetAndACaughtFishPaysScoreTimesStake()
    {
        LoadFishGame(1);
        Host.Find("computerCannon").SetActive(false);
        Engine.Run(2);
        GameObject fish = FishOf("x_1");
        // The cannon sits just below the fish, so the shot at it hits on the next frame. The shot
        // costs 1 at stake 1, leaving 499.
        Host.Find("playerCannon").transform.position = fish.transform.position + new Vector3(0, -0.4f, 0);
        Host.Click(fish.transform.position);
        Assert.Equal("499", GoldText("player"));
        Engine.Step();
        Assert.Empty(Bullets());
        Assert.NotNull(Host.Find("hitNet_1"));
        // The fish loses its fish tag while the hit plays and gets it back once it has been turned
        // off.
        Assert.Equal("Untagged", fish.tag);

        Engine.Run(2);
        Assert.False(fish.activeSelf);
        Assert.Equal("fish", fish.tag);
        // The x_1 fish scores 1 times stake 1, which brings the gold back to 500 both on screen
        // and in PlayerPrefs.
        Assert.Equal("500", GoldText("player"));
        Assert.Equal(500, PlayerPrefs.GetInt("goldNum"));
        Assert.Null(Host.Find("hitNet_1"));
        Transform number = Host.Find("number").transform, coin = Host.Find("coin").transform, aim = Host.Find("playerCoin").transform;
        // The score number rises and the coin moves toward the player's coin icon. Both are gone
        // within 2 s.
        float startY = number.position.y, startDistance = Vector2.Distance(coin.position, aim.position);
        Engine.Run(0.5f);
        Assert.True(number.position.y > startY);
        Assert.True(Vector2.Distance(coin.position, aim.position) < startDistance);
        Engine.Run(1.5f);
        Assert.Null(Host.Find("number"));
        Assert.Null(Host.Find("coin"));
        Assert.Contains("sound: jinbi", Host.Printed);
    }

    [Fact]
    public void ANumberShowsTheDigitsOfTheScore()
    {
        LoadFishGame(1);
        Number number = Object.Instantiate(ResourcesManager.instance.number);
        // 305 shows as the digits 3, 0 and 5 on the first three digit objects. Every later digit
        // object is turned off.
        number.setNum(305);
        Assert.Equal(new[] { "3", "0", "5" }, number.numberGameObject.Take(3).Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(number.numberGameObject.Skip(3), d => Assert.False(d.activeSelf));
    }

    [Fact]
    public void GoldIsKeptBetweenGamesAndTheComputersComesFromTheStake()
    {
        LoadFishGame(20, 1234);
        Assert.Equal("1234", GoldText("player"));
        Gold computer = Host.Find("computerGold").GetComponent<Gold>();
        // At stake 20, the computer's gold falls between 20000 and 99980. Spending one more than
        // it holds is refused and leaves the text unchanged.
        Assert.InRange(computer.getGoldNum(), 20000, 99980);
        Assert.False(computer.changeGold(-computer.getGoldNum() - 1));
        Assert.Equal(computer.getGoldNum().ToString(), GoldText("computer"));
        // A shot at stake 20 costs 20. Reloading by SceneManager shows 1214, so the spend was
        // saved. Host.Load empties PlayerPrefs, so the gold then starts at 500 again.
        Host.Click(new Vector3(0, 0));
        UnityEngine.SceneManagement.SceneManager.LoadScene("FishGame");
        Engine.Step();
        Assert.Equal("1214", GoldText("player"));

        Host.Load("FishGame");
        Assert.Equal("500", GoldText("player"));
    }

    [Fact]
    public void TheComputerSetsItsGradeFromItsGoldAndFiresAtFish()
    {
        LoadFishGame(1);
        Gold gold = Host.Find("computerGold").GetComponent<Gold>();
        int start = gold.getGoldNum();
        // The computer's starting grade is its gold divided by 1000 in integer division, so 3456
        // gold gives net_3.
        Assert.Equal("net_" + start / 1000, Host.Find("computerCannon").transform.Cast<Transform>().Single().name);
        Engine.Run(5);
        Assert.Contains("sound: otherFire", Host.Printed);
        // Within 5 s the computer has fired and turned, and none of its shots changed the player's
        // gold.
        Assert.NotEqual(0, Host.Find("computerCannon").transform.eulerAngles.z);
        Assert.Equal("500", GoldText("player"));
    }
}
