/*
 * These xUnit tests drive the game's menu, save, leaderboard and floating-UI scripts through a
 * simulated engine and check what those scripts leave behind: opened links, quit requests, label
 * text, saved files and PlayerPrefs, and the alpha and screen position of UI elements. Each test
 * builds its own objects or loads a registered level, advances time with Run or Engine.Frame, and
 * then reads state back. The static helpers at the top keep that setup short. Inactive is the key
 * helper: it lets a test fill a component's fields before the component starts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Menus, saved games, the leaderboard, menu links, the news ticker and the floating UI.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Creates a new GameObject with one component of type T, so a test can get a component in one
    /// line.
    /// </summary>
    static T Add<T>(string name = "Go") where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// The object is made inactive before the component is added and becomes active again only
    /// after set has run. In Unity, a component added to an inactive object does not get Awake or
    /// OnEnable until activation, so its startup code sees the fields the test assigned.
    /// </summary>
    static T Inactive<T>(GameObject go, System.Action<T> set) where T : Component
    {
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Projects every direct child through f and joins the results with "|". For example, two
    /// headline children give "A|B", so one string equality checks both the order and the content.
    /// </summary>
    static string Kids(Transform t, System.Func<Transform, string> f) =>
        string.Join("|", Enumerable.Range(0, t.childCount).Select(i => f(t.GetChild(i))));

    /// <summary>
    /// Both levels are registered before loading, so the level-to-menu transitions in later tests
    /// can resolve. The 0.2 of run time lets the level start before the GameSaver is looked up. The
    /// Persistent call fixes the mode, the enemy type and 3 as the menu choices that saves record.
    /// </summary>
    static GameSaver Level(string mode = "SpWave")
    {
        Engine.RegisterLevel(Scene.Level, () => Scene.SinglePlayerLevel(2));
        Engine.RegisterLevel(Scene.Menu, () => { });
        Scene.Persistent(mode, "Zombies", 3);
        Application.LoadLevel(Scene.Level);
        Run(0.2f);
        return Object.FindObjectOfType<GameSaver>();
    }

    static XmlSaveData[] Saves => SaveGameHandler.Instance.saves.XmlSaveDatas;
    static string SavePath => Path.Combine(Application.persistentDataPath, "Saves.data");
    static Text Popup => Object.FindObjectOfType<Feedback>().message;

    /// <summary>
    /// Reads each listed save slot as "mode enemy time", in display order. This lets tests compare
    /// the slot list with the saveTime values in memory.
    /// </summary>
    static string Slots() => Kids(SaveGameHandler.Instance.RankingScrollRectContent, t =>
    {
        var s = t.GetComponent<SaveSlot>();
        return s.mod.text + " " + s.enemy.text + " " + s.datetime.text;
    });

    /// <summary>Each link handler opens its URL, or only quits when isQuit.</summary>
    [Theory]
    [InlineData("Facebook", "https://social.example/studio-page/")]
    [InlineData("ValdaBex2016", "https://store.example/apps/dev?id=0000000000000000000")]
    [InlineData("Youtube", "https://video.example/channel/studio-channel")]
    [InlineData("Multiplayer", "https://store.example/apps/details?id=com.example.OnlineGame")]
    [InlineData("SinglePlayer", "https://store.example/apps/details?id=com.example.OfflineGame")]
    public void MenuLinkOpensUrlOrQuits(string handler, string url)
    {
        var links = Add<MenuLinks>();
        // Each handler is looked up by name through reflection, so one theory covers all five link
        // methods.
        var call = typeof(MenuLinks).GetMethod(handler);
        call.Invoke(links, null);
        Assert.Equal(new[] { url }, Application.openedUrls);
        Assert.False(Application.quitRequested);
        // With isQuit set, the same handler must request a quit and open nothing more.
        // Assert.Single checks that the list still holds only the URL from the first call.
        links.isQuit = true;
        call.Invoke(links, null);
        Assert.Single(Application.openedUrls);
        Assert.True(Application.quitRequested);
    }

    /// <summary>Hovering tints only this item's material red; leaving sets it white.</summary>
    [Fact]
    public void MenuLinkHoverTint()
    {
        var shared = new Material { color = Color.blue };
        var links = Add<MenuLinks>();
        // Renderer.material copies sharedMaterial the first time it is read and marks the renderer
        // as owner. Setting the hover tint red therefore changes only this renderer's copy, and
        // the shared material must stay blue.
        var renderer = links.gameObject.AddComponent<Renderer>();
        renderer.sharedMaterial = shared;
        links.OnMouseEnter();
        Assert.Equal(Color.red, renderer.material.color);
        Assert.Equal(Color.blue, shared.color);
        links.OnMouseExit();
        Assert.Equal(Color.white, renderer.material.color);
    }

    /// <summary>OpenLinkAndQuit opens the link and quits; QuitAndroid quits.</summary>
    [Fact]
    public void OpenLinkAndQuitAndQuitAndroid()
    {
        Add<OpenLinkAndQuit>().Open("https://a.example/");
        Assert.Equal(new[] { "https://a.example/" }, Application.openedUrls);
        Assert.True(Application.quitRequested);
        // The QuitAndroid half runs after Engine.Reset, apart from the first half.
        Engine.Reset();
        Add<QuitAndroid>().Quit();
        Assert.True(Application.quitRequested);
    }

    /// <summary>ListHandler steps within its numbers and the create menu copies them to ConnectMenu.</summary>
    [Fact]
    public void ListHandlerStepsAndTellsCreateMenu()
    {
        var connect = Add<ConnectMenu>();
        var root = new GameObject("Create");
        // Each list is built inactive under root, with a fresh label and its number set, through
        // the Inactive helper.
        ListHandler List(string name, params int[] numbers) => Inactive<ListHandler>(Scene.Child(root, name), l =>
        {
            l.text = Scene.Label(l.gameObject, "Text", "");
            l.numbers = numbers;
        });
        // Root stays inactive until all three lists are assigned to the create menu. The menu and
        // its lists therefore start together, and the first Shown already reflects their initial
        // copy to ConnectMenu.
        root.SetActive(false);
        var menu = root.AddComponent<SingleplayerCreateMenu>();
        menu.aiToKill = List("Kill", 10, 20, 30);
        menu.matchTimeInSeconds = List("Time", 60, 120);
        menu.numberOfCollectibleObjectsToSpawn = List("Objects", 5);
        root.SetActive(true);
        // Gives the first kill list's label followed by the three values copied into ConnectMenu.
        // The label and ConnectMenu.aiToKill must always match.
        string Shown() => $"{menu.aiToKill.text.text} {connect.aiToKill} {connect.matchTimeInSeconds} {connect.numberOfCollectibleObjectsToSpawn}";
        Assert.Equal("10 10 60 5", Shown());
        // Previous at the first number stays at 10, so stepping is clamped and does not wrap.
        menu.aiToKill.Previous();
        Assert.Equal("10 10 60 5", Shown());
        menu.aiToKill.Next();
        menu.matchTimeInSeconds.Next();
        Assert.Equal("20 20 120 5", Shown());
        // From 20, the first Next reaches 30 and the second stays at 30, the end of the list.
        // Three Previous calls then go 30 → 20 → 10 → 10.
        menu.aiToKill.Next();
        menu.aiToKill.Next();
        Assert.Equal("30 30 120 5", Shown());
        menu.aiToKill.Previous();
        menu.aiToKill.Previous();
        menu.aiToKill.Previous();
        Assert.Equal("10 10 120 5", Shown());
    }

    /// <summary>ListHandlerMaxAi writes its pick to ConnectMenu.maxAi on Awake, enable and each step.</summary>
    [Fact]
    public void ListHandlerMaxAiWritesMaxAi()
    {
        var connect = Add<ConnectMenu>();
        var list = Inactive<ListHandlerMaxAi>(new GameObject("MaxAi"), l =>
        {
            l.text = Scene.Label(l.gameObject, "Text", "");
            l.numbers = new[] { 2, 4, 8 };
            // startIndex 1 selects 4 from {2, 4, 8}, so both the label and maxAi read 4 before any
            // step.
            l.startIndex = 1;
        });
        Assert.Equal("4 4", $"{list.text.text} {connect.maxAi}");
        list.Next();
        list.Next();
        Assert.Equal("8 8", $"{list.text.text} {connect.maxAi}");
        list.Previous();
        list.Previous();
        list.Previous();
        Assert.Equal("2 2", $"{list.text.text} {connect.maxAi}");
        // Overwriting maxAi with 99 and then toggling the object shows that re-enabling writes the
        // current pick, which is 2, back to ConnectMenu.
        connect.maxAi = 99;
        list.gameObject.SetActive(false);
        list.gameObject.SetActive(true);
        Assert.Equal(2, connect.maxAi);
    }

    /// <summary>The leaderboard lists the accounts ordered by the chosen key; an unknown key changes nothing.</summary>
    [Theory]
    [InlineData("TotalKills", "B 9/5/1|A 5/1/9|C 1/9/5")]
    [InlineData("ZombieKills", "C 1/9/5|B 9/5/1|A 5/1/9")]
    [InlineData("HumanKills", "A 5/1/9|C 1/9/5|B 9/5/1")]
    [InlineData("Unknown", "B 9/5/1|A 5/1/9|C 1/9/5")]
    public void LeaderboardOrderedByKey(string key, string expected)
    {
        // Sp, Sp1 and Sp2 are shown as the total, zombie and human kill columns. Each account
        // ranks first in exactly one column, so each key gives a different order.
        AccountService.Register("A", new Dictionary<string, int> { ["Sp"] = 5, ["Sp1"] = 1, ["Sp2"] = 9 });
        AccountService.Register("B", new Dictionary<string, int> { ["Sp"] = 9, ["Sp1"] = 5, ["Sp2"] = 1 });
        AccountService.Register("C", new Dictionary<string, int> { ["Sp"] = 1, ["Sp1"] = 9, ["Sp2"] = 5 });
        Add<Authentication>();
        var slot = Engine.Prefab("Slot").AddComponent<SpRankingSlot>();
        slot.playerName = Scene.Label(slot.gameObject, "Name", "");
        slot.kills = Scene.Label(slot.gameObject, "Kills", "");
        slot.zombieKills = Scene.Label(slot.gameObject, "Zombies", "");
        slot.humanKills = Scene.Label(slot.gameObject, "Humans", "");
        var board = Add<LeaderboardSp>();
        board.RankingSlot = slot.gameObject;
        board.RankingScrollRectContent = Scene.Child(board.gameObject, "Content").transform;
        // Ordering by TotalKills first is what the Unknown case relies on. An unrecognised key
        // leaves this B, A, C order in place. Engine.Frame after each call lets the board rebuild
        // its rows.
        board.OrderBy("TotalKills");
        Engine.Frame(0.02f);
        board.OrderBy(key);
        Engine.Frame(0.02f);
        Assert.Equal(expected, Kids(board.RankingScrollRectContent, t =>
        {
            var s = t.GetComponent<SpRankingSlot>();
            return $"{s.playerName.text} {s.kills.text}/{s.zombieKills.text}/{s.humanKills.text}";
        }));
    }

    /// <summary>SaveGame writes Saves.data after a real second, the PlayerPrefs JSON and the popup.</summary>
    [Fact]
    public void SaveGameWritesFileAndPrefs()
    {
        Level().SaveGame();
        // The file must not exist after 0.9 of run time but must exist after 1.1, which brackets
        // the one-second delay that the test's own summary describes.
        Run(0.9f);
        Assert.False(File.Exists(SavePath));
        Run(0.2f);
        var x = SaveContainer.Load(SavePath).XmlSaveDatas.Single();
        var gun = AmmoDisplay.instance.weaponManager.allWeapons[2].machineGun;
        Assert.Equal($"Singleplayer SpWave Zombies 3 0,11,1 100 {gun.bulletsLeft}/{gun.clips} 0 0",
            $"{x.levelName} {x.spGameMode} {x.enemyType} {x.maxAi} {string.Join(",", x.loadout)} {x.playerHealth} {x.gunOneBullets}/{x.gunOneClips} {x.nadeCount} {x.currentWave}");
        // Waves are stored as a JSON string inside the save, and each wave's Ai entries are JSON
        // strings in turn, so they are parsed in two steps.
        var wave = JsonUtility.FromJson<XmlSaveWavesContainer>(x.waves).xsw.Single();
        var ai = JsonUtility.FromJson<XmlWaveAi>(wave.Ai.Single());
        Assert.Equal("Wave 1 Zombie 2", $"{wave.msg} {ai.prefab} {ai.numberToSpawn}");
        // The PlayerPrefs copy is checked on position and waves, the two fields that need their
        // own serialising, against the file copy.
        var prefs = JsonUtility.FromJson<SaveContainer>(PlayerPrefs.GetString("Saves")).XmlSaveDatas.Single();
        Assert.Equal(x.pos, prefs.pos);
        Assert.Equal(x.waves, prefs.waves);
        Assert.Equal("Game saved successfully!", Popup.text);
    }

    /// <summary>Each mode saves only its own match values.</summary>
    [Theory]
    [InlineData("SpKill a number of zombies", "50 38 0 0 0 -")]
    [InlineData("SpTime", "0 0 300 0 0 -")]
    [InlineData("SpFind Object", "0 0 0 4 1 -")]
    public void SaveGameKeepsModeValues(string mode, string expected)
    {
        Engine.RegisterLevel(Scene.Level, () =>
        {
            // These values are set before the level is built, so every mode starts from the same
            // menu numbers. The expected columns then show which of them each mode keeps.
            ConnectMenu.instance.aiToKill = 50;
            ConnectMenu.instance.matchTimeInSeconds = 300;
            ConnectMenu.instance.numberOfCollectibleObjectsToSpawn = 4;
            Scene.SinglePlayerLevel(2);
        });
        Scene.Persistent(mode, "Zombies", 3);
        Application.LoadLevel(Scene.Level);
        Run(0.1f);
        AiSpawner.Instance.kills = 12;
        // Kill mode saves killRemain as 50 − 12 = 38. Find-object mode counts the one collectible
        // added here as remainingObjects = 1. None of these modes saves waves, which is why "-"
        // appears.
        SinglePlayerGameManager.Instance.activeCollectibleObjects.Add(new GameObject());
        Object.FindObjectOfType<GameSaver>().SaveGame();
        // The save is read from memory without running time, so the in-memory list is updated at
        // once, even though the file is written later.
        var x = Saves.Single();
        Assert.Equal(expected, $"{x.aiToKill} {x.killRemain} {x.matchTimeInSeconds} {x.numberOfCollectibleObjectsToSpawn} {x.remainingObjects} {x.waves ?? "-"}");
    }

    /// <summary>Two saves are listed newest first, in the menu and again from the file at start.</summary>
    [Fact]
    public void SavesListedNewestFirst()
    {
        var saver = Level();
        saver.SaveGame();
        ConnectMenu.instance.gameMode = "SpTime";
        saver.SaveGame();
        Run(1.1f);
        Application.LoadLevel(Scene.Menu);
        Engine.Frame(0.02f);
        // Saves[0] is the older SpWave save and Saves[1] the newer SpTime save, but the slots list
        // the newer one first.
        string expected = $"SpTime Against zombies {Saves[1].saveTime}|SpWave Against zombies {Saves[0].saveTime}";
        Assert.Equal(expected, Slots());
        // After a reset, only the file from Run(1.1f) carries the saves. The same slot string
        // proves that reloading at start keeps the order.
        Engine.Reset();
        Scene.Persistent("SpWave", "Zombies", 3);
        Engine.Frame(0.02f);
        Assert.Equal(expected, Slots());
    }

    /// <summary>A 21st save drops the oldest, in memory and in the file.</summary>
    [Fact]
    public void TwentyOneSavesKeepNewestTwenty()
    {
        var saver = Level();
        for (int i = 1; i <= 21; i++)
        {
            ConnectMenu.instance.gameMode = "M" + i;
            saver.SaveGame();
        }
        Run(1.1f);
        // Range(2, 20) gives M2 to M21. The oldest save, M1, is gone, and storage stays oldest
        // first.
        string expected = string.Join(" ", Enumerable.Range(2, 20).Select(i => "M" + i));
        Assert.Equal(expected, string.Join(" ", Saves.Select(s => s.spGameMode)));
        Assert.Equal(expected, string.Join(" ", SaveContainer.Load(SavePath).XmlSaveDatas.Select(s => s.spGameMode)));
    }

    /// <summary>Loading a save restores the match in the saved level, whose shotguns save their own clips; the menu level removes the Save.</summary>
    [Fact]
    public void LoadSaveRestoresMatch()
    {
        var saver = Level();
        var gw = GameResources.instance.GameWeapons;
        // 60 damage leaves 100 − 60 = 40 HP, which the restored player must report.
        GameObject.FindGameObjectWithTag("Player").GetComponent<SinglePlayerDamage>().DoDamage(60);
        SinglePlayerGameManager.Instance.upgradePoints = 250;
        AiSpawner.Instance.kills = 7;
        AiSpawner.Instance.currentWave = 4;
        AiSpawner.Instance.zombieWaves[0].Ai[0].numberToSpawn = 3;
        ConnectMenu.instance.Loadout = new List<Weapon> { gw[0], gw[11], gw[2], gw[2] };
        saver.SaveGame();
        Run(1.1f);
        Application.LoadLevel(Scene.Menu);
        // Mode and enemy are changed after saving, so the expected SpWave and Zombies prove that
        // loading takes them from the save.
        ConnectMenu.instance.gameMode = "SpTime";
        ConnectMenu.instance.enemyType = "Humans";
        SaveGameHandler.Instance.RankingScrollRectContent.GetChild(0).GetComponent<SaveSlot>().Load(0);
        // The LOADING popup and the level name are checked before any frame passes, so Load
        // switches to Singleplayer at once.
        Assert.Equal("SpWave Zombies LOADING True Singleplayer", $"{ConnectMenu.instance.gameMode} {ConnectMenu.instance.enemyType} {Popup.text} {Popup.gameObject.activeSelf} {Application.loadedLevelName}");
        Engine.Frame(0.02f);
        var spawner = AiSpawner.Instance;
        var guns = AmmoDisplay.instance.weaponManager.allWeapons;
        Assert.Equal("Knife Grenade Shotgun Shotgun", string.Join(" ", guns.Select(w => w.weaponName)));
        Assert.Equal("40 250 7 4 3 2", $"{GameObject.FindGameObjectWithTag("Player").GetComponent<SinglePlayerDamage>().hp} {SinglePlayerGameManager.Instance.upgradePoints} {spawner.kills} {spawner.currentWave} {spawner.aiAlive.Count} {spawner.zombieWaves[0].Ai[0].numberToSpawn}");
        // The two shotguns take loadout slots 2 and 3. Their clip counts 2 and 3 must come back as
        // gunOneClips and gunTwoClips of the newest save.
        guns[2].ShotGun.clips = 2;
        guns[3].ShotGun.clips = 3;
        Object.FindObjectOfType<GameSaver>().SaveGame();
        Assert.Equal("2 3", $"{Saves.Last().gunOneClips} {Saves.Last().gunTwoClips}");
        Application.LoadLevel("Singleplayer menu");
        Engine.Frame(0.02f);
        // Compared with == because Unity objects compare equal to null once destroyed.
        Assert.True(ConnectMenu.instance.GetComponent<Save>() == null);
    }

    /// <summary>A Saves.data that does not parse gives an empty list.</summary>
    [Fact]
    public void BrokenSaveFileGivesEmptyList()
    {
        // The XML is cut off after its opening tags, so parsing fails. The handler must then show
        // no saves and no slots.
        File.WriteAllText(SavePath, "<SaveCollections><Saves>");
        Scene.Persistent("SpWave", "Zombies", 3);
        Engine.Frame(0.02f);
        Assert.Empty(Saves);
        Assert.Equal(0, SaveGameHandler.Instance.RankingScrollRectContent.childCount);
    }

    /// <summary>The news reel shows two headlines, scrolls the top one out and wraps round.</summary>
    [Fact]
    public void NewsReelCycles()
    {
        var prefab = Engine.Prefab("Headline");
        prefab.AddComponent<Text>();
        var go = new GameObject("Reel");
        var grid = go.AddComponent<GridLayoutGroup>();
        Inactive<BBCNewsReel>(go, r =>
        {
            r.news = new[] { "A", "B", "C" };
            r.prefab = prefab;
            // With three headlines and a lifeTime of 1, two are shown at a time, and each cycle
            // drops the top one and adds the next.
            r.lifeTime = 1f;
        });
        string Shown() => Kids(go.transform, t => t.GetComponent<Text>().text);
        Run(0.1f);
        Assert.Equal("A|B", Shown());
        Run(1.2f);
        // Partway through the scroll, the padding top lies between 0 and −50. By 2.3 s it is back
        // at 0 with B and C shown, and by 4.4 s the list has wrapped to C|A.
        Assert.InRange(grid.padding.top, -49, -1);
        Run(1f);
        Assert.Equal("B|C 0", Shown() + " " + grid.padding.top);
        Run(2.1f);
        Assert.Equal("C|A", Shown());
    }
    /// <summary>
    /// Tagging the camera MainCamera lets Camera.main find it. With camera false, no main camera
    /// exists. The anchor sits straight ahead at depth z.
    /// </summary>
    static GameObject Anchor(float z, bool camera = true)
    {
        if (camera)
        {
            Add<Camera>("Cam").gameObject.tag = "MainCamera";
        }
        var anchor = new GameObject("Anchor");
        anchor.transform.position = new Vector3(0f, 0f, z);
        return anchor;
    }

    /// <summary>A floating text follows its anchor on screen, fades, and goes with its anchor.</summary>
    [Fact]
    public void FloatingTextFadesAndDiesWithAnchor()
    {
        var anchor = Anchor(10f);
        var text = Inactive<FloatingText>(Add<Text>("Float").gameObject, f => f.anchorGo = anchor);
        Run(1f);
        // After one second the fade has brought alpha into 0.3–0.4.
        Assert.InRange(text.GetComponent<Text>().color.a, 0.3f, 0.4f);
        // The camera keeps its default placement, and the anchor sits straight ahead at depth 10.
        // WorldToScreenPoint gives x = y = 0 there, so the point lands at (1280/2, 720/2, 10) =
        // (640, 360, 10).
        Assert.Equal(new Vector3(640f, 360f, 10f), text.transform.position);
        Object.Destroy(anchor);
        Run(0.06f);
        Assert.True(text == null);
    }

    /// <summary>A floating text is destroyed once faded below 0.1, or at once with no main camera.</summary>
    [Theory]
    [InlineData(true, 2.2f)]
    [InlineData(false, 0f)]
    public void FloatingTextDiesFadedOrWithoutCamera(bool camera, float alive)
    {
        var anchor = Anchor(10f, camera);
        var text = Inactive<FloatingText>(Add<Text>("Float").gameObject, f => f.anchorGo = anchor);
        // With a camera, the text survives to 2.2 s and is gone 0.1 s later, once alpha has
        // dropped below 0.1. Without one, it lasts no frame past 0.1 s.
        Run(alive);
        Assert.True(text != null);
        Run(0.1f);
        Assert.True(text == null);
    }

    /// <summary>
    /// The anchor needs a collider, and the image needs a CanvasRenderer and one child icon. One
    /// frame after the image starts, it must already sit under the canvas.
    /// </summary>
    static FloatingImage Image(GameObject anchor, bool blocked)
    {
        anchor.AddComponent<BoxCollider>();
        var canvas = Scene.Canvas();
        var go = new GameObject("Image");
        go.AddComponent<CanvasRenderer>();
        Scene.Child(go, "Icon");
        var image = Inactive<FloatingImage>(go, f => { f.anchorGo = anchor; f.DontShowWhenBlocked = blocked; });
        Engine.Frame(0.02f);
        Assert.Equal(canvas.transform, image.transform.parent);
        return image;
    }

    /// <summary>
    /// Reports the CanvasRenderer alpha and whether the first child, the icon, is active. A visible
    /// image gives "255 True".
    /// </summary>
    static string Shown(FloatingImage image) =>
        image.GetComponent<CanvasRenderer>().GetAlpha() + " " + image.transform.GetChild(0).gameObject.activeSelf;

    /// <summary>A floating image is placed over its anchor, hidden off-camera and destroyed with it.</summary>
    [Fact]
    public void FloatingImageHiddenOffCamera()
    {
        var anchor = Anchor(10f);
        var image = Image(anchor, false);
        Assert.Equal("255 True", Shown(image));
        Assert.Equal(new Vector3(640f, 360f, 10f), image.transform.position);
        // At z = −10 the anchor is behind the camera, and WorldToScreenPoint returns a negative
        // depth, so the image reports alpha 0 and hides its icon.
        anchor.transform.position = new Vector3(0f, 0f, -10f);
        Engine.Frame(0.02f);
        Assert.Equal("0 False", Shown(image));
        Object.Destroy(anchor);
        Run(0.06f);
        Assert.True(image == null);
    }

    /// <summary>With DontShowWhenBlocked, a wall between the anchor and the player hides the image.</summary>
    [Theory]
    [InlineData(false, "255 True")]
    [InlineData(true, "0 False")]
    public void FloatingImageHiddenWhenBlocked(bool wall, string expected)
    {
        var room = Add<RoomMultiplayerMenu>("Room");
        // The room menu is disabled so that only its Player reference is used for the
        // line-of-sight check.
        room.enabled = false;
        Add<PhotonView>("Player").gameObject.AddComponent<PlayerNetworkController>();
        room.Player.AddComponent<CharacterController>();
        room.Player.tag = "Player";
        room.Player.transform.position = new Vector3(0f, 0f, -5f);
        Scene.Child(room.Player, "Body").AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
        if (wall)
        {
            var box = Add<BoxCollider>("Wall");
            // The wall stands at z = 5, between the player at z = −5 and the anchor at z = 10. It
            // is wide enough to cross that line.
            box.size = new Vector3(10f, 10f, 0.5f);
            box.transform.position = new Vector3(0f, 0f, 5f);
        }
        Assert.Equal(expected, Shown(Image(Anchor(10f), true)));
    }

    /// <summary>FloatAwayAndDieUI stays put, then rises by its distance and is destroyed.</summary>
    [Fact]
    public void FloatAwayAndDieRisesThenDies()
    {
        var ui = Inactive<FloatAwayAndDieUI>(new GameObject("Ui"), f => f.lifeExpecancyInSeconds = 1f);
        ui.transform.position = new Vector3(100f, 200f, 0f);
        // At 0.9 s the element has not moved. By 2.0 s, y has risen by 5 to 10 while x is
        // unchanged. By 5.2 s it has been destroyed.
        Run(0.9f);
        Assert.Equal(new Vector3(100f, 200f, 0f), ui.transform.position);
        Run(1.1f);
        Assert.Equal(100f, ui.transform.position.x);
        Assert.InRange(ui.transform.position.y, 205f, 210f);
        Run(3.2f);
        Assert.True(ui == null);
    }
}
