using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, played through the start program's scene.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// This is a property, not a stored field, so it reads MinionManager.instance afresh each time
    /// and follows whichever scene is loaded, including after Restart or BackToIslandMenu reloads
    /// it.
    /// </summary>
    static MinionManager Minions { get { return MinionManager.instance; } }

    [Fact]
    public void StartingAGameGeneratesTheMapAndPutsTheMinionsAtTheEntrance()
    {
        Start();
        // The map is expected to be 20 by 20 with 16 depths, so the deepest is depth 15, where the
        // win test places its boss.
        Assert.Equal(new[] { 20, 20, 16 }, new[] { Level.fullmap.GetLength(0), Level.fullmap.GetLength(1), Level.fullmap.GetLength(2) });
        Tile entrance = Level.dungeonEntrance;
        // The entrance sits at x 10, y 19 on the surface. Later tests build a home beside it at
        // (9,19) and a tree at (8,19).
        Assert.Equal(new[] { 10, 19, 0 }, new[] { entrance.x, entrance.y, entrance.depth });
        Assert.Equal("dock(Clone)", Level.GetDiggableBlock(10, 19).prop.name);
        Assert.Equal(Tile.tileType.STAIRSDOWN, Level.GetTile(10, 10, 0).tType);
        Assert.Equal(Tile.tileType.STAIRS, Level.GetTile(10, 10, 1).tType);
        Assert.Contains("Depth: 0", Texts());
        // The entrance map scores the entrance itself 0. The gold test treats a score under 10000
        // as a square that can be reached from the entrance.
        Assert.Equal(0, Level.entranceMap.heatScore[10, 19, 0]);
        var minions = Minions.findActorsOfType(spawner.spawntype.villager);
        Assert.Equal(3, minions.Count);
        // All three starting villagers stand on the entrance tile, checked by reference rather
        // than by coordinates.
        Assert.All(minions, m => Assert.Same(entrance, m.currentTile));
        // The game opens on the tutorial's first panel, so other tests call ToMainPanel before
        // pressing main-panel buttons.
        Assert.Equal("TutorialWelcome", Panel.name);
    }

    [Fact]
    public void TappingADiscoveredBlockInDigModeTogglesItsMark()
    {
        Start();
        ToDepth(1);
        // After a second at depth 1, discovery has spread, as the gold test checks, so First finds
        // a discovered soil square under seed 1.
        host.Wait(1);
        Tile soil = Tiles(1, t => t.tType == Tile.tileType.SOIL && t.discovered).First();
        host.Tap(soil.x, soil.y);
        Assert.True(soil.markedForDig);
        // Marking sets the dig map's score at that square to 0, and unmarking puts it back to
        // 10000. Both happen within the tap itself, with no frame run in between.
        Assert.Equal(0, Level.digMap.heatScore[soil.x, soil.y, 1]);
        Assert.Equal("click", GameObject.Find("buildplacer").GetComponent<AudioSource>().played.Last().name);
        host.Wait(0.3f);
        Assert.Equal(0.1, Level.GetDiggableBlock(soil.x, soil.y).blockModel.material.GetColor("_EmissionColor").r, 3);
        Assert.Equal(0, Level.GetDiggableBlock(soil.x, soil.y).transform.position.y, 3);
        host.Tap(soil.x, soil.y);
        Assert.False(soil.markedForDig);
        Assert.Equal(10000, Level.digMap.heatScore[soil.x, soil.y, 1]);
    }

    [Fact]
    public void MinionsDigOutAMarkedGoldBlockAndCollectItsValue()
    {
        Start();
        ToDepth(1);
        // The count is taken before the wait so that the test can show discovery growing on its
        // own at depth 1.
        int seen = Tiles(1, t => t.discovered).Count;
        host.Wait(1);
        Assert.True(Tiles(1, t => t.discovered).Count > seen);
        // Picks a discovered gold square with at least one neighbour whose entrance score is under
        // 10000. Null neighbours are skipped, and First throws if seed 1 gave no such square.
        Tile gold = Tiles(1, t => t.tType == Tile.tileType.GOLD && t.discovered
            && t.getNeighbours().Any(n => n != null && Level.entranceMap.heatScore[n.x, n.y, n.depth] < 10000)).First();
        host.Tap(gold.x, gold.y);
        // Until gives the minions up to 60 seconds of frames to dig the block out.
        Assert.True(Until(() => gold.tType == Tile.tileType.EMPTY, 60));
        // Gold must equal the block's value exactly, so the count starts at 0 in this scene and
        // this block is the only income in the meantime.
        Assert.Equal(gold.value, Gold);
        Assert.Contains(Host.All<MultiCashEffect>(), e => e.GetComponent<Text>().text == gold.value.ToString());
        Assert.Contains(Engine.sceneObjects, go => go.name == "dusthit(Clone)");
        Assert.Equal("crumble", GameObject.Find("buildplacer").GetComponent<AudioSource>().played.Last().name);
        Assert.Contains(Host.All<Minion>(), m => m.GetComponent<AudioSource>().played.Any(c => c.name == "dig"));
        Assert.False(Level.GetDiggableBlock(gold.x, gold.y).blockModel.enabled);
        // Opening the block is expected to discover each of its non-null neighbours within half a
        // second.
        Assert.True(Until(() => gold.getNeighbours().All(n => n == null || n.discovered), 0.5f));
    }

    [Fact]
    public void ScrollingAndThePanelButtonsShowAnotherDepth()
    {
        Start();
        // A villager is taken at depth 0 so the test can check that it is hidden while depth 1 is
        // shown and visible again back at depth 0.
        Actor minion = Minions.findActorsOfType(spawner.spawntype.villager)[0];
        // Scroll(-1) goes one depth down, the same sign ToDepth uses: from depth 0 to 1 it passes
        // 0 - 1 = -1.
        host.Scroll(-1);
        Assert.Equal(1, Level.currentDepth);
        Assert.Contains("Depth: 1", Texts());
        Assert.Equal("stairs(Clone)", Level.GetDiggableBlock(10, 10).prop.name);
        Assert.Equal(0.5f, GameObject.Find("DayLight").GetComponent<Light>().intensity);
        Assert.Equal(Level.earthColor, Level.ground.GetComponent<Renderer>().material.color);
        Assert.Equal(0.5f, CamController.instance.yoffset);
        // Both the scroll and the first visit to depth 1 are logged as game events.
        Assert.True(Logged("game/scrolled_to_1") && Logged("game/explored_1"));
        Assert.False(minion.GetComponent<Renderer>().enabled);
        Assert.All(Host.All<Water>(), w => Assert.False(w.GetComponent<Renderer>().enabled));
        Assert.True(GameObject.Find("crystal").GetComponent<Renderer>().enabled);
        Assert.False(GameObject.Find("boat").GetComponent<Renderer>().enabled);
        host.Wait(0.5f);
        // The two ambient loops are compared after half a second, by which time the cave loop must
        // be the louder.
        Assert.True(GameObject.Find("CaveLoop").GetComponent<AudioSource>().volume > GameObject.Find("WaveLoop").GetComponent<AudioSource>().volume);
        // ToMainPanel leaves the tutorial so that goUp and goDown are pressed on the main panel.
        ToMainPanel();
        host.Press("goUp");
        Assert.Equal(0, Level.currentDepth);
        Assert.True(minion.GetComponent<Renderer>().enabled);
        // Two presses from depth 0 must land on depth 2, one depth per press.
        host.Press("goDown");
        host.Press("goDown");
        Assert.Equal(2, Level.currentDepth);
    }

    [Fact]
    public void TheBuildMenuSpendsGoldOnAConstruction()
    {
        Start();
        ToMainPanel();
        host.Press("openBuildMenu");
        host.Press("road");
        Assert.Equal(BuildMenu.buildMode.ROADTRACK, BuildMenu.currentMode);
        // With 30 gold collected, building one road leaves 25, so a road costs 5.
        ResourcesManager.instance.collect(30);
        Tile square = Level.GetTile(3, 0, 0);
        host.Tap(3, 0);
        Assert.Equal(Tile.tileType.ROADTRACK, square.tType);
        Assert.Equal("roadtrack(Clone)", Level.GetDiggableBlock(3, 0).prop.name);
        Assert.Equal(25, Gold);
        Assert.Contains("5", Texts());
        Assert.True(Logged("build/road"));
        // Pressing the selected build button again returns to dig mode.
        host.Press("road");
        Assert.Equal(BuildMenu.buildMode.DIG, BuildMenu.currentMode);
        host.Press("exitBuildMenu");
        // Once the menu is closed and the view moves to depth 1, the build menu must offer only
        // the spike trap and the sentry, in that order.
        host.Scroll(-1);
        host.Press("openBuildMenu");
        Assert.Equal(new[] { "spiketrap", "sentry" }, Host.All<HighlightBuildButton>().Select(b => b.name));
    }

    [Fact]
    public void HomesBringVillagersAndRiseNearTheEntranceAndTrees()
    {
        Start();
        ToMainPanel();
        host.Press("openBuildMenu");
        host.Press("house");
        ResourcesManager.instance.collect(40);
        // The three squares on row 18 from x 8 to 10 are emptied before the home is placed at
        // (9,19), beside the entrance at (10,19).
        for (int x = 8; x <= 10; x++) Level.GetTile(x, 18, 0).tType = Tile.tileType.EMPTY;
        Tile home = Level.GetTile(9, 19, 0);
        host.Tap(9, 19);
        Assert.Equal(Tile.tileType.HOME, home.tType);
        // A lone home is expected to have value 2, bring two villagers and give 3 town points.
        Assert.Equal(2, home.value);
        Assert.Equal("home_sm(Clone)", Level.GetDiggableBlock(9, 19).prop.name);
        Assert.Equal(2, Host.All<Villager>().Count);
        Assert.Equal(3f, StatusIndicator.instance.townPoints);
        host.Press("tree");
        // A tree beside the home raises the home's value to 3 and swaps in the larger home prefab.
        // It also brings a third villager and lifts town points from 3 to 8.
        host.Tap(8, 19);
        Assert.Equal(3, home.value);
        Assert.Equal("home(Clone)", Level.GetDiggableBlock(9, 19).prop.name);
        Assert.Equal(3, Host.All<Villager>().Count);
        Assert.Equal(8f, StatusIndicator.instance.townPoints);
        var walker = Host.All<Villager>()[0];
        // A villager must walk off the home within 3 seconds.
        Assert.True(Until(() => walker.currentTile != home, 3));
    }

    [Fact]
    public void DiscoveredGravesCountDownAndSpawnMonstersThatHurtWhomTheyMeet()
    {
        Start();
        ToMainPanel();
        // Single throws unless seed 1 gives exactly one grave worth 60 at depth 2. The test then
        // marks that grave discovered and lowers its value to 23.
        Tile grave = Tiles(2, t => t.tType == Tile.tileType.GRAVE && t.value == 60).Single();
        grave.discovered = true;
        grave.value = 23;
        ToDepth(2);
        host.Wait(1);
        var countdown = Host.All<SpawnCountdown>().Single(c => c.target.currentTile == grave);
        // The countdown shows the grave's current value modulo 20, read after the wait; a value of
        // 23 would show 3.
        Assert.Equal((grave.value % 20).ToString(), countdown.GetComponent<Text>().text);
        // Allows up to 4 seconds for exactly one skeleton to appear.
        Assert.True(Until(() => Minions.findActorsOfType(spawner.spawntype.skeleton).Count == 1, 4));
        Actor skeleton = Minions.findActorsOfType(spawner.spawntype.skeleton)[0];
        // The villager is placed on the skeleton's own square, so the two meet at once.
        var villager = Place(Minions.nextVillager, skeleton.currentTile);
        host.Frames(1);
        Assert.Equal("NewMonsterPopup", Panel.name);
        Assert.Contains(Host.All<HealthBar>(), b => b.GetComponent<CenterOnTransform>().target == skeleton.transform);
        Assert.True(Until(() => villager.health < 5, 1));
        // Villager health starts at 5, and the first hit takes 1.
        Assert.Equal(4, villager.health);
    }

    [Fact]
    public void ASpikeTrapSpringsOnAMonsterWalkingHomeThenRearms()
    {
        Start();
        // The corridor runs from x 2 to 8 on row 3, with the home at x 8 and the trap at x 5. A
        // skeleton placed at x 3 therefore crosses the trap on its way home.
        DefendedCorridor(8, 5, Tile.tileType.SPIKETRAP);
        var trap = Host.All<spiketrap>().Single();
        host.Wait(2.5f);
        Actor skeleton = Place(Creature("gravespawn"), Level.GetTile(3, 3, 1));
        Assert.True(Until(() => skeleton.health < 5, 3));
        // The spikes take 2 of the skeleton's 5 health while it stands at x 5, and the trap's
        // counter resets to its interval.
        Assert.Equal(3, skeleton.health);
        Assert.Equal(5, skeleton.x);
        Assert.Equal(trap.trapInterval, trap.ticksToTrap);
        Assert.Equal("spike", trap.GetComponent<AudioSource>().played.Last().name);
        // The skeleton reaches the home at x 8 and waits a second there, and its health must still
        // be 3, so the trap it passed hits nothing further.
        Assert.True(Until(() => skeleton.x == 8, 3));
        host.Wait(1);
        Assert.Equal(3, skeleton.health);
        Assert.Equal(8, skeleton.x);
    }

    [Fact]
    public void ASentryTurnsAndShootsAMonsterInItsLineDead()
    {
        Start();
        // This time the home is at x 2 and the sentry at x 8, and the skeleton starts between them
        // at x 5.
        DefendedCorridor(2, 8, Tile.tileType.SENTRY);
        var sentry = Host.All<sentrygun>().Single();
        Actor skeleton = Place(Creature("gravespawn"), Level.GetTile(5, 3, 1));
        // Allows up to 4 seconds for the sentry to kill the skeleton.
        Assert.True(Until(() => skeleton == null, 4));
        Assert.DoesNotContain(skeleton, Minions.findActorsOfType(spawner.spawntype.skeleton));
        Assert.Equal(6, sentry.targetDirection);
        Assert.Contains(Engine.sceneObjects, go => go.name == "shot(Clone)");
        Assert.Equal("shot", sentry.GetComponent<AudioSource>().played.Last().name);
        // After firing, the sentry's fire timer is back at ticksPerFire.
        Assert.Equal(sentry.ticksPerFire, sentry.fireTimer);
        host.Wait(0.3f);
        Assert.Equal(180f, sentry.gunSwivel.transform.localRotation.eulerAngles.y);
    }

    [Fact]
    public void ReachingThePopulationOpensTheUpgradeToTheNextPick()
    {
        Start();
        ToMainPanel();
        host.Wait(0.2f);
        // The three starting villagers plus the five spawned next make 8, the first goal.
        Assert.Contains("Reach population 8", Texts());
        for (int i = 0; i < 5; i++) Minions.spawnVillager(Level.dungeonEntrance);
        Assert.True(Until(() => Panel is UpgradePanel, 1));
        host.Frames(1);
        // The drill is upgrade level 2, with pick strength 4 and pick speed 2.
        Assert.Equal(2, Minions.upgradeLevel);
        Assert.Contains("Unlocked Drill", Texts());
        Assert.Equal("drill", ((UpgradePanel)Panel).itemImage.sprite.name);
        Assert.Equal(new[] { 4, 2 }, new[] { Minion.pickStrength, Minion.pickSpeed });
        var minion = Host.All<Minion>()[0];
        // Calling dig directly checks that the minion's dig sound is now the drill.
        minion.dig(minion.y > 0 ? 0 : 4);
        Assert.Equal("drill", minion.GetComponent<AudioSource>().played.Last().name);
        host.Press("unlockPickUpgrade");
        Assert.Contains("Reach population 16", Texts());
        // Eight more villagers make 16, the next goal, which unlocks the laser.
        for (int i = 0; i < 8; i++) Minions.spawnVillager(Level.dungeonEntrance);
        Assert.True(Until(() => Panel is UpgradePanel, 1));
        host.Frames(1);
        Assert.Contains("Unlocked Laser", Texts());
        host.Press("unlockPickUpgrade");
        // After the laser, no further goal is shown and the progress bar is hidden.
        Assert.False(((MainPanel)Panel).progressBar.gameObject.activeSelf);
        Assert.DoesNotContain(Texts(), t => t.StartsWith("Reach population"));
    }

    [Fact]
    public void KillingTheDeepestBossShowsTheWinPanel()
    {
        Start();
        ToMainPanel();
        // The boss goes on the first walkable square of depth 15, the deepest, and 1000 damage
        // kills it.
        Actor boss = Place(Creature("cultboss"), Tiles(15, t => t.walkable).First());
        Minions.inflictDamage(boss.currentTile, 1000, false, true);
        host.Frames(1);
        Assert.Equal("YouWinPanel", Panel.name);
        host.Press("AttemptPurchaseIslandTwo");
        var win = (YouWinPanel)Panel;
        // Pressing island two shows its coming-soon sign and hides its lock, while island three's
        // sign stays hidden.
        Assert.True(win.soon2.enabled && !win.lock2.enabled && !win.soon3.enabled);
        Assert.True(Logged("purchasing/startbuyislandtwo"));
        host.Press("AttemptPurchaseIslandThree");
        Assert.True(Logged("purchasing/startbuyislandthree"));
        host.Press("BackToGame");
        host.Frames(1);
        Assert.Equal("MainPanel", Panel.name);
        LevelGen before = Level;
        // The win panel is opened again directly so that BackToIslandMenu can be pressed. The
        // scene then reloads, giving a new LevelGen and the tutorial's first panel.
        Canvas.showYouWin();
        host.Press("BackToIslandMenu");
        Assert.NotSame(before, Level);
        Assert.Equal("TutorialWelcome", Panel.name);
    }

    [Fact]
    public void LosingEveryMinionAndVillagerShowsTheLosePanel()
    {
        Start();
        // One more villager is placed, and since Place subscribes it, the loop finds and kills it
        // along with the starting ones.
        Place(Minions.nextVillager, Level.GetTile(5, 0, 0));
        foreach (var a in Minions.findActorsOfType(spawner.spawntype.villager)) Minions.inflictDamage(a.currentTile, 1000, true, false);
        Assert.True(Until(() => Panel.name == "YouLosePanel", 1));
        // StatusIndicator must count no minions left once the lose panel shows.
        Assert.Equal(0, StatusIndicator.instance.numMinions);
        LevelGen before = Level;
        host.Press("Restart");
        Assert.NotSame(before, Level);
        Assert.Equal("TutorialWelcome", Panel.name);
    }

    [Fact]
    public void TheMenusOpenTheBuildMenuTheMainMenuAndItsAddresses()
    {
        Start();
        ToMainPanel();
        host.Press("openBuildMenu");
        Assert.Equal("BuildMenuPanel", Panel.name);
        host.Press("exitBuildMenu");
        host.Press("openMainMenu");
        Assert.Equal("MainMenuPanel", Panel.name);
        host.Press("RateApp");
        host.Press("MySite");
        host.Press("Twitter");
        Assert.True(Logged("[url] http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier));
        Assert.True(Logged("[url] http://www.developer-site.example/?referral=tokelau" + Application.version));
        Assert.True(Logged("[url] https://twitter.com/example_dev"));
        host.Press("Advance");
        Assert.Equal("MainPanel", Panel.name);
    }

    [Fact]
    public void TheTutorialTeachesDiggingBuildingAndVillagers()
    {
        Start();
        host.Wait(2);
        // Two seconds in, the welcome panel's text must be on screen.
        Assert.Contains("Welcome. Your minions dig where you mark.", Texts());
        host.Press("Advance");
        host.Wait(1);
        var digging = (TutorialDigging)Panel;
        Assert.NotEmpty(digging.indicators);
        // Each tutorial indicator points at a gold block, and tapping the first block's square
        // hides that indicator's first child.
        Assert.All(digging.indicators, i => Assert.Equal(Tile.tileType.GOLD, i.GetComponent<DigIndicator>().highlightedBlock.tile.tType));
        GameObject indicator = digging.indicators[0];
        DiggableBlock gold = indicator.GetComponent<DigIndicator>().highlightedBlock;
        Assert.True(indicator.transform.GetChild(0).gameObject.activeSelf);
        host.Tap(gold.tile.x, gold.tile.y);
        Assert.False(indicator.transform.GetChild(0).gameObject.activeSelf);
        // 51 gold is collected directly instead of by digging, which must be enough to move the
        // tutorial to its gold panel on the next frame.
        ResourcesManager.instance.collect(51);
        host.Frames(1);
        Assert.Equal("TutorialGold", Panel.name);
        host.Press("Advance");
        host.Frames(2);
        Assert.Equal("TutorialBuilding", Panel.name);
        Assert.Equal(0, Level.currentDepth);
        // The building panel first centres the camera on the home site at (9,19), then lets go:
        // focusedOn returns to zero within 1.2 seconds.
        Assert.Equal(new Vector2(9, 19), CameraControls.focusedOn);
        Assert.True(Until(() => CameraControls.focusedOn == Vector2.zero, 1.2f));
        Assert.True(Camera.main.transform.position.z > 11);
        // No build button is pressed first, yet the tap builds a home, so the tutorial has already
        // chosen it. A text reading 20 is expected afterwards.
        host.Tap(9, 19);
        Assert.Equal(Tile.tileType.HOME, Level.GetTile(9, 19, 0).tType);
        Assert.Contains("20", Texts());
        host.Scroll(-1);
        // A tree on depth 1 leaves the panel unchanged; only the tree beside the home on depth 0
        // advances the tutorial.
        host.Tap(8, 19);
        Assert.Equal(Tile.tileType.TREE, Level.GetTile(8, 19, 1).tType);
        Assert.Equal("TutorialBuilding", Panel.name);
        host.Scroll(1);
        host.Tap(8, 19);
        Assert.Equal(Tile.tileType.TREE, Level.GetTile(8, 19, 0).tType);
        Assert.Equal("TutorialVillager", Panel.name);
        var villager = (Villager)Minions.findActorsOfType(spawner.spawntype.villager).Last();
        host.Frames(1);
        // The camera must follow the newest villager, the last one found by type.
        Assert.Equal(new Vector2(villager.x, villager.y), CameraControls.focusedOn);
        // Allows up to 5.1 seconds for the villager panel to give way to the last tutorial panel.
        Assert.True(Until(() => Panel.name == "TutorialEnd", 5.1f));
        host.Press("Advance");
        Assert.Equal("MainPanel", Panel.name);
    }

    [Fact]
    public void KeysPanBothAxesAlikeWithinTheBounds()
    {
        Start();
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        // Holding both keys for half a second moves the camera 3 units along x and 3 along z
        // alike.
        host.Keys(1, 1, 0.5f);
        Assert.Equal(3, camera.position.x - start.x, 3);
        Assert.Equal(3, camera.position.z - start.z, 3);
        host.Keys(1, 1, 10);
        // Holding longer stops x near 10 and z near 11, and the other way stops x near -11 and z
        // near -10. Each bound allows 0.2 units of slack for the frame that crosses it.
        Assert.InRange(camera.position.x, 10, 10.2f);
        Assert.InRange(camera.position.z, 11, 11.2f);
        host.Keys(-1, -1, 20);
        Assert.InRange(camera.position.x, -11.2f, -11);
        Assert.InRange(camera.position.z, -10.2f, -10);
    }

    [Fact]
    public void AMouseDragPansTheCameraWithMomentum()
    {
        Start();
        Transform camera = Camera.main.transform;
        float before = camera.position.x;
        host.Drag(10, 10, 5, 10);
        float after = camera.position.x;
        // The drag moves the camera more than 2 units along x, and after release it keeps drifting
        // the same way for half a second, while z is expected to end at 2.5.
        Assert.True(after > before + 2);
        host.Wait(0.5f);
        Assert.True(camera.position.x > after);
        Assert.Equal(2.5f, camera.position.z, 3);
    }

    [Fact]
    public void WithTouchesAFingerDragPansAndAPinchZooms()
    {
        Start(touch: true);
        Transform camera = Camera.main.transform;
        host.Drag(10, 10, 10, 5);
        Assert.True(camera.position.z > 4.5f);
        host.Pinch(1.5f);
        // A pinch of 1.5 gives a field of view of 40. A pinch of 4 stops at 30 with the camera at
        // height 5, and a pinch of 0.1 stops at 65 with it at height 7.
        Assert.Equal(40, Camera.main.fieldOfView, 0);
        host.Pinch(4);
        Assert.Equal(30, Camera.main.fieldOfView);
        Assert.Equal(5, camera.position.y);
        host.Pinch(0.1f);
        Assert.Equal(65, Camera.main.fieldOfView);
        Assert.Equal(7, camera.position.y);
        ToDepth(1);
        host.Wait(1);
        Tile soil = Tiles(1, t => t.tType == Tile.tileType.SOIL && t.discovered).First();
        Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(soil.x, 0, soil.y));
        // A finger lands on the soil square, then a second finger lands 100 pixels to the right
        // while the first stays. SetTouches also moves mousePosition to the first finger.
        Input.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
        host.Frames(1);
        Input.SetTouches(new Touch { position = at, phase = TouchPhase.Stationary }, new Touch { position = at + new Vector3(100, 0, 0), phase = TouchPhase.Began });
        host.Frames(1);
        // With no arguments, SetTouches lifts every finger and leaves mousePosition where it was.
        Input.SetTouches();
        host.Wait(0.3f);
        Assert.Equal(0, Level.GetDiggableBlock(soil.x, soil.y).transform.position.y, 3);
    }

    [Fact]
    public void TheHudShowsGoldHealthBarsButtonsAndTheUpgradeCost()
    {
        Start();
        ToMainPanel();
        ResourcesManager.instance.collect(42);
        host.Press("openBuildMenu");
        host.Press("house");
        Assert.Contains("42", Texts());
        var buttons = Host.All<HighlightBuildButton>().ToDictionary(b => b.name);
        // The chosen button takes its selected colours and an unchosen one its deselected colours.
        Assert.Equal(buttons["house"].selected, buttons["house"].GetComponent<Button>().colors);
        Assert.Equal(buttons["road"].deselected, buttons["road"].GetComponent<Button>().colors);
        Assert.Contains("Drill: population 8", Texts());
        // The cash effect first reads 10, then 5 within half a second, and is destroyed within
        // another 0.3 seconds.
        EffectManager.instance.drawGoldText(5, 5, 25);
        Text cash = Host.All<MultiCashEffect>().Last().GetComponent<Text>();
        Assert.Equal("10", cash.text);
        Assert.True(Until(() => cash.text == "5", 0.5f));
        Assert.True(Until(() => cash == null, 0.3f));
        var skeleton = (Monster)Place(Creature("gravespawn"), Level.GetTile(5, 0, 0));
        skeleton.moveTimer = 1000;
        host.Frames(2);
        var bar = Host.All<HealthBar>().Single(b => b.GetComponent<CenterOnTransform>().target == skeleton.transform);
        var fill = bar.fgd.GetComponent<Image>();
        Assert.Equal(bar.green, fill.color);
        // The gravespawn skeleton starts at 5 health, as the spike test shows. Damage of 2 leaves
        // 3, turning the bar yellow and 24 wide; 2 more leave 1 and turn it red.
        Minions.inflictDamage(skeleton.currentTile, 2, false, true);
        host.Frames(1);
        Assert.Equal(bar.yellow, fill.color);
        Assert.Equal(24, bar.fgd.sizeDelta.x, 3);
        Minions.inflictDamage(skeleton.currentTile, 2, false, true);
        host.Frames(1);
        Assert.Equal(bar.red, fill.color);
        Vector3 screen = Camera.main.WorldToScreenPoint(skeleton.transform.position);
        // The bar sits 6 + 15 = 21 pixels above the skeleton's screen point, at the same x.
        Assert.Equal(screen.y + 6 + 15, bar.transform.position.y, 3);
        Assert.Equal(screen.x, bar.transform.position.x, 3);
    }

    [Fact]
    public void PanelsAndEventsReachBothAnalyticsAndTheHelperBuildsATrackingHit()
    {
        Start();
        Assert.True(Logged("[google-analytics] screen TutorialWelcome"));
        Assert.True(Logged("[unity-analytics] panelchange newpanelname=TutorialWelcome, oldpanelname="));
        host.Scroll(-1);
        // The scroll goes to Google Analytics as category game, action scrolled_to_1, label value
        // and value 1. Unity Analytics gets it as one key holding that value.
        Assert.True(Logged("[google-analytics] event game/scrolled_to_1/value/1"));
        Assert.True(Logged("[unity-analytics] game scrolled_to_1=1"));
        GoogleAnalyticsHelper.Settings("UA-1-1", "example.org");
        GoogleAnalyticsHelper.LogEvent("page one", "build", "home", "first", 3);
        string hit = Engine.log.Last();
        Assert.StartsWith("[www] http://www.google-analytics.com/__utm.gif?", hit);
        Assert.Contains("utmhn=example.org", hit);
        Assert.Contains("utmdt=page+one", hit);
        Assert.Contains("utme=5(build*home*first)(3)", hit);
        Assert.Contains("utmac=UA-1-1", hit);
        // With an empty page name the hit names the loaded level, underground, and a page hit
        // carries no utme part.
        GoogleAnalyticsHelper.LogPage("");
        Assert.Contains("utmp=underground", Engine.log.Last());
        Assert.DoesNotContain("utme", Engine.log.Last());
    }

    [Fact]
    public void TheSceneryMovesAndShowsByDepth()
    {
        Start();
        host.Frames(1);
        var water = Host.All<Water>()[0];
        // Water bobs as sin(time + x + y) / 8 - 1.5, so it stays between -1.625 and -1.375.
        Assert.Equal(Mathf.Sin(Time.time + water.x + water.y) / 8 - 1.5f, water.transform.position.y, 4);
        var gulls = GameObject.Find("Gulls").GetComponent<GullEffect>();
        Vector3 gull = gulls.gulls[0].transform.position;
        host.Wait(1);
        Vector3 moved = gulls.gulls[0].transform.position;
        Assert.NotEqual(gull, moved);
        // A gull moves but keeps its distance from the Gulls object, so the gulls circle its
        // position.
        Assert.Equal((gull - gulls.transform.position).magnitude, (moved - gulls.transform.position).magnitude, 3);
        Transform crystal = GameObject.Find("crystal").transform;
        float turned = crystal.localRotation.eulerAngles.y;
        host.Wait(1);
        Assert.Equal(100, crystal.localRotation.eulerAngles.y - turned, 0);
        var mouseLight = GameObject.Find("MouseLight");
        Assert.False(mouseLight.GetComponent<Light>().enabled);
        host.Scroll(-1);
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(5, 0, 7));
        host.Frames(1);
        // At depth 1 the mouse light turns on and sits one unit above the ground point under the
        // mouse, here (5, 0, 7).
        Assert.True(mouseLight.GetComponent<Light>().enabled);
        Assert.Equal(new Vector3(5, 1, 7), mouseLight.transform.position);
    }

    [Fact]
    public void TheITweenSamplesPingPongAndShowTheirInfo()
    {
        Start(scene: "samples");
        Transform move = GameObject.Find("MoveSample").transform;
        Transform rotate = GameObject.Find("RotateSample").transform;
        // MoveSample reaches x 2 and RotateSample 90 degrees. Ping-pong then carries both back to
        // 0, each step within its own time limit.
        Assert.True(Until(() => move.position.x >= 2, 1.2f));
        Assert.True(Until(() => rotate.localRotation.eulerAngles.x >= 90, 0.4f));
        Assert.True(Until(() => move.position.x <= 0, 0.8f));
        Assert.True(Until(() => rotate.localRotation.eulerAngles.x <= 0, 0.4f));
        Assert.Contains("http://itween.pixelplacement.com", GUILayout.drawn);
        // Pressing the link's text clicks its GUILayout button, which opens the address as a [url]
        // line.
        host.Press("http://itween.pixelplacement.com");
        Assert.True(Logged("[url] http://itween.pixelplacement.com"));
    }
}
