/*
 * Supplies eggs on a timer and reacts to the pointer. Every cooldownegg seconds, Update sets the
 * first empty holder in EggHolders to one egg. If it meets a destroyed holder first, it rebuilds
 * the list from Main.Ins.Storages instead. A left click opens the game statistics, and hovering
 * raises the object slightly and plays a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class King : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public List<SotaStorage> EggHolders;
    public float cooldownegg = 30;
    public float timer = 0;
    public Vector3 Uper;
    public Vector3 NeUper;
    public static King ins;


    private void Awake()
    {
        // The last instance becomes ins: a load puts a new queen in place of the old one.
        ins = this;
    }
    void Update()
    {
        timer += Time.deltaTime;
        bool rebuild = false;
        // At most one holder gains an egg per cooldown, and a null entry reached first means no
        // egg this round; the rebuild keeps only Egg storages tagged Finish.
        if (timer >= cooldownegg)
        {
            timer = 0;
            foreach (var Eggholer in EggHolders)
            {
                if (Eggholer == null)
                {
                    rebuild = true;
                    break;
                }
                if (Eggholer.current == 0)
                {
                    Eggholer.current = 1;
                    break;
                }
            }
            if (rebuild)
            {
                EggHolders = new List<SotaStorage>();
                foreach (var Stor in Main.Ins.Storages)
                {
                    if (Stor.type == Main.StoreType.Egg && Stor.tag == "Finish")
                    {
                        EggHolders.Add(Stor);
                    }
                }
            }
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            GameStats.Ins.gameStats.SetActive(true);
            GameStats.Ins.SwitchGameStats();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Restores the resting local height 2.2; OnPointerEnter raises it to 2.35.
        transform.localPosition = new Vector3(0, 2.2f, 0);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MainMenuController.Ins.HoverS.PlayOneShot(MainMenuController.Ins.HoverC);
        transform.localPosition = new Vector3(0, 2.35f, 0);
    }
}
