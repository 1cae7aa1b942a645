/*
 * Animation-driven comic intro: NextSlide advances the Animator and plays a sound, and EndComics
 * restores game speed, hides the comic and starts the tutorial.
 */
using UnityEngine;

public class StartComics : MonoBehaviour
{
    public Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void EndComics()
    {
        Time.timeScale = Main.Ins.GameSpeed;
        MainMenuController.Ins.StartComics.SetActive(false);
        Tutorial.ins.StartTutorial();
    }

    public void SetTimeOnClose()
    {
        Time.timeScale = Main.Ins.GameSpeed;
    }

    public void NextSlide()
    {
        anim.SetTrigger("Next");
        MainMenuController.Ins.Vjih.Play();
    }
}
