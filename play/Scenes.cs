// The host's part: builds each scene as its scene file would hold it (the game's components on
// GameObjects, public fields wired, blank placeholder art), presses UI buttons and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using FishGame;
using SnakeGame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene the host can load by creating GameObjects with the game's components, wiring
/// their public fields and using one-pixel placeholder sprites. Objects passed to Engine.Prefab
/// leave the scene and appear only as copies. Register hands Engine the builder, which Engine.Load
/// runs with Awake held back, so every field is wired before any Awake runs. Press acts as a UI
/// button by reflection over active objects, and Show lists each active object as text.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keys compare without case, so loading "fishgame" builds the FishGame scene.
    /// </summary>
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase)
    {
        ["SplashImage"] = BuildSplashImage,
        ["Enter"] = BuildEnter,
        ["choose"] = BuildChoose,
        ["FishGame"] = BuildFishGame,
        ["SnakeGame"] = BuildSnakeGame,
    };

    public static void Register() => Engine.build = name =>
    {
        // Takes the key's registered spelling, so Show prints "choose" even when "CHOOSE" was
        // asked for.
        string known = scenes.Keys.FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase));
        Console.WriteLine(known == null ? "scene " + name + ": a scene of the larger game, not in this program; loaded empty" : "scene: " + known);
        if (known != null)
            scenes[known]();
        // An unknown name comes back unchanged rather than null, so Engine.scene names it although
        // nothing was built.
        return known ?? name;
    };

    /// <summary>A UI button: calls the public method (with n if it takes a number) on the scene's behaviour that has it.</summary>
    public static void Press(string method, int? n = null)
    {
        // Takes a snapshot because the invoked method may create or destroy objects; objects are
        // tried in creation order, and only the first behaviour with a match is called.
        foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy).ToList())
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
                // Only the parameter count is checked: "press X" needs a public method with no
                // parameters, and "press X 3" needs one with a single parameter.
                if (m != null && m.GetParameters().Length == (n == null ? 0 : 1))
                {
                    // DoNotWrapExceptions lets an exception from the button surface as itself
                    // instead of as a TargetInvocationException.
                    m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, n == null ? null : new object[] { n.Value }, null);
                    return;
                }
            }
        Console.WriteLine("no button " + method + " in this scene");
    }

    /// <summary>The screen as text: the scene, then each active object, its position, its angles if turned, its Text.</summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder("scene " + Engine.scene + "\n");
        foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy))
        {
            Vector3 p = go.transform.position, r = go.transform.eulerAngles;
            s.Append($"  {go.name} ({p.x:F2}, {p.y:F2})");
            // An unturned object shows only its position; the SplashImage logo prints angles (0,
            // 90, 0).
            if (r.x != 0 || r.y != 0 || r.z != 0)
                s.Append($" angles ({r.x:F0}, {r.y:F0}, {r.z:F0})");
            if (go.GetComponent<Text>() != null)
                s.Append(" \"" + go.GetComponent<Text>().text + "\"");
            s.Append('\n');
        }
        return s.ToString();
    }

    /// <summary>
    /// Parents first and then sets the local position, so x and y are relative to the parent when
    /// one is given and are world coordinates otherwise; z is always 0.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, float x, float y, Transform parent = null) where T : Component => Make(name, x, y, parent, typeof(T)).GetComponent<T>();

    static Text Label(string name, float x, float y, string text = "")
    {
        Text label = Add<Text>(name, x, y);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A 1x1 texture carrying the art's name, which the Sprite takes over, so each placeholder can
    /// be told apart by name.
    /// </summary>
    static Sprite Blank(string name) => Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

    static void MakeCamera() => Make("Main Camera", 0, 0, null, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);

    /// <summary>
    /// Each clip gets its own AudioSource child of Sound, and fireworks holds three of them.
    /// </summary>
    static void MakeSound()
    {
        Sound sound = Add<Sound>("Sound", 0, 0);
        AudioSource Source(string name) => Add<AudioSource>(name, 0, 0, sound.transform);
        sound.eat = Source("eat");
        sound.jinbi = Source("jinbi");
        sound.fire = Source("fire");
        sound.otherFire = Source("otherFire");
        sound.fireworks = new[] { Source("fireworks1"), Source("fireworks2"), Source("fireworks3") };
    }

    /// <summary>
    /// The coin becomes a prefab at once, so it never shows in the scene; only its copies do.
    /// </summary>
    static MoveGold MakeCoin() => Engine.Prefab(Make("coin", 0, 0, null, typeof(MoveGold), typeof(SpriteRenderer))).GetComponent<MoveGold>();

    static void BuildSplashImage()
    {
        MakeCamera();
        GameObject logo = Make("logo", 0, 0, null, typeof(RectTransform));
        logo.transform.localEulerAngles = new Vector3(0, 90, 0);
        Add<SplashImageScene>("SplashImage", 0, 0).logo = (RectTransform)logo.transform;
    }

    static void BuildEnter()
    {
        MakeCamera();
        Add<EnterScene>("Enter", 0, 0);
    }

    static void BuildChoose()
    {
        MakeCamera();
        ChooseScene choose = Add<ChooseScene>("choose", 0, 0);
        // Both panels start inactive, so Show leaves them out until something activates them.
        choose.settingPanel = Make("settingPanel", 0, 0);
        choose.payPanel = Make("payPanel", 0, 0);
        choose.settingPanel.SetActive(false);
        choose.payPanel.SetActive(false);
    }

    static void BuildFishGame()
    {
        MakeCamera();
        ResourcesManager resources = Add<ResourcesManager>("ResourcesManager", 0, 0);
        resources.background = Add<SpriteRenderer>("background", 0, 0);
        resources.backgrounds = new[] { Blank("background1"), Blank("background2") };
        // Eleven of each are made, numbered 1 to 11; at i = 10 the bullet texture is registered
        // under "Images/bullet010".
        for (int i = 1; i <= 11; i++)
        {
            Resources.Register("Prefabs/net_" + i, Engine.Prefab(Make("net_" + i, 0, 0, null, typeof(SpriteRenderer))));
            Resources.Register("Images/bullet0" + i, new Texture2D(32, 64) { name = "bullet0" + i });
            // Hit nets are inactive prefabs kept in smokeList in number order, so index 0 holds
            // hitNet_1.
            GameObject hit = Engine.Prefab(Make("hitNet_" + i, 0, 0, null, typeof(Smoke), typeof(SpriteRenderer)));
            hit.SetActive(false);
            resources.smokeList.Add(hit.GetComponent<Smoke>());
        }
        GameObject bullet = Engine.Prefab(Make("bullet", 0, 0, null, typeof(Bullet), typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D)));
        resources.bullet = bullet.GetComponent<Bullet>();
        resources.bullet.spriteRenderer = bullet.GetComponent<SpriteRenderer>();
        resources.bullet.animator = bullet.GetComponent<Animator>();
        bullet.GetComponent<CircleCollider2D>().radius = 0.1f;
        resources.number = Make("number", 0, 0).AddComponent<Number>();
        // Ten blank digit sprites are named 0 to 9, and six digit slots sit 0.3 apart as children;
        // the next lines make the whole number object, children included, a prefab.
        resources.number.numberSprite = Enumerable.Range(0, 10).Select(d => Blank("" + d)).ToArray();
        resources.number.numberGameObject = Enumerable.Range(0, 6).Select(d => Make("digit" + d, 0.3f * d, 0, resources.number.transform, typeof(SpriteRenderer))).ToArray();
        Engine.Prefab(resources.number.gameObject);
        resources.moveGold = MakeCoin();
        MakeSound();
        MakeCannon<PlayerWenpon>("player", -4.6f, -4);
        MakeCannon<AIWenpon>("computer", 4.6f, 4);

        // Each fish sits at local (0, 0) under a marker placed on its path's first control point.
        // The floats after the speeds are x, y pairs, so path1 runs through seven points from
        // (-11, 1) to (11, 0).
        MakePath("path1", new[] { MakeFish(0, 0, Make("x_1", -11, 1).transform) }, new float[] { 2, 3 }, -11, 1, -6, 3, -2, 3, 0, 1, 0, 0, 6, -1, 11, 0);
        MakePath("path2", new[] { MakeFish(0, 0, Make("x_5", 11, -2).transform) }, new float[] { 1.5f }, 11, -2, 5, -3, -5, 0, -11, -2);
        MakePath("path3", new[] { MakeFish(0, 0, Make("x_13", -11, 3).transform) }, new float[0], -11, 3, -3, 4, 3, -1, 11, 3);
        GameObject swarm = Make("x_2", -12, -1);
        swarm.tag = "fishSwarm";
        // Three fish sit under one tagged parent, offset 0, 1 and 2 in x and 0, 0.5 and -0.5 in y;
        // the path moves the parent as a whole.
        MakePath("path4", new[] { MakeFish(0, 0, swarm.transform), MakeFish(1, 0.5f, swarm.transform), MakeFish(2, -0.5f, swarm.transform) }, new float[] { 2 }, -12, -1, -4, -3, 4, 1, 11, -1);
        Add<Scene>("back", 8.5f, -5);
    }

    static void MakeCannon<T>(string name, float y, float goldX) where T : Wenpon
    {
        // The gold panel sits 0.4 nearer the centre than the cannon: y -4.6 gives -4.2, and y 4.6
        // gives 4.2. At y 0, Math.Sign gives 0 and there is no offset.
        Gold gold = Add<Gold>(name + "Gold", goldX, y - 0.4f * Math.Sign(y));
        gold.goldNumText = gold.gameObject.AddComponent<Text>();
        gold.coin = (RectTransform)Make(name + "Coin", -0.5f, 0, gold.transform, typeof(RectTransform)).transform;
        T wenpon = Make(name + "Cannon", 0, y, null, typeof(T), typeof(Animator)).GetComponent<T>();
        wenpon.gold = gold;
    }

    static GameObject MakeFish(float x, float y, Transform parent)
    {
        GameObject fish = Make("fish", x, y, parent, typeof(FishGame.Fish), typeof(Animator), typeof(CircleCollider2D), typeof(SpriteRenderer));
        fish.tag = "fish";
        return fish;
    }

    /// <summary>A Bezier path with its control points (x, y pairs); one fish, or the swarm of the fish given.</summary>
    static void MakePath(string name, GameObject[] fish, float[] speeds, params float[] xy)
    {
        Bezier path = Add<Bezier>(name, 0, 0);
        // Several fish make the path move the first fish's parent, so every fish in a swarm must
        // share that parent.
        path.moveGameObject = fish.Length == 1 ? fish[0] : fish[0].transform.parent.gameObject;
        path.speedArray = speeds;
        // Integer division drops an odd last number, so nine numbers give four points, p0 to p3,
        // as children of the path at (0, 0).
        path.controlPoints = Enumerable.Range(0, xy.Length / 2).Select(i => Make("p" + i, xy[2 * i], xy[2 * i + 1], path.transform).transform).ToArray();
    }

    static void BuildSnakeGame()
    {
        MakeCamera();
        MakeSound();
        Game game = Add<Game>("Game", 0, 0);
        game.physics = Make("physics", 0, 0, game.transform);
        game.gameObject.AddComponent<Flash>();
        Snake snake = Add<Snake>("snake", 0, 0);
        snake.snakeSprite = Add<SpriteRenderer>("head", 0, 0, snake.transform);
        snake.eyes = Add<Eyes>("eyes", 0, 0, snake.transform);
        snake.eyes.leftBlackEye = Make("leftBlackEye", 0.1f, 0.1f, snake.eyes.transform);
        snake.eyes.rightBlackEye = Make("rightBlackEye", 0.1f, -0.1f, snake.eyes.transform);
        snake.eyes.leftBlackEye.transform.localScale = snake.eyes.rightBlackEye.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        snake.headCollision = Add<HeadCollision>("headCollision", 0, 0, snake.transform);
        snake.snakePhysics = Engine.Prefab(Make("body", 0, 0));
        UI ui = Add<UI>("UI", 0, 0);
        ui.snake = snake;
        ui.lengthText = Label("length", -8, 5);
        ui.priceText = Label("price", -6, 5);
        ui.maxLengthText = Label("maxLength", -4, 5);
        ui.speed = Label("speed", -2, 5);
        ui.pauseText = Label("pause", 8, -5, "睡觉");
        ui.fireworks = Engine.Prefab(Make("fireworks", 0, 0, null, typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        ui.sleep = Add<Bubble>("sleep", 0.6f, 0.8f);
        ui.sleep.gameObject.SetActive(false);
        ui.moveGold = MakeCoin();
        // Built active, so after the build its Awake runs, sets MessageBoxPanel.instance and hides
        // the panel until ShowMessage is called.
        MessageBoxPanel box = Add<MessageBoxPanel>("MessageBox", 0, 2);
        box.messageText = box.gameObject.AddComponent<Text>();
    }
}
