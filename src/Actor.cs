/// <summary>
/// A grid actor that is visible only while its depth level is viewed and that moves from tile to
/// tile. Each frame Update compares its depth with the viewed depth and calls Hide or Show once per
/// change; enemies also get a health bar, created or destroyed along with that change and fed
/// health against maxHealth. Subclasses fill in the tick, trigger and damage hooks.
/// </summary>
public class Actor : UnityEngine.MonoBehaviour {
  public int x;
  public int y;
  public int depth;
  public Tile currentTile;

  private int maxHealth;
  public int health;
  private HealthBar healthBar;

  public spawner.spawntype sType;
  public bool isEnemy;

  public int facing;
  public bool showing;
  public float heightOffset;

  void Start () {
    // maxHealth is copied from whatever health holds at Start, so health must already be set by
    // then.
    maxHealth = health;
  }

  public virtual void Update () {
    if (depth != LevelGen.instance.currentDepth && showing) {
      Hide();
      showing = false;
      if (healthBar != null) {
        UnityEngine.Object.Destroy(healthBar.gameObject);
        healthBar = null;
      }
    }
    else if (depth == LevelGen.instance.currentDepth && !showing) {
      Show();
      showing = true;
      if (isEnemy) {
        healthBar = EffectManager.instance.spawnHealthBar(transform);
      }
    }
    if (healthBar != null) {
      healthBar.setValues(health, maxHealth);
    }
  }

  public virtual void destroy() {
    if (healthBar != null) {
      UnityEngine.Object.Destroy(healthBar.gameObject);
    }
    UnityEngine.Object.Destroy(gameObject);
  }

  public virtual void Hide() { }
  public virtual void Show() { }

  public bool moveToTile(Tile t, bool anim) {
    if (t == null) {return false;}
    // Grass is entered even when not walkable; a null or blocked tile changes nothing and returns
    // false.
    if (t.walkable || t.tType == Tile.tileType.GRASS) {

      x = t.x;
      y = t.y;
      depth = t.depth;
      currentTile = t;
      if (anim) {
        // The animated move tweens over 0.15 s to a spot jittered up to 0.25 in x and 0.5 in z.
        iTween.MoveTo(this.gameObject, new UnityEngine.Vector3(x + UnityEngine.Random.Range(-0.25f, 0.25f), heightOffset, y + UnityEngine.Random.Range(-0.5f, 0.5f)), 0.15f);
      }
      else {
        transform.position = new UnityEngine.Vector3(x, heightOffset, y);
      }

      
      if (isEnemy) {
        MinionManager.instance.steppedon[x,y,depth] = true;
      }

      return true;
    } else {return false;}
  }


  public bool moveInDirection(int direction) {
    return moveToTile(currentTile.getTileInDirection(direction), true);
  }


  public int randomDirection(bool orthogonal) {
    int dir = UnityEngine.Random.Range(0,8);
    // Range(0,8) gives 0 to 7; when orthogonal, odd values drop by one (5 becomes 4), so only 0,
    // 2, 4 or 6 come back.
    if (orthogonal && dir % 2 != 0) {dir--;}
    return dir;
  }


  public virtual void OnTick() {}
  public virtual void PostTick() {}
  public virtual void trigger() {}
  public virtual void inflictDamage(int damage) {}
}
