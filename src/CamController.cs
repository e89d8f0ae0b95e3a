/// <summary>
/// A camera holder found lazily by the GameObject name CamController, with a public yoffset value.
/// </summary>
public class CamController : UnityEngine.MonoBehaviour {
  private static CamController m_instance;

  public static CamController instance {
    get {
      if (m_instance == null) {
        m_instance = UnityEngine.GameObject.Find("CamController").GetComponent<CamController>();
      }
      return m_instance;
    }
  }

  public float yoffset;
}
