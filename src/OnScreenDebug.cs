/*
 * Each frame writes the main camera's aspect and pixel width, the monitor and window widths, and
 * the setich string into one UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnScreenDebug : MonoBehaviour
{

    public Text text;
    public static OnScreenDebug Ins;
    public string setich;
    private void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        text.text = Camera.main.aspect.ToString() + "   " + Camera.main.pixelWidth.ToString() + "      " + Screen.currentResolution.width.ToString() + "  "+ Screen.width.ToString() + "   "+ setich;
    }
}
