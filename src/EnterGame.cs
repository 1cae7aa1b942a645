/*
 * Removes Panel when Enter or keypad Enter is pressed, or play is called, as long as the text
 * field contains a fixed code anywhere in it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnterGame : MonoBehaviour
{
    public GameObject Panel;
    public TMPro.TextMeshProUGUI text;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter)|| Input.GetKeyDown(KeyCode.Return))
        {
            play();
        }
    }

    public void play()
    {
        if (text.text.Contains("777555"))
        {
            Destroy(Panel);
        }
    }

}
