/*
 * Moves the camera by keyboard axes and by a swappable touch input state. When focusedOn is set,
 * the camera eases toward it and ignores input. Otherwise the current state handles input each
 * frame and may hand over to a new state, which gets exit and enter calls. Swipe momentum decays
 * toward zero, and moves are held within fixed bounds.
 */
using UnityEngine;
using Assets.TouchInputStates;

public class CameraControls : UnityEngine.MonoBehaviour {
  public UnityEngine.Vector2 startPos;
  public UnityEngine.Vector2 lastPos;
  public UnityEngine.Vector2 swipeMomentum = new UnityEngine.Vector2();

  float swipeDeltaMinimum = 0.5f;

  float longpressTime = 0.3f;

  InputState inputState;

  public static UnityEngine.Vector2 focusedOn;

  void Update () {
    // A zero vector means no focus; focusing on world point (0,0) therefore also counts as no
    // focus.
    if (focusedOn != UnityEngine.Vector2.zero) {
      // The camera eases toward a point offset by -11.5 in x and -7 in z, covering a share of the
      // gap set by Time.deltaTime * 5 each frame.
      transform.position = Vector3.Lerp(transform.position, new Vector3(focusedOn.x - 11.5f, 0, focusedOn.y - 7), Time.deltaTime * 5);
      return;
    }

    if (inputState == null) {
      inputState = Input.touchSupported ? new T_DefaultInputState() : new M_DefaultInputState();
    }
    InputState n = inputState.handleInput(this);
    // A state returns null to stay active; otherwise the old state exits before the new one
    // enters.
    if (n != null) {
      inputState.exitState(this);
      inputState = n;
      inputState.enterState(this);
    }
    swipeMomentum = Vector2.Lerp(swipeMomentum, Vector2.zero, Time.deltaTime * 5);

    var delta = new UnityEngine.Vector2(UnityEngine.Input.GetAxis("Horizontal"), UnityEngine.Input.GetAxis("Vertical"));

    moveCam(delta);
	}

  public void OnGUI() {
  }

  public void moveCam(Vector2 delta) {

    // Each axis stops only when moving further out: x stays within about -11 to 10 and z within
    // -10 to 11.
    if (transform.position.x > 10 && delta.x > 0) {
      delta.x = 0;
    }
    if (transform.position.x < -11 && delta.x < 0) {
      delta.x = 0;
    }
    if (transform.position.z > 11 && delta.y > 0) {
      delta.y = 0;
    }
    if (transform.position.z < -10 && delta.y < 0) {
      delta.y = 0;
    }
    transform.Translate(new UnityEngine.Vector3(delta.x * 0.2f, 0, delta.y * 0.2f));
  }
	
	public void zoomCam(float delta) {
    // delta multiplies rather than adds: a field of view of 60 with delta 1.1 gives 66, which is
    // clamped to 65, and the height is clamped to 5 to 7.
    float result = Camera.main.fieldOfView * delta;
		Camera.main.fieldOfView = Mathf.Clamp(result, 30, 65);
		GetComponent<Camera>().transform.position = new Vector3(GetComponent<Camera>().transform.position.x, Mathf.Clamp(Camera.main.transform.position.y * delta,5f,7f), Camera.main.transform.position.z);
	}

  public void addMomentum(Vector2 delta) {
    // New momentum is averaged with the old, so (0,0) plus a swipe of (4,0) gives (2,0).
    swipeMomentum = (swipeMomentum + delta) / 2;
  }
}
