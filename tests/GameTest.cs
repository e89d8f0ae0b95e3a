using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the start program's "underground" scene with a fixed seed and plays it through its host.</summary>
public abstract class GameTest : System.IDisposable
{
    protected Host host;

    protected void Start(bool touch = false, string scene = "underground", int seed = 1)
    {
        Scenes.Register();
        Random.InitState(seed);
        Engine.log.Clear();
        Engine.errors.Clear();
        CameraControls.focusedOn = Vector2.zero;
        BuildMenu.currentMode = BuildMenu.buildMode.DIG;
        host = new Host(touch);
        Application.LoadLevel(scene);
        host.Frames(2);
    }

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }

    protected static LevelGen Level { get { return LevelGen.instance; } }
    protected static GameCanvas Canvas { get { return GameObject.Find("GameCanvas").GetComponent<GameCanvas>(); } }
    protected static GamePanel Panel { get { return Canvas.currentPanel; } }
    protected static int Gold { get { return ResourcesManager.instance.gold; } }

    protected static bool Logged(string text)
    {
        return Engine.log.Any(line => line.Contains(text));
    }

    protected static List<string> Texts()
    {
        return Host.All<UnityEngine.UI.Text>().Where(t => t.enabled && t.gameObject.activeInHierarchy).Select(t => t.text).ToList();
    }

    protected static List<Tile> Tiles(int depth, System.Func<Tile, bool> match)
    {
        var found = new List<Tile>();
        for (int y = 0; y < Level.mapSize; y++)
            for (int x = 0; x < Level.mapSize; x++)
                if (match(Level.GetTile(x, y, depth))) found.Add(Level.GetTile(x, y, depth));
        return found;
    }

    /// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
    protected bool Until(System.Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / Host.FrameTime; i++)
        {
            if (condition()) return true;
            host.Frames(1);
        }
        return condition();
    }

    protected void ToDepth(int depth)
    {
        host.Scroll(Level.currentDepth - depth);
    }

    protected void ToMainPanel()
    {
        Canvas.showNewMonsterPopup();
        host.Press("Advance");
    }

    protected static Actor Place(GameObject prefab, Tile tile)
    {
        var actor = Object.Instantiate(prefab).GetComponent<Actor>();
        actor.moveToTile(tile, false);
        MinionManager.instance.subscribeActor(actor);
        return actor;
    }

    protected static GameObject Creature(string spawnProp)
    {
        return ((GameObject)Resources.Load("props/" + spawnProp)).GetComponent<spawner>().spawnsCreature;
    }

    /// <summary>
    /// At depth 1, walls in a corridor open from (2,3) to (8,3) with rock around it, puts a home and a
    /// defence in it and rebuilds the heat maps.
    /// </summary>
    protected void DefendedCorridor(int homeX, int defenceX, Tile.tileType defence)
    {
        ToDepth(1);
        for (int x = 1; x <= 9; x++)
            for (int y = 2; y <= 4; y++)
            {
                Tile t = Level.GetTile(x, y, 1);
                t.tType = y == 3 && x >= 2 && x <= 8 ? Tile.tileType.EMPTY : Tile.tileType.ROCK;
                t.discovered = true;
            }
        Level.AddConstruction(homeX, 3, 1, Tile.tileType.HOME);
        Level.AddConstruction(defenceX, 3, 1, defence);
        Level.OnMinedBlock();
    }
}
