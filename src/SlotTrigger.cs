/*
 * Handles pointer input on a slot. A left click calls Main.Ins.Spawn at this transform while the
 * real cell count is below Main.Ins.MaxSots. At the cap it plays a block sound and emphasises a
 * tab button instead. Hovering shows the Shadow object, and leaving hides it.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlotTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject Shadow;
    public void OnPointerClick(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            int sots = Main.Ins.RealSots.Count;
            if (sots < Main.Ins.MaxSots)
            {
                Main.Ins.Spawn(transform);
                if (Tutorial.ins != null)
                {
                    Tutorial.ins.BuildSota++;
                }
                // sots was counted before Spawn, so with MaxSots 20 and sots 19 this click reaches
                // the cap and sets the Steam achievement.
                if (sots == Main.Ins.MaxSots - 1 && SteamManager.Initialized)
                {
                    SteamUserStats.RequestCurrentStats();
                    SteamUserStats.SetAchievement("MetropolisAchHeader");
                    SteamUserStats.StoreStats();
                }
            }
            else
            {
                SoundManager.SM.BuildBlock.Play();
                MainMenuController.Ins.SotaTB.MakeBolder();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Shadow.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Shadow.SetActive(false);
    }
}
