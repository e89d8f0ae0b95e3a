/*
 * Panel base that holds the GameCanvas that instantiated it.
 */
using UnityEngine;

public class GamePanel : MonoBehaviour {

	public GameCanvas canvas;
}
