/*
 * Holds the materials and meshes used for each tile kind, reached through an instance found by
 * GameObject name.
 */
using UnityEngine;

public class MaterialLibrary : MonoBehaviour {
	
	private static MaterialLibrary m_instance;
	public static MaterialLibrary instance
	{
		get
		{
			// The first access needs an active object named MaterialLibrary in the scene; the
			// result is cached after that.
			if (m_instance == null)
				m_instance = GameObject.Find("MaterialLibrary").GetComponent<MaterialLibrary>(); 
			
			return m_instance; 
		}
	}


	public Material[] Rock; 
    public Mesh[] RockMeshes; 

	public Material[] Soil;
    public Mesh[] SoilMeshes; 
	public Material Clay; 
	public Material Iron;
	public Material[] Gold;
    public Mesh[] GoldMeshes; 
	public Material[] Gold2;
    public Mesh[] Gold2Meshes;

    public Material Gold3; 
    public Mesh[] Gold3Meshes; 


    public Material Ruby; 
	public Mesh[] RubyMeshes; 
	public Material Emerald; 
    public Mesh[] EmeraldMeshes; 

    public Material Grass;
	public Material Tarmac; 
	public Material Track;
    public Material Fog;

    public Mesh StairsUp; 
	

}
