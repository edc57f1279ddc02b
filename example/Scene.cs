// The engine's part of the game: builds what the game's scene and prefabs hold, every field wired as
// the inspector would, and passes a player's clicks and the natives' callbacks on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// The panel names that Status reports, in this order, when an object of that name is active in
    /// the hierarchy.
    /// </summary>
    static readonly string[] Panels = { "StartPanel", "ImageStar", "BackPanel", "ShopPanel", "BuyPanel", "ResurfencePanel", "SetPanel", "AdvertisementText", "FCmController" };

    /// <summary>
    /// A null parent makes a root object. The parent is set before the active flag, so an object
    /// made active under an inactive parent still waits for that parent to activate.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// With no sprite name, Image.sprite stays null. Otherwise the sprite is loaded from Resources
    /// under Icon/. The listener hands the handler the clicked Button itself, so one handler can
    /// serve several buttons.
    /// </summary>
    static Button Press(string name, GameObject parent, Action<Button> onClick, string sprite = null)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>().sprite = sprite == null ? null : Resources.Load("Icon/" + sprite, typeof(Sprite)) as Sprite;
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(() => onClick(button));
        return button;
    }

    static List<Image> Digits(string name, GameObject parent)
    {
        // Four inactive Images named NAME0 to NAME3, e.g. Score0 to Score3, each on its own child
        // object.
        return Enumerable.Range(0, 4).Select(i => { var go = Make(name + i, parent, false); return go.AddComponent<Image>(); }).ToList();
    }

    // Builds the scene inactive, wires it, then activates it as a loaded scene is.
    public static GameObject Build()
    {
        // Reset drops the objects, scripts, coroutines and requests of an earlier Build, so each
        // call starts a fresh game.
        Engine.Reset();
        var root = Make("Scene", null, false);
        var canvas = Make("Canvas", root);
        var game = Make("ChengyuText", canvas).AddComponent<ChengyuText>();

        var start = Make("StartPanel", canvas);
        Press("StartGameBtn", start, game.OnClickBtn);
        Press("ShopBtn", start, game.OnClickBtn);
        Press("SetBtn", start, game.OnClickBtn);
        game.StartPanel = start;

        var board = Make("ImageStar", canvas, false);
        game.ImageStar = board;
        // Four labels, Slot0 to Slot3. Status joins their texts as the idiom.
        game.NewChneg = Enumerable.Range(0, 4).Select(i => Label("Slot" + i, board)).ToList();
        game.ChengYuText = Label("ChengYuText", board);
        game.TimeText = Label("TimeText", board, "0");
        game.BtnText = Make("BtnText", board).AddComponent<GridLayoutGroup>();
        game.StopBtn = Press("StopBtn", board, game.OnClickBtn, "kai").gameObject;
        game.SoundBtn = Press("SoundBtn", board, game.OnClickBtn, "shengkai").gameObject;
        Press("BackBtn", board, game.OnClickBtn);
        // All five share one empty array until the game replaces them.
        game.BtnT1 = game.BtnT2 = game.BtnT3 = game.BtnT4 = game.BtnT5 = new char[0];

        game.ScoreText = Label("ScoreText", canvas);
        game.GlodText = Label("GlodText", canvas);
        game.ScoreImage = Digits("Score", canvas);
        game.GlodImage = Digits("Glod", canvas);

        game.backPanel = Make("BackPanel", canvas, false);
        // BackPanel and BuyPanel each get an OkBtn and a NoBtn. Find then needs the parent, as in
        // "click BuyPanel/OkBtn".
        Press("OkBtn", game.backPanel, game.OnClickBtn);
        Press("NoBtn", game.backPanel, game.OnClickBtn);

        game.ShoingPanel = Make("ShopPanel", canvas, false);
        game.ShoingPanel.AddComponent<Shoping>().GoldText = game.GlodText;
        game.BuyPanel = Make("BuyPanel", canvas, false);
        var buy = game.BuyPanel.AddComponent<BuyGoods>();
        buy.MySelf = game.BuyPanel;
        buy.Number = Make("Number", game.BuyPanel).AddComponent<InputField>();
        buy.Icon = Make("Icon", game.BuyPanel).AddComponent<Image>();
        buy.PriceText = Label("PriceText", game.BuyPanel);
        buy.HintText = Label("HintText", game.BuyPanel).gameObject;
        buy.HintText.SetActive(false);
        Press("OkBtn", game.BuyPanel, buy.OnClickBtn);
        Press("NoBtn", game.BuyPanel, buy.OnClickBtn);
        // Item1 costs 2, Item2 costs 5 and Item3 costs 10. Ids start at 1, matching the object
        // names.
        int[] prices = { 2, 5, 10 };
        for (int i = 0; i < prices.Length; i++)
        {
            // Wired without Press, so each item keeps a single Image, which is also its Icon, and
            // its button calls the item's own OnClickBtn with no argument.
            var item = Make("Item" + (i + 1), game.ShoingPanel).AddComponent<GoodsItems>();
            item.Icon = item.gameObject.AddComponent<Image>();
            item.Id = i + 1;
            item.Price = prices[i];
            var button = item.gameObject.AddComponent<Button>();
            button.onClick.AddListener(item.OnClickBtn);
        }

        game.ResurfencePanel = Make("ResurfencePanel", canvas, false);
        // The lambda drops the Button that Press passes, because NewGame takes none.
        Press("NewGameBtn", game.ResurfencePanel, b => game.NewGame());
        game.AdvertisementText = Make("AdvertisementText", canvas, false);
        Press("LookAdBtn", game.AdvertisementText, b => game.LookAdvertising());

        game.SetPanel = Make("SetPanel", canvas, false);
        foreach (string name in new[] { "ChangeNameBtn", "QuitGameBtn", "PrivacyBtn", "CloseBtn" })
            Press(name, game.SetPanel, game.SetOnClickBtn);
        game.SoundSlider = Make("SoundSlider", game.SetPanel).AddComponent<Slider>();
        // Both sliders start full, at 1.
        game.SoundSlider.value = 1;
        game.Sound = Make("Sound", root).AddComponent<AudioSource>();

        var hero = Make("PlayerObj", root, false);
        game.PlayerObj = hero;
        var players = hero.AddComponent<Players>();
        players.BloodSlider = Make("BloodSlider", hero).AddComponent<Slider>();
        players.BloodSlider.value = 1;
        players.source = hero.AddComponent<AudioSource>();
        // The hero's Animator is on the same object as HeroAnimator, which holds it.
        hero.AddComponent<HeroAnimator>().animator = hero.AddComponent<Animator>();
        game.Can = Make("Can", root);

        // Six monsters 30 units from the hero, facing it, and the hero's six strike effects.
        for (int i = 0; i < 6; i++)
        {
            var go = Make("Monster" + i, root);
            double angle = i * Math.PI / 3;
            // Angles step by π/3. For i = 1 this gives x = 30·sin 60° ≈ 25.98 and z = 30·cos 60° =
            // 15, on the horizontal plane.
            go.transform.position = new Vector3((float)Math.Sin(angle) * 30, 0, (float)Math.Cos(angle) * 30);
            go.transform.LookAt(hero.transform.position);
            var monster = go.AddComponent<Monsters>();
            // Status measures each monster's distance from this position, so an untouched monster
            // shows its build distance.
            monster.InitilaPosition = hero.transform.position;
            monster.Effect = Make("Effect", go, false);
            monster.animator = go.AddComponent<Animator>();
            monster.source = go.AddComponent<AudioSource>();
            // A disabled script gets no Start or Update from the engine until something enables
            // it.
            monster.enabled = false;
            game.Monster.Add(go);
            var effect = Make("HeroEffect" + i, root, false);
            effect.AddComponent<HeroEffect>();
            game.Effects.Add(effect);
        }

        RegisterPrefabs();
        foreach (Type script in new[] { typeof(DataManager), typeof(TapDaqManager), typeof(HttpManager), typeof(AdsMain) })
            Make(script.Name, root).AddComponent(script);
        var ads = Make("AdManager_4399", root).AddComponent<AdManager_4399>();
        ads.AppId = "app-1";
        ads.bannerId = "banner-1";
        ads.InterId = "inter-1";
        ads.VideoId = "video-1";
        ads.SplashId = "splash-1";
        // Fixed ids and an InterShowCount of 3, set before activation so they are in place when
        // the script wakes.
        ads.InterShowCount = 3;
        var fcm = Make("FCmController", canvas);
        fcm.AddComponent<Image>();
        fcm.AddComponent<FCmController>();

        // The whole tree is woken here, parents before children, in the order each object's
        // components were added.
        root.SetActive(true);
        return root;
    }

    // The tile that LoadTXT clones, and the pool's bullet.
    static void RegisterPrefabs()
    {
        var tile = new GameObject("Button");
        Resources.Register("Button", tile);
        tile.AddComponent<Image>();
        var choose = tile.AddComponent<ChooseCY>();
        // The tile's Button calls the ChooseCY on the same tile, and Status lists those scripts
        // under BtnText as the tiles.
        tile.AddComponent<Button>().onClick.AddListener(choose.OnClickBtn);
        Make("Text", tile).AddComponent<Text>();
        var bullet = new GameObject("Bullet");
        Resources.Register("Bullet", bullet);
        bullet.AddComponent<Bullet>();
    }

    // An active object by NAME, or PARENT/NAME where two share a name.
    public static GameObject Find(string path)
    {
        // Only the first part is used as the parent name and the last as the object name.
        // "BuyPanel/OkBtn" matches an active OkBtn whose direct parent is named BuyPanel.
        string[] parts = path.Split('/');
        var found = Engine.Objects.Where(o => o.activeInHierarchy && o.name == parts[parts.Length - 1]
            && (parts.Length == 1 || (o.transform.parent != null && o.transform.parent.name == parts[0]))).ToList();
        // Exactly one match is accepted. None, or more than one, gives an ArgumentException, which
        // the command loop reports.
        if (found.Count == 1) return found[0];
        throw new ArgumentException(found.Count == 0 ? "no active " + path : path + " is ambiguous: name its parent, PARENT/" + path);
    }

    /// <summary>
    /// Throws for an object without a Button. A listener's exception is logged by Guard and does
    /// not reach the command loop.
    /// </summary>
    public static void Click(string path)
    {
        var button = Find(path).GetComponent<Button>();
        if (button == null) throw new ArgumentException(path + " is not a button");
        Engine.Guard(button.onClick.Invoke);
    }

    // What native code and SDK callbacks do: a method by name, or an event field of the script.
    public static void Send(string objectName, string method, string arg)
    {
        var go = Find(objectName);
        // Looks at the object's scripts and those of its children. The first with a public field
        // named METHOD has that field cast to UnityEvent and invoked with no argument, so ARG is
        // not used. If there is none, SendMessage gets ARG, which is null when omitted.
        var script = go.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(s => s.GetType().GetField(method) != null);
        if (script != null) ((UnityEvent)script.GetType().GetField(method).GetValue(script)).Invoke();
        else go.SendMessage(method, arg);
    }

    public static string Status()
    {
        var game = ChengyuText.Instance;
        // Checks every live object, so a panel counts as shown if any object of that name is
        // active in the hierarchy.
        var lines = new List<string> { "panels: " + string.Join(", ", Panels.Where(p => Engine.Objects.Any(o => o.name == p && o.activeInHierarchy))) };
        // activeSelf, not activeInHierarchy: the board lines follow ImageStar's own flag.
        if (game.ImageStar.activeSelf)
        {
            lines.Add("idiom: " + string.Join(" ", game.NewChneg.Select(t => t.text)) + "   tiles: " + string.Join(" ", game.BtnText.GetComponentsInChildren<ChooseCY>().Select(c => c.StrText)));
            lines.Add(string.Format("score {0}  time {1}  health {2:F2}", game.Score, game.TimeText.text, game.PlayerObj.GetComponent<Players>().BloodSlider.value));
            // Distinct drops repeated indices in NewMonster. Each entry is the index and its
            // distance from InitilaPosition to one decimal.
            lines.Add("monsters: " + string.Join(", ", game.NewMonster.Distinct().Select(i => "#" + i + " at " + (game.Monster[i].transform.position - game.Monster[i].GetComponent<Monsters>().InitilaPosition).magnitude.ToString("F1"))));
        }
        // An empty gold label is shown as 0.
        lines.Add("gold: " + (game.GlodText.text == "" ? "0" : game.GlodText.text) + "  best score: " + PlayerPrefs.GetInt("Score"));
        var hint = game.BuyPanel.GetComponent<BuyGoods>().HintText;
        // The purchase hint line appears only while the hint is visible.
        if (hint.activeInHierarchy) lines.Add("hint: " + hint.GetComponent<Text>().text);
        return string.Join(Environment.NewLine, lines);
    }
}
