using UnityEngine;
using UnityEngine.UI;

public class HighlightBuildButton : MonoBehaviour
{

    public BuildMenu.buildMode BuildMode;

    Button m_button;

    public ColorBlock selected;
    public ColorBlock deselected;


    // Use this for initialization
    void Start()
    {
        // Get script component for button to set highlights
        m_button = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        if (BuildMenu.currentMode == BuildMode)
            m_button.colors = selected;
        else
            m_button.colors = deselected;
    }
    

}
