/*
 * A three-page tutorial driven by animator triggers. Enabling plays Start, and NextPage advances
 * from First or Second. On the last page it closes the menu, restores Time.timeScale to
 * Main.Ins.GameSpeed and clears Main.Ins.Tutor.
 */
using UnityEngine;

public class TutorController : MonoBehaviour
{
    public GameObject First;
    public GameObject Second;
    public GameObject Third;
    public Animator anim;
    void OnEnable()
    {
        anim.SetTrigger("Start");
    }
    public void Arar()
    {
        // Pauses the game by setting timeScale to zero.
        Time.timeScale = 0;
    }
    public void NextPage()
    {
        if (First.activeSelf)
        {
            anim.SetTrigger("Next");
        }
        else
        {
            if (Second.activeSelf)
            {
                anim.SetTrigger("NextTwo");
                
            }
            else
            {
                MainMenuController.Ins.TutorMenu.SetActive(false);
                Time.timeScale = Main.Ins.GameSpeed;
                Main.Ins.Tutor = false;
            }
        }

    }
}
