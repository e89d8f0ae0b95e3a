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

    protected void Start(bool touch = false, string scene = "underground")
    {
        Scenes.Register();
        Random.InitState(1);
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

    /// <summary>Walls in a corridor along x at a depth: open from x0 to x1 on row y, rock around it.</summary>
    protected static void Corridor(int x0, int x1, int y, int depth)
    {
        for (int x = x0 - 1; x <= x1 + 1; x++)
            for (int j = y - 1; j <= y + 1; j++)
            {
                Tile t = Level.GetTile(x, j, depth);
                t.tType = j == y && x >= x0 && x <= x1 ? Tile.tileType.EMPTY : Tile.tileType.ROCK;
                t.discovered = true;
            }
    }
}
