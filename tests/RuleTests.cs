/*
 * Exercises the game through the GameTest helpers (Start, Place, Tiles, host taps, presses and
 * waits) and reads the singleton managers to check tile flags, neighbour lookups, heat maps, map
 * generation, building, damage, population, pick upgrades, spawn timers, popups and tap handling.
 * Each test calls Start first to build a fresh level before touching Level, MinionManager,
 * StatusIndicator or ResourcesManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// A getter rather than a stored field, so each access reads whatever instance the latest Start
    /// set up.
    /// </summary>
    static MinionManager Minions { get { return MinionManager.instance; } }

    [Fact]
    public void TileTypesDecideWalkingBuildingAndDigging()
    {
        // Packs the four flags into a fixed order of walkable, buildable, block, diggable, so
        // "--kd" means a diggable block that cannot be walked on or built on.
        string Kind(Tile.tileType type)
        {
            var t = new Tile(1, 1, 1, type);
            return (t.walkable ? "w" : "-") + (t.buildable ? "b" : "-") + (t.isBlock ? "k" : "-") + (t.isDiggable ? "d" : "-");
        }
        // The expected array must name every enum value in the order GetValues yields them, so
        // adding a tile type fails this test until its row is added.
        var kinds = System.Enum.GetValues(typeof(Tile.tileType)).Cast<Tile.tileType>().Select(t => t + " " + Kind(t));
        Assert.Equal(new[] {
            "SOIL --kd", "CLAY --kd", "ROCK --k-", "IRON --kd", "GOLD --kd", "RUBY --kd", "EMERALD --kd", "GRAVE w---",
            "BOSS w---", "STAIRS w---", "STAIRSDOWN w---", "EMPTY wb--", "GRASS -b--", "TREE ----", "HOME w---",
            "SPIKETRAP w---", "SENTRY w---", "ROADTRACK w---" }, kinds);
    }

    [Fact]
    public void NeighboursAndDirectionsStopAtTheEdgesTakeStairsAndReachRowAndColumnZero()
    {
        Start();
        Tile[] corner = Level.GetTile(0, 0, 1).getNeighbours();
        Assert.Equal(new[] { 2, 3, 4 }, Enumerable.Range(0, 10).Where(i => corner[i] != null));
        Assert.Same(Level.GetTile(1, 0, 0), Level.GetTile(1, 1, 0).getTileInDirection(0));
        Assert.Same(Level.GetTile(0, 1, 0), Level.GetTile(1, 1, 0).getTileInDirection(6));
        Assert.Null(Level.GetTile(1, 0, 0).getTileInDirection(0));
        Assert.Null(Level.GetTile(19, 5, 0).getTileInDirection(2));
        Assert.Null(Level.GetTile(5, 5, 0).getTileInDirection(8));
        Assert.Null(Level.GetTile(5, 5, 15).getTileInDirection(9));
        Assert.Same(Level.GetTile(5, 5, 1), Level.GetTile(5, 5, 0).getTileInDirection(9));
        // The stairs at (10,10) link depths 0 and 1, so getNeighbours fills slot 9 on the lower
        // tile and slot 8 on the upper one and leaves the other vertical slot null.
        Tile down = Level.GetTile(10, 10, 0), up = Level.GetTile(10, 10, 1);
        Assert.Same(up, down.getNeighbours()[9]);
        Assert.Null(down.getNeighbours()[8]);
        Assert.Same(down, up.getNeighbours()[8]);
        Assert.Null(up.getNeighbours()[9]);
        Tile edge = Level.GetTile(6, 1, 0);
        // Set to EMPTY so the villager's square and the row-0 square beyond are both walkable
        // surface tiles.
        edge.tType = Tile.tileType.EMPTY;
        Actor villager = Place(Minions.nextVillager, edge);
        Assert.True(villager.moveInDirection(0));
        Assert.Equal(0, villager.y);
        // Row 0 is reachable, but from there direction 0 leaves the map, so the move fails.
        Assert.False(villager.moveInDirection(0));
    }

    [Fact]
    public void HeatMapsCostTenStraightFourteenDiagonalAndTenByStairs()
    {
        Start();
        // Marking one tile and calling OnMinedBlock rebuilds digMap from that target: 0 at the
        // target, 10 one step straight, 14 one step diagonal, 20 for (10,10,0) as 10 to reach the
        // stairs square plus 10 down them, and 10000 for a square that cannot be reached.
        Level.GetTile(10, 11, 1).markedForDig = true;
        Level.OnMinedBlock();
        int[,,] heat = Level.digMap.heatScore;
        Assert.Equal(0, heat[10, 11, 1]);
        Assert.Equal(10, heat[10, 10, 1]);
        Assert.Equal(14, heat[9, 10, 1]);
        Assert.Equal(20, heat[10, 10, 0]);
        Assert.Equal(10000, heat[0, 0, 1]);
    }

    [Fact]
    public void AHomeOutOfReachOfTheEntranceStaysAShackWithoutVillagers()
    {
        Start();
        // Trees are not walkable, so ringing (0,0,0) with them cuts the home off from the
        // entrance.
        foreach (var square in new[] { Level.GetTile(1, 0, 0), Level.GetTile(0, 1, 0), Level.GetTile(1, 1, 0) })
            square.tType = Tile.tileType.TREE;
        Level.AddConstruction(0, 0, 0, Tile.tileType.HOME);
        // With no path the home stays a shack: heat 10000, value 0, no villagers and one town
        // point.
        Assert.Equal(10000, Level.entranceMap.heatScore[0, 0, 0]);
        Assert.Equal(0, Level.GetTile(0, 0, 0).value);
        Assert.Equal("shack(Clone)", Level.GetDiggableBlock(0, 0).prop.name);
        Assert.Empty(Host.All<Villager>());
        Assert.Equal(1f, StatusIndicator.instance.townPoints);
    }

    [Fact]
    public void TheMapHasRockUndergroundEdgesAndItsGravesAndBosses()
    {
        Start();
        for (int depth = 1; depth < 16; depth++)
            Assert.All(Tiles(depth, t => t.x == 0 || t.y == 0 || t.x == 19 || t.y == 19), t => Assert.Equal(Tile.tileType.ROCK, t.tType));
        Assert.All(Tiles(0, t => t.y == 0), t => Assert.Equal(Tile.tileType.EMPTY, t.tType));
        Assert.True(Level.dungeonEntrance.discovered);
        // Depth 2 holds a single grave of value 60 whose eight same-depth neighbours are all
        // graves of value 0.
        Tile centre = Tiles(2, t => t.tType == Tile.tileType.GRAVE && t.value == 60).Single();
        Assert.Equal(8, centre.getNeighbours().Take(8).Count(n => n.tType == Tile.tileType.GRAVE && n.value == 0));
        Assert.Equal(5, Tiles(3, t => t.tType == Tile.tileType.GRAVE && t.value == 150).Count);
        Assert.Equal(18, Tiles(4, t => t.tType == Tile.tileType.GRAVE && t.value == 120).Count);
        foreach (int depth in new[] { 5, 10, 15 })
            Assert.Equal(30, Tiles(depth, t => t.tType == Tile.tileType.BOSS).Single().value);
        Assert.All(Enumerable.Range(1, 15), d => Assert.NotEmpty(Tiles(d, t => t.tType == Tile.tileType.STAIRS)));
        // With seed 9, depths where d % 5 == 4 (4, 9 and 14) have 18 graves and bosses together;
        // each other depth from 2 to 15 has 9.
        Start(seed: 9);
        Assert.All(Enumerable.Range(2, 14), d => Assert.Equal(d % 5 == 4 ? 18 : 9, Tiles(d, t => t.tType == Tile.tileType.GRAVE || t.tType == Tile.tileType.BOSS).Count));
    }

    [Fact]
    public void BuildingIsRefusedWithoutGoldOnUnbuildableSquaresOffTheMapAndInDigMode()
    {
        Start();
        ToMainPanel();
        host.Press("openBuildMenu");
        host.Press("house");
        Tile free = Level.GetTile(3, 0, 0);
        // Without gold the tap builds nothing.
        host.Tap(3, 0);
        Assert.Equal(Tile.tileType.EMPTY, free.tType);
        ResourcesManager.instance.collect(100);
        Tile tree = Tiles(0, t => t.tType == Tile.tileType.TREE).First();
        host.Tap(tree.x, tree.y);
        // Gold is now 100, but a tree square is not buildable and (30,3) lies off the map, so
        // neither tap builds.
        host.Tap(30, 3);
        Assert.Equal(Tile.tileType.TREE, tree.tType);
        // After this second press a tap on the free square still builds nothing and the gold stays
        // at 100.
        host.Press("house");
        host.Tap(3, 0);
        Assert.Equal(Tile.tileType.EMPTY, free.tType);
        Assert.Equal(100, Gold);
        Assert.Empty(Host.All<Villager>());
        var costs = new[] { Tile.tileType.HOME, Tile.tileType.ROADTRACK, Tile.tileType.SPIKETRAP, Tile.tileType.SENTRY, Tile.tileType.TREE, Tile.tileType.EMPTY };
        Assert.Equal(new[] { 20, 5, 10, 50, 20, 0 }, costs.Select(BuildPlacer.instance.getConstructionCost));
    }

    [Fact]
    public void DamageHurtsOnlyTheChosenSideAndOnlyTheDeepestBossWins()
    {
        Start();
        Tile square = Level.GetTile(5, 0, 0);
        Actor villager = Place(Minions.nextVillager, square);
        Actor skeleton = Place(Creature("gravespawn"), square);
        Actor boss = Place(Creature("hellboss"), square);
        // Flags (true, false) hurt only the villager, which drops to 3 health while the skeleton
        // keeps 5.
        Minions.inflictDamage(square, 2, true, false);
        Assert.Equal(new[] { 3, 5 }, new[] { villager.health, skeleton.health });
        Minions.inflictDamage(square, 100, false, true);
        // Flags (false, true) kill both monsters; destroyed Unity objects compare equal to null.
        Assert.True(skeleton == null && boss == null);
        Assert.Equal(3, villager.health);
        // Killing this boss leaves no bubba and no victory.
        Assert.Empty(Minions.findActorsOfType(spawner.spawntype.bubba));
        Assert.False(StatusIndicator.instance.victory);
        // The villager list starts with a Minion and ends with the villager placed here.
        var people = Minions.findActorsOfType(spawner.spawntype.villager);
        Assert.IsType<Minion>(people[0]);
        Assert.Same(villager, people.Last());
    }

    [Fact]
    public void PopulationCountsLivingMinionsAndVillagersButNotMonsters()
    {
        Start();
        Place(Minions.nextVillager, Level.dungeonEntrance);
        Place(Creature("gravespawn"), Level.dungeonEntrance);
        // The short wait lets the population count refresh: 4 counts the placed villager but not
        // the gravespawn.
        host.Wait(0.2f);
        Assert.Equal(4, StatusIndicator.instance.numMinions);
    }

    [Fact]
    public void ThePickUpgradesOnlyAtItsPopulationUntilTheLastLevel()
    {
        Start();
        host.Wait(0.2f);
        Assert.Equal(8, Minions.getUpgradePopulationRequirement());
        Assert.False(Minions.canUpgradePick());
        Minions.upgradePick();
        Assert.Equal(1, Minions.upgradeLevel);
        Assert.Equal(new[] { 2, 1 }, new[] { Minion.pickStrength, Minion.pickSpeed });
        Assert.Equal("Drill: population 8", Minions.upgradeCost());
        // Meeting the next requirement allows two more upgrades, to level 3 with strength 8 and
        // speed 4.
        StatusIndicator.instance.numMinions = 16;
        Minions.upgradePick();
        Assert.Equal(16, Minions.getUpgradePopulationRequirement());
        Minions.upgradePick();
        Assert.Equal(3, Minions.upgradeLevel);
        Assert.Equal(new[] { 8, 4 }, new[] { Minion.pickStrength, Minion.pickSpeed });
        // A requirement of 0 marks the last level; further calls leave the level at 3 and the cost
        // reads "Best pick".
        Assert.Equal(0, Minions.getUpgradePopulationRequirement());
        Assert.False(Minions.canUpgradePick());
        Minions.upgradePick();
        Assert.Equal(3, Minions.upgradeLevel);
        Assert.Equal("Best pick", Minions.upgradeCost());
    }

    [Fact]
    public void ASpawnTimerShowsOnlyWhileItsGraveHasSpawnsLeftAndGoesWithItsDepth()
    {
        Start();
        Tile grave = Tiles(2, t => t.tType == Tile.tileType.GRAVE && t.value == 60).Single();
        Tile empty = grave.getNeighbours()[0];
        grave.discovered = empty.discovered = true;
        ToDepth(2);
        var timers = Host.All<SpawnCountdown>();
        host.Wait(2);
        // The timer shows the grave's value modulo 20, so 60 gives "0", while the grave with no
        // spawns shows an empty text.
        Assert.Equal((grave.value % 20).ToString(), timers.Single(c => c.target.currentTile == grave).GetComponent<Text>().text);
        Assert.Equal("", timers.Single(c => c.target.currentTile == empty).GetComponent<Text>().text);
        ToDepth(1);
        // Leaving depth 2 destroys its timers.
        Assert.All(timers, t => Assert.True(t == null));
    }

    [Fact]
    public void TheNewMonsterPopupShowsOnceForEachKind()
    {
        Start();
        ToMainPanel();
        StatusIndicator.instance.registerSpawn(spawner.spawntype.skeleton);
        // One frame lets the first skeleton open NewMonsterPopup.
        host.Frames(1);
        Assert.Equal("NewMonsterPopup", Panel.name);
        host.Press("Advance");
        // A repeated kind and a villager open nothing, but the first imp opens the popup again.
        StatusIndicator.instance.registerSpawn(spawner.spawntype.skeleton);
        StatusIndicator.instance.registerSpawn(spawner.spawntype.villager);
        host.Frames(1);
        Assert.Equal("MainPanel", Panel.name);
        StatusIndicator.instance.registerSpawn(spawner.spawntype.imp);
        host.Frames(1);
        Assert.Equal("NewMonsterPopup", Panel.name);
    }

    [Fact]
    public void RockUndiscoveredBlocksOpenSquaresAndTapsOverTheUIOrOffTheMapMarkNothing()
    {
        Start();
        ToDepth(1);
        host.Wait(1);
        Tile rock = Tiles(1, t => t.tType == Tile.tileType.ROCK && t.discovered).First();
        Tile hidden = Tiles(1, t => t.tType == Tile.tileType.SOIL && !t.discovered).First();
        Tile open = Tiles(1, t => t.tType == Tile.tileType.EMPTY && t.discovered).First();
        Tile soil = Tiles(1, t => t.tType == Tile.tileType.SOIL && t.discovered).First();
        // Rock, undiscovered soil and an already open square cannot be marked.
        foreach (var t in new[] { rock, hidden, open }) host.Tap(t.x, t.y);
        host.Tap(-80, -80);
        Assert.True(Logged("hit nothing"));
        // Claiming the pointer is over UI swallows the tap; resetting it afterwards keeps later
        // taps working.
        UnityEngine.EventSystems.EventSystem.current.pointerOverGameObject = true;
        host.Tap(soil.x, soil.y);
        UnityEngine.EventSystems.EventSystem.current.pointerOverGameObject = false;
        Assert.Empty(Tiles(1, t => t.markedForDig));
    }
}
