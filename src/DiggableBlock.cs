/*
 * Drives one map cell's visible block. ChangeTile picks the block's mesh, material, prop and name
 * from the bound Tile, and the input handlers animate the block and mark it for digging. Update
 * switches the collider on or off by build mode each frame, and calls ChangeTile again once a
 * fogged tile is discovered. OnHold and OnRelease pair up through the held flag to sink and tint
 * the block. OnTap flips the tile's dig mark, refreshes the glow and notifies LevelGen before
 * running any registered callback.
 */
using System.Collections;
using UnityEngine;

public class DiggableBlock : MonoBehaviour {
	/// <summary>
	/// Optional hook run at the end of every OnTap, whatever the build mode.
	/// </summary>
	public delegate void OnTapCallback();

	public Tile tile;
	public GameObject prop;
	public int currentvalue=0;
	/// <summary>
	/// True while the block shows the fog material; Update uses it to spot a tile that has since
	/// been discovered.
	/// </summary>
	public bool isFog;
	
	public Renderer blockModel;
	public MeshFilter blockMesh;

	/// <summary>
	/// Set by OnHold and cleared by OnRelease, so each press animates once and a release without a
	/// prior hold does nothing.
	/// </summary>
	private bool held = false;

	public OnTapCallback onTapCallback;

	void Update () {
		// Colliders are on only for solid blocks in dig mode, so raycasts pass through everything
		// else, and through every block in other modes.
		if(BuildMenu.currentMode == BuildMenu.buildMode.DIG)
		{
			if(tile.isBlock)
				GetComponent<Collider>().enabled = true;
			else
				GetComponent<Collider>().enabled = false;
		}
		else
		{
			GetComponent<Collider>().enabled = false;
		}

		// ChangeTile clears isFog once the tile is discovered, so this refresh runs a single time
		// rather than every frame.
		if(tile.discovered && isFog)
		{

			ChangeTile(tile);//refresh once the tile is discovered to show the view.
		}

	
	}
	public void OnHold(){
		if (!held) {
			held = true;

			// Undiscovered or undiggable tiles still set held, so the matching release is consumed
			// without any tint.
			if(tile.isDiggable && tile.discovered)
			{
				Hashtable ht = new Hashtable();
				// Sinks the block to y -0.1 and tints its emission reddish over 0.2 seconds;
				// OnRelease reverses both.
				ht.Add("y",-0.1f);
				ht.Add("time",0.2f);
				iTween.MoveTo(this.gameObject,ht);

				Hashtable ht2 = new Hashtable();
				ht2.Add("time",0.2f);
				ht2.Add("color",new Color(0.6f, 0.3f, 0.3f));
				ht2.Add("namedcolorvalue", iTween.NamedValueColor._EmissionColor);
				iTween.ColorTo(this.gameObject,ht2);
			}
		}
	}

	public void OnRelease(){
		Debug.Log ("released");
		if (held) {
			held = false;
			// The position is restored for any discovered tile, but the emission is reset to black
			// only for diggable ones, matching what OnHold tinted.
			if(tile.discovered)
			{
				Hashtable ht = new Hashtable();
				ht.Add("y",0);
				ht.Add("time",0.2f);
				iTween.MoveTo(this.gameObject,ht);

				if(tile.isDiggable)
				{
					Hashtable ht2 = new Hashtable();
					ht2.Add("time",0.2f);
					ht2.Add("color",Color.black);
					ht2.Add("namedcolorvalue", iTween.NamedValueColor._EmissionColor);
					iTween.ColorTo(this.gameObject,ht2);
				}
			}
		}
	}

	public void OnTap(){

			if(BuildMenu.currentMode == BuildMenu.buildMode.DIG)
			{

				// Rock, walkable and undiscovered tiles cannot be marked; tapping a valid tile
				// twice turns the mark on and then off.
				if(tile.tType != Tile.tileType.ROCK && !tile.walkable && tile.discovered)
				{
						tile.markedForDig = !tile.markedForDig;//set the new marked for dig state for this tile
						setGlow();

					// LevelGen is notified on both marking and unmarking.
					LevelGen.instance.OnMinedBlock();
					
					GameObject.Find("buildplacer").GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.click);
				}

			}

		
		if(onTapCallback != null)
			onTapCallback();
	}

	/// <summary>
	/// Tweens the emission over 0.2 seconds: dim green when the tile is marked for dig, black
	/// otherwise; non-diggable or undiscovered tiles are left untouched.
	/// </summary>
	void setGlow()
	{
		if(tile.isDiggable && tile.discovered){
			if(tile.markedForDig)
			{
				Hashtable ht = new Hashtable();
				ht.Add("time",0.2f);
				ht.Add("color",new Color(0.1f, 0.3f, 0.1f));
				ht.Add("namedcolorvalue", iTween.NamedValueColor._EmissionColor);
				iTween.ColorTo(this.gameObject,ht);
			}
			else{
				Hashtable ht = new Hashtable();
				ht.Add("time",0.2f);
				ht.Add("color",Color.black);
				ht.Add("namedcolorvalue", iTween.NamedValueColor._EmissionColor);
				iTween.ColorTo(this.gameObject,ht);
			}
		}
	}
	/// <summary>
	/// Same colours as setGlow, but written straight into the material, for use right after
	/// ChangeTile swaps materials.
	/// </summary>
	void setGlowImmediate()
	{
		if(tile.isDiggable && tile.discovered)
		{
			if(tile.markedForDig)
			{
				blockModel.material.SetColor("_EmissionColor", new Color(0.1f, 0.3f, 0.1f));
			}
			else
			{
				blockModel.material.SetColor("_EmissionColor", Color.black);
			}
		}
	}

	public void digAnim()
	{
		// Bounces the block 0.5 units upward over 0.4 seconds.
		iTween.PunchPosition(this.gameObject, new Vector3(0,0.5f,0), 0.4f);
	}

	/// <summary>
	/// Rebinds the block to t and rebuilds its look: the fog look when the tile is undiscovered and
	/// fog of war is on, otherwise visibility, collider, mesh, material and prop chosen by tile
	/// type.
	/// </summary>
	public void ChangeTile(Tile t)
	{

		tile = t;

		if(blockMesh == null)
		{
			blockMesh = this.GetComponent<MeshFilter>();
		}

		// The old prop is destroyed first, so changing tile type never leaves a stale prop behind.
		if(prop != null)
		{
			GameObject.Destroy(prop);
		}
		if(!tile.discovered && LevelGen.instance.fogOfWarOn){
			
			blockModel.enabled = true;
			
			// Every fogged block uses the first soil mesh with the shared fog material, hiding
			// what lies beneath.
			blockMesh.mesh = MaterialLibrary.instance.SoilMeshes[0];
			blockModel.material = MaterialLibrary.instance.Fog;
			
			isFog = true;

		}else{

			isFog = false;

			if(!tile.isBlock)
			{
				blockModel.enabled = false;
				GetComponent<Collider>().enabled = false;
			}
			else{
				blockModel.enabled = true;
				GetComponent<Collider>().enabled = true;
			}

			if(tile.tType == Tile.tileType.ROCK)
			{
				// Random.Range with ints excludes its upper bound, so m indexes a valid material;
				// the matching mesh array needs at least as many entries.
				int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.Rock.Length);
				blockMesh.mesh = MaterialLibrary.instance.RockMeshes[m];
				blockModel.material = MaterialLibrary.instance.Rock[m];
			}
			else if(tile.tType == Tile.tileType.SOIL)
			{
				int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.Soil.Length);
				blockMesh.mesh = MaterialLibrary.instance.SoilMeshes[m];
				blockModel.material = MaterialLibrary.instance.Soil[m];
			}
			else if(tile.tType == Tile.tileType.CLAY)
			{
				// Clay and iron only swap the material and keep the current mesh.
				blockModel.material = MaterialLibrary.instance.Clay;
			}
			
			else if(tile.tType == Tile.tileType.IRON)
			{
				blockModel.material = MaterialLibrary.instance.Iron;
			}

			else if(tile.tType == Tile.tileType.GOLD)
			{

				// Gold picks its look by value: 3, 5 and 10 map to three sets, and any other value
				// keeps the previous mesh and material.
				if(tile.value == 3)
				{
					int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.Gold.Length);
					blockMesh.mesh = MaterialLibrary.instance.GoldMeshes[m];
					blockModel.material = MaterialLibrary.instance.Gold[m];
				}
				else if(tile.value == 5)
				{
					int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.Gold2.Length);
					blockMesh.mesh = MaterialLibrary.instance.Gold2Meshes[m];
					blockModel.material = MaterialLibrary.instance.Gold2[m];
				}
				else if(tile.value == 10)
				{
					int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.Gold3Meshes.Length);
					blockMesh.mesh = MaterialLibrary.instance.Gold3Meshes[m];
					blockModel.material = MaterialLibrary.instance.Gold3;
				}
			}
			else if(tile.tType == Tile.tileType.RUBY)
			{
				gameObject.name = "ruby";
				int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.RubyMeshes.Length);
				blockMesh.mesh = MaterialLibrary.instance.RubyMeshes[m];
				blockModel.material = MaterialLibrary.instance.Ruby;
			}
			
			else if(tile.tType == Tile.tileType.EMERALD)
			{
				gameObject.name = "emerald";
				int m = UnityEngine.Random.Range(0,MaterialLibrary.instance.EmeraldMeshes.Length);
				blockMesh.mesh = MaterialLibrary.instance.EmeraldMeshes[m];
				blockModel.material = MaterialLibrary.instance.Emerald;
			}

			// A separate chain from the material one above: it attaches props and names, and none
			// of its types are among those given materials there.
			if(tile.tType == Tile.tileType.STAIRS)
			{
				gameObject.name = "stairs";
				prop = Instantiate(Resources.Load("props/stairs")) as GameObject;
				prop.transform.parent = this.transform;
				prop.transform.localPosition = Vector3.zero;
			}
			else if(tile.tType == Tile.tileType.STAIRSDOWN)
			{
				gameObject.name = "stairsdown";
				prop = Instantiate(Resources.Load("props/stairsdown")) as GameObject;
				prop.transform.parent = this.transform;
				prop.transform.localPosition = Vector3.zero;
			}

			else if(tile.tType == Tile.tileType.GRAVE)
			{
				gameObject.name = "spawn";

				// Depth selects the spawner prop: 0 is the dock, 1 to 5 gravespawn, 6 to 10
				// hellspawn, 11 to 15 cultspawn; for example, depth 7 gives hellspawn.
				if(tile.depth == 0)
				{
					prop = Instantiate(Resources.Load("props/dock")) as GameObject;
				}
				else if(tile.depth <=5)
				{
					prop = Instantiate(Resources.Load("props/gravespawn")) as GameObject;
				}
				else if(tile.depth <=10)
				{
					prop = Instantiate(Resources.Load("props/hellspawn")) as GameObject;
				}
				else if(tile.depth <=15)
				{
					prop = Instantiate(Resources.Load("props/cultspawn")) as GameObject;
				}

				prop.transform.parent = this.transform;
				prop.transform.localPosition = Vector3.zero;
				prop.GetComponent<spawner>().currentTile = tile;
				// The dock keeps its authored facing; deeper spawners get a random yaw.
				if(tile.depth != 0){
					prop.transform.Rotate( new Vector3(0, Random.Range(0f,360f), 0) );
				}
				
				spawner spawn = prop.GetComponent<spawner>();
				spawn.currentTile = tile;
				// Each spawner gets an on-screen countdown from EffectManager that follows its
				// transform.
				EffectManager.instance.spawnSpawnTimer(spawn);

			}

			else if(tile.tType == Tile.tileType.BOSS)
			{
				gameObject.name = "boss";
				// Boss props exist only for depths 5, 10 and 15.
				if(tile.depth == 5)
				{
					prop = Instantiate(Resources.Load("props/graveboss")) as GameObject;
				}
				else if(tile.depth == 10)
				{
					prop = Instantiate(Resources.Load("props/hellboss")) as GameObject;
				}
				else if(tile.depth == 15)
				{
					prop = Instantiate(Resources.Load("props/cultboss")) as GameObject;
				}
				prop.transform.parent = this.transform;
				prop.transform.localPosition = Vector3.zero;

				spawner spawn = prop.GetComponent<spawner>();
				spawn.currentTile = tile;
				EffectManager.instance.spawnSpawnTimer(spawn);

			}

			else if(tile.tType == Tile.tileType.HOME)
			{
				string type = "shack";

				// Value 2 gives home_sm, 3 gives home, and any other value gives the shack; the
				// chosen name is both the object name and the prop resource name.
				if(tile.value == 2)
					type="home_sm";
				else if(tile.value == 3)
					type="home";

				gameObject.name = type;
				prop = Instantiate(Resources.Load("props/"+type)) as GameObject;
				prop.transform.parent = this.transform;
				prop.transform.localPosition = Vector3.zero;
				prop.transform.Rotate( new Vector3(0, Random.Range(0f,360f), 0) );
			}

			else if(tile.tType == Tile.tileType.TREE)
			{
				string type = "tree";

				// Alternates tree models by coordinate parity: x 3 and y 4 give 12, which is even,
				// so tree2; x 3 and y 5 give 15, so tree.
				if( (tile.x * tile.y) % 2 == 0 )
				{
					type += "2";
				}

				gameObject.name = "tree";
				prop = Instantiate(Resources.Load("props/"+type)) as GameObject;
				prop.transform.parent = this.transform;
				prop.transform.localPosition = Vector3.zero;
				prop.transform.Rotate( new Vector3(0, Random.Range(0f,360f), 0) );
			}

			else if(tile.tType == Tile.tileType.GRASS)
			{
				gameObject.name = "grass";
				prop = Instantiate(Resources.Load("props/grass")) as GameObject;
				prop.transform.parent = this.transform;
				// Sinks the grass between 0.4 and 0.5 units and gives it a slight random
				// near-white tint, so neighbouring patches differ.
				prop.transform.localPosition = new Vector3(0, Random.Range(-0.4f, -0.5f), 0);
				prop.GetComponent<Renderer>().material.color = new Color(
					Random.Range(0.9f, 1.0f),
					Random.Range(0.9f, 1.0f),
					Random.Range(0.9f, 1.0f)
					);
			}
			else if (tile.tType == Tile.tileType.ROADTRACK)
			{
				gameObject.name="roadtrack";
				prop = Instantiate(Resources.Load("props/roadtrack")) as GameObject;
				prop.transform.parent = this.transform;
				prop.transform.localPosition = new Vector3(0,-0.4f,0);
				// Below the surface, the track uses the shared Track material instead of the
				// prefab's own.
				if(tile.depth>0){
				prop.GetComponent<Renderer>().material=MaterialLibrary.instance.Track;
				}
			}
		}
		// Reapplies the dig-mark glow, since the material may just have been replaced.
		if(tile.isDiggable)
		{
			setGlowImmediate();
		}

	}

	/// <summary>
	/// Play-mode debug view: a sphere coloured from green at a heat score of 0 toward red, reaching
	/// full red at 10000 and staying there above it; 5000 gives the midpoint.
	/// </summary>
	public void OnDrawGizmos()
	{
		if(!Application.isPlaying)
			return;

		int score = LevelGen.instance.homeMap.heatScore[tile.x, tile.y, tile.depth];

		if(score == 0)
			Gizmos.color = Color.green;
		else
			Gizmos.color = Color.Lerp(Color.green, Color.red, score / 10000f);

		Gizmos.DrawSphere(transform.position,0.2f);
	}
}
