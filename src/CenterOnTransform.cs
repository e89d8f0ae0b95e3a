/*
 * Keeps a UI rect above a world object's screen position every frame while target is set.
 */
using UnityEngine;

public class CenterOnTransform : MonoBehaviour {
  public Transform target;
  public int padding = 15;

  RectTransform rectTransform;

  void Update() {
    if (target != null) {
      centerOn(target.transform.position);
    }
  }

  public void centerOn(Vector3 position) {
    var viewportPosition = Camera.main.WorldToScreenPoint(position);
    if (rectTransform == null) {
      rectTransform = GetComponent<RectTransform>();
    }
    // The rect is raised by its own height plus the padding of 15 pixels, so it sits above the
    // point.
    viewportPosition.y += rectTransform.sizeDelta.y;
    viewportPosition.y += padding;
    rectTransform.position = viewportPosition;
  }
}
