// The start program's scenes, built in code where Unity would load them from assets: every object,
// prefab and resource that the scripts look up, with the field values they read. Art is a blank
// placeholder: materials, meshes, clips and sprites named by what they stand for.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code and records the builders in Engine.scenes by name, so a scene can be
/// loaded by name only after Register has run. Object names matter: other code finds LevelGen,
/// GameCanvas and MinionManager by name, and Host turns material and prop names into map letters.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Calling Register again just writes the same two entries.
        Engine.scenes["underground"] = Underground;
        Engine.scenes["samples"] = Samples;
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local values, so it starts at its parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject UI(string name, Transform parent = null)
    {
        // With no parent the object is made as a prefab, a template to copy; with a parent it is a
        // plain child. Either way it gets a RectTransform, which Host.Screen reads sizes from.
        var go = parent == null ? Engine.NewPrefab(name) : Obj(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    static Material Mat(string name)
    {
        // A material is only a name here, and Host.Screen turns block material names into map
        // letters.
        return new Material { name = name };
    }

    static Mesh[] Meshes(string name)
    {
        // Library fields take arrays of variants, and each gets exactly one.
        return new[] { new Mesh { name = name } };
    }

    static AudioClip[] Clips(string name)
    {
        return new[] { new AudioClip { name = name } };
    }

    static Renderer Render(GameObject go, string material)
    {
        var r = go.AddComponent<Renderer>();
        r.sharedMaterial = Mat(material);
        return r;
    }

    static GameObject Prop(string name)
    {
        // The material carries the prop's own name, and the prefab is entered in the resources
        // under "props/" plus that name for lookup by path.
        var go = Engine.NewPrefab(name);
        Render(go, name);
        Engine.resources["props/" + name] = go;
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static HealthBar Bar(string name, Transform parent)
    {
        // Host.Screen measures health as the foreground's width against the width of 40 set here.
        var go = UI(name, parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(40, 6);
        go.AddComponent<CenterOnTransform>();
        var bar = go.AddComponent<HealthBar>();
        bar.green = Color.green;
        bar.yellow = new Color(1, 1, 0);
        bar.red = Color.red;
        var fgd = UI("fgd", go.transform);
        fgd.AddComponent<Image>();
        // This child's width is what Host.Screen reads as the filled part of the bar.
        bar.fgd = (RectTransform)fgd.transform;
        return bar;
    }

    static T Panel<T>(string name, string text) where T : GamePanel, new()
    {
        // Every panel is made with no parent and is therefore a prefab; its optional text is a
        // child label named "text".
        var go = UI(name);
        if (text != null) Label("text", go.transform, text);
        return go.AddComponent<T>();
    }

    static GameObject BuildButton(string name, Transform parent, BuildMenu.buildMode mode)
    {
        var go = UI(name, parent);
        go.AddComponent<Text>().text = name;
        go.AddComponent<Button>();
        var h = go.AddComponent<HighlightBuildButton>();
        h.BuildMode = mode;
        // The two states must differ, because Host.Screen tells the selected button by comparing
        // its Button colours with this block.
        h.selected = new ColorBlock { normalColor = new Color(1, 0.8f, 0.2f) };
        h.deselected = new ColorBlock { normalColor = Color.white };
        return go;
    }

    static GameObject Actor<T>(string name, spawner.spawntype type, int health) where T : Actor, new()
    {
        var go = Engine.NewPrefab(name);
        Render(go, name);
        // Spawn type and health are set on the prefab, so every copy starts with them.
        var actor = go.AddComponent<T>();
        actor.sType = type;
        actor.health = health;
        return go;
    }

    static GameObject Creature(string name, spawner.spawntype type, int health, int damage)
    {
        var go = Actor<Monster>(name, type, health);
        var m = go.GetComponent<Monster>();
        // Being marked an enemy means MinionManager.inflictDamage reaches this creature only when
        // hurtsEnemies is set.
        m.isEnemy = true;
        m.damage = damage;
        return go;
    }

    static void Spawn(string name, spawner.spawntype type, float interval, GameObject creature)
    {
        // Each spawner sits on a prop of its own name, so Host.Screen shows it as S or B.
        var s = Prop(name).AddComponent<spawner>();
        s.spawnType = type;
        s.spawnInterval = interval;
        s.spawnsCreature = creature;
    }

    static void Underground()
    {
        var camera = Obj("Main Camera");
        camera.transform.position = new Vector3(-2, 6, 2.5f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraControls>();
        Obj("CamController").AddComponent<CamController>();
        Obj("DayLight").AddComponent<Light>();
        foreach (var name in new[] { "DepthMove", "WaveLoop", "CaveLoop" })
            Obj(name).AddComponent<AudioSource>().clip = Clips(name)[0];

        var analytics = Obj("Analytics");
        // The analytics component refers to the GoogleAnalyticsV4 component on the same object.
        analytics.AddComponent<Analytics>().GoogleAnalytics = analytics.AddComponent<GoogleAnalyticsV4>();
        analytics.AddComponent<GoogleAnalyticsHelper>();

        var sounds = Obj("SoundLibrary").AddComponent<SoundLibrary>();
        sounds.click = Clips("click")[0];
        sounds.crumble = Clips("crumble");
        sounds.dig = Clips("dig");
        sounds.drill = Clips("drill");
        sounds.laser = Clips("laser");
        sounds.shot = Clips("shot");
        sounds.spike = Clips("spike");
        Obj("ResourcesManager").AddComponent<ResourcesManager>();
        Obj("StatusIndicator").AddComponent<StatusIndicator>();
        var placer = Obj("buildplacer");
        placer.AddComponent<BuildPlacer>();
        placer.AddComponent<AudioSource>();

        // These material names are the keys Host.Screen looks up, so renaming one changes how a
        // block prints.
        var library = Obj("MaterialLibrary").AddComponent<MaterialLibrary>();
        library.Rock = new[] { Mat("rock") };
        library.RockMeshes = Meshes("rock");
        library.Soil = new[] { Mat("soil") };
        library.SoilMeshes = Meshes("soil");
        library.Clay = Mat("clay");
        library.Iron = Mat("iron");
        library.Gold = new[] { Mat("gold") };
        library.GoldMeshes = Meshes("gold");
        library.Gold2 = new[] { Mat("gold2") };
        library.Gold2Meshes = Meshes("gold2");
        library.Gold3 = Mat("gold3");
        library.Gold3Meshes = Meshes("gold3");
        library.Ruby = Mat("ruby");
        library.RubyMeshes = Meshes("ruby");
        library.Emerald = Mat("emerald");
        library.EmeraldMeshes = Meshes("emerald");
        library.Grass = Mat("grass");
        library.Tarmac = Mat("tarmac");
        library.Track = Mat("track");
        library.Fog = Mat("fog");
        library.StairsUp = Meshes("stairs")[0];

        // Canvases: the screen's UI and the labels that follow world points.
        var ui = Obj("UICanvas");
        // Each canvas object gets its RectTransform before the Canvas that EffectManager keeps a
        // reference to.
        ui.AddComponent<RectTransform>();
        var world = Obj("InGameCanvas");
        world.AddComponent<RectTransform>();
        var effects = Obj("EffectManager").AddComponent<EffectManager>();
        effects.UICanvas = ui.AddComponent<Canvas>();
        effects.InGameCanvas = world.AddComponent<Canvas>();
        effects.dustHitPrefab = Engine.NewPrefab("dusthit");
        effects.dustHitPrefab.AddComponent<AudioSource>();
        effects.skeletonHitPrefab = Engine.NewPrefab("skeletonhit");
        Render(effects.skeletonHitPrefab, "skeletonhit");
        effects.shotPrefab = Engine.NewPrefab("shot");
        effects.shotPrefab.AddComponent<LineRenderer>();
        effects.goldTextPrefab = UI("goldtext");
        effects.goldTextPrefab.AddComponent<Text>();
        effects.goldTextPrefab.AddComponent<CenterOnTransform>();
        effects.goldTextPrefab.AddComponent<MultiCashEffect>();
        effects.depthTextPrefab = UI("depthtext");
        effects.depthTextPrefab.AddComponent<Text>();
        // Made with no parent, the health bar is a prefab and its foreground is a child of it.
        effects.healthBarPrefab = Bar("healthbar", null).gameObject;
        var timer = UI("spawntimer");
        timer.AddComponent<Text>();
        timer.AddComponent<CenterOnTransform>();
        timer.AddComponent<SpawnCountdown>();
        // The countdown prefab is found under this resource path.
        Engine.resources["effect/spawntimer"] = timer;

        // Props and the creatures that their spawners make.
        foreach (var name in new[] { "stairs", "stairsdown", "shack", "home_sm", "home", "tree", "tree2", "grass", "roadtrack" })
            Prop(name);
        // The prop names above are also keys in Host's Signs. The dock spawns villagers with an
        // interval of 0 and no creature prefab.
        Spawn("dock", spawner.spawntype.villager, 0, null);
        // Graves spawn every 20 and bosses every 30, in whatever unit spawner counts. Health and
        // damage rise from the skeleton at (5, 1) to the urgthuggot at (80, 5).
        Spawn("gravespawn", spawner.spawntype.skeleton, 20, Creature("skeleton", spawner.spawntype.skeleton, 5, 1));
        Spawn("hellspawn", spawner.spawntype.imp, 20, Creature("imp", spawner.spawntype.imp, 8, 1));
        Spawn("cultspawn", spawner.spawntype.oldone, 20, Creature("oldone", spawner.spawntype.oldone, 12, 2));
        Spawn("graveboss", spawner.spawntype.skellington, 30, Creature("skellington", spawner.spawntype.skellington, 30, 3));
        Spawn("hellboss", spawner.spawntype.bubba, 30, Creature("bubba", spawner.spawntype.bubba, 50, 4));
        // MinionManager turns an urgthuggot's death into victory.
        Spawn("cultboss", spawner.spawntype.urgthuggot, 30, Creature("urgthuggot", spawner.spawntype.urgthuggot, 80, 5));

        // Actors.
        var manager = Obj("MinionManager").AddComponent<MinionManager>();
        // Minions carry the villager spawn type, so MinionManager's population count of that type
        // includes them.
        manager.minionPrefab = Actor<Minion>("minion", spawner.spawntype.villager, 10);
        manager.minionPrefab.AddComponent<Light>();
        manager.minionPrefab.AddComponent<AudioSource>();
        manager.nextVillager = Actor<Villager>("villager", spawner.spawntype.villager, 5);
        manager.spiketrapPrefab = Engine.NewPrefab("spiketrap");
        manager.spiketrapPrefab.AddComponent<AudioSource>();
        var trap = manager.spiketrapPrefab.AddComponent<spiketrap>();
        // The trap's parts are children of the prefab: a base, and a group that holds two spikes,
        // each with its own renderer.
        trap.trapbase = Obj("trapbase", manager.spiketrapPrefab.transform);
        Render(trap.trapbase, "trapbase");
        trap.spikegroup = Obj("spikegroup", manager.spiketrapPrefab.transform);
        trap.spikes = new[] { Obj("spike", trap.spikegroup.transform), Obj("spike", trap.spikegroup.transform) };
        foreach (var spike in trap.spikes) Render(spike, "spike");
        manager.sentrygunPrefab = Engine.NewPrefab("sentrygun");
        Render(manager.sentrygunPrefab, "sentrybase");
        manager.sentrygunPrefab.AddComponent<AudioSource>();
        var sentry = manager.sentrygunPrefab.AddComponent<sentrygun>();
        sentry.gunSwivel = Obj("gunswivel", manager.sentrygunPrefab.transform);
        Render(sentry.gunSwivel, "gun");
        // Three minions start at the dungeon entrance. A tick interval of 0.1 at the host's 1/30
        // second frames gives about one tick every three frames.
        manager.startingMinions = 3;
        manager.tickInterval = 0.1f;

        // The map.
        var level = Obj("LevelGen").AddComponent<LevelGen>();
        var block = Engine.NewPrefab("block");
        block.AddComponent<Collider>();
        var model = Render(block, "soil");
        var mesh = block.AddComponent<MeshFilter>();
        // The block prefab keeps references to its own renderer and mesh filter, and Host.Screen
        // reads the material name off that renderer.
        level.BlockPrefab = block.AddComponent<DiggableBlock>();
        level.BlockPrefab.blockModel = model;
        level.BlockPrefab.blockMesh = mesh;
        level.ground = Obj("ground");
        // The ground sits on layer 8, with a 100 by 100 collider centred at (9.5, 9.5) one unit
        // below.
        level.ground.layer = 8;
        level.ground.transform.position = new Vector3(9.5f, -1, 9.5f);
        level.ground.AddComponent<Collider>().size = new Vector3(100, 1, 100);
        Render(level.ground, "ground");
        level.skyColor = new Color(0.5f, 0.7f, 1);
        level.earthColor = new Color(0.3f, 0.2f, 0.1f);
        level.grassColor = new Color(0.3f, 0.6f, 0.2f);

        // Scenery: the sea around the map, gulls, decorations, the underground light.
        var water = Engine.NewPrefab("Water");
        // The water prefab is also stored as a resource named Water.
        Render(water, "sea");
        water.AddComponent<Water>().SeaColor = new Color(0.1f, 0.3f, 0.6f);
        Engine.resources["Water"] = water;
        // Only squares one step outside the map are kept, forming a ring around it; a map 4
        // squares wide would get 6 by 6 minus 4 by 4, which is 20 water tiles. The map size read
        // is the one on the freshly added LevelGen.
        for (int i = -1; i <= level.mapSize; i++)
            for (int j = -1; j <= level.mapSize; j++)
                if (i < 0 || j < 0 || i == level.mapSize || j == level.mapSize)
                {
                    var w = Object.Instantiate(water).GetComponent<Water>();
                    w.x = i;
                    w.y = j;
                }
        var gulls = Obj("Gulls");
        gulls.transform.position = new Vector3(9.5f, 3, 9.5f);
        var gullEffect = gulls.AddComponent<GullEffect>();
        gullEffect.gullPrefab = Engine.NewPrefab("gull");
        Render(gullEffect.gullPrefab, "gull");
        gullEffect.gullCount = 3;
        var boat = Obj("boat");
        boat.transform.position = new Vector3(9, -1, -2);
        Render(boat, "boat");
        // Decorations carry a depth: the boat 0 and the crystal 1.
        boat.AddComponent<Decoration>().depth = 0;
        var crystal = Obj("crystal");
        crystal.transform.position = new Vector3(10, 0, 12);
        Render(crystal, "crystal");
        crystal.AddComponent<Decoration>().depth = 1;
        crystal.AddComponent<slowrotate>();
        Obj("MouseLight").AddComponent<FollowMouse>().gameObject.AddComponent<Light>();

        // The UI: gold counter and the canvas of panels.
        Label("GoldCounter", ui.transform, "0").gameObject.AddComponent<GoldCounter>();
        // Host finds this object by the name GameCanvas, for Press and for Screen.
        var canvasObject = UI("GameCanvas", ui.transform);
        canvasObject.AddComponent<AudioSource>();
        var canvas = canvasObject.AddComponent<GameCanvas>();

        var main = Panel<MainPanel>("MainPanel", null);
        main.progressBar = Bar("progress", main.transform);
        main.goalText = Label("goal", main.transform, "");
        var upgrade = Panel<UpgradePanel>("UpgradePanel", null);
        upgrade.mainGamePanel = main;
        upgrade.title = Label("title", upgrade.transform, "");
        upgrade.effect = Label("effect", upgrade.transform, "");
        upgrade.itemImage = UI("picture", upgrade.transform).AddComponent<Image>();
        // There are four sprites, one per pick level as in MinionManager: 0 none, 1 pick, 2 drill,
        // 3 laser.
        upgrade.itemSprites = new Sprite[4];
        string[] picks = { "none", "pick", "drill", "laser" };
        for (int i = 0; i < picks.Length; i++) upgrade.itemSprites[i] = new Sprite { name = picks[i] };
        var build = Panel<BuildMenuPanel>("BuildMenuPanel", null);
        build.mainPanel = main;
        build.upgradePanel = upgrade;
        // Surface buttons build homes, roads and trees; underground buttons build traps and
        // sentries.
        build.surfaceButtons = new[] { BuildButton("house", build.transform, BuildMenu.buildMode.HOME), BuildButton("road", build.transform, BuildMenu.buildMode.ROADTRACK), BuildButton("tree", build.transform, BuildMenu.buildMode.TREE) };
        build.undergroundButtons = new[] { BuildButton("spiketrap", build.transform, BuildMenu.buildMode.SPIKETRAP), BuildButton("sentry", build.transform, BuildMenu.buildMode.SENTRY) };
        build.progressBar = Bar("progress", build.transform);
        build.goalText = Label("goal", build.transform, "");
        Label("upgradecost", build.transform, "").gameObject.AddComponent<UpgradeCost>();
        var menu = Panel<MainMenuPanel>("MainMenuPanel", "Menu");
        menu.backToGame = main;
        main.buildMenu = build;
        main.mainMenuPanel = menu;
        main.upgradePanel = upgrade;

        var win = Panel<YouWinPanel>("YouWinPanel", "You win! The deepest boss is dead.");
        win.gamePanel = main;
        win.soon2 = Label("soon2", win.transform, "Soon");
        win.soon3 = Label("soon3", win.transform, "Soon");
        // Both "Soon" labels start disabled, so Host.Screen leaves them out until something
        // enables them.
        win.soon2.enabled = win.soon3.enabled = false;
        win.lock2 = UI("lock2", win.transform).AddComponent<Image>();
        win.lock3 = UI("lock3", win.transform).AddComponent<Image>();
        canvas.youWin = win;
        canvas.youLose = Panel<YouLosePanel>("YouLosePanel", "Every minion and villager is gone.");
        var popup = Panel<TutorialPanelGeneric>("NewMonsterPopup", "A new monster has come out of its grave!");
        popup.nextTutorial = main;
        canvas.newMonsterPopup = popup;

        // The tutorial, from its last panel back to its first.
        var end = Panel<TutorialPanelGeneric>("TutorialEnd", "Monsters come from the graves below. Build traps and sentries.");
        // The tutorial is built from its end backwards, so each panel's next one already exists.
        // It plays as welcome, digging, gold, building, villager, end and then the main panel.
        end.nextTutorial = main;
        var follow = Panel<TutorialFocusOnActor>("TutorialVillager", "Homes bring villagers.");
        follow.searchFor = spawner.spawntype.villager;
        follow.nextTutorial = end;
        var building = Panel<TutorialBuilding>("TutorialBuilding", "Tap the marked squares to build a home and a tree.");
        building.gameObject.AddComponent<TutorialFocusOnBuildIndicator>();
        building.nextTutorial = follow;
        building.buildHereIndicatorPrefab = UI("buildhere");
        building.buildHereIndicatorPrefab.AddComponent<CenterOnTransform>();
        building.buildHereIndicatorPrefab.AddComponent<BuildHereIndicator>();
        // Each position pairs with the tile type at the same index: a home at (9, 19) and a tree
        // at (8, 19), both on depth 0.
        building.buildPositions = new[] { new Vector2(9, 19), new Vector2(8, 19) };
        building.buildTypes = new[] { Tile.tileType.HOME, Tile.tileType.TREE };
        building.depth = 0;
        var gold = Panel<TutorialTextPanel>("TutorialGold", null);
        gold.bodyText = Label("text", gold.transform, "Well done. Gold pays for buildings.");
        gold.nextTutorial = building;
        var digging = Panel<TutorialDigging>("TutorialDigging", "Tap gold blocks to mark them. Minions dig them out.");
        digging.nextTutorial = gold;
        digging.digHereIndicatorPrefab = UI("dighere");
        digging.digHereIndicatorPrefab.AddComponent<CenterOnTransform>();
        digging.digHereIndicatorPrefab.AddComponent<DigIndicator>();
        Label("marker", digging.digHereIndicatorPrefab.transform, "dig here");
        digging.progressBar = Bar("progress", digging.transform);
        // The digging step asks for 50 gold.
        digging.goldRequired = 50;
        var welcome = Panel<TutorialTextPanel>("TutorialWelcome", null);
        welcome.bodyText = Label("text", welcome.transform, "Welcome. Your minions dig where you mark.");
        welcome.nextTutorial = digging;
        canvas.startPanel = welcome;
    }

    static void Samples()
    {
        // There is no LevelGen in this scene, so Host.Screen lists renderers instead of drawing a
        // map.
        Obj("Main Camera").AddComponent<Camera>();
        Render(Obj("MoveSample"), "cube").gameObject.AddComponent<MoveSample>();
        Render(Obj("RotateSample"), "cube").gameObject.AddComponent<RotateSample>();
        Obj("SampleInfo").AddComponent<SampleInfo>();
    }
}
