/*
 * Shows the Ammo object on request and hides it again after about 0.8 seconds of physics time,
 * exposing the last instance to wake through the static Ins.
 */
using UnityEngine;

public class ReloadIcon : MonoBehaviour
{
    public float LifeTimer;
    public bool Showed;
    public GameObject Ammo;
    public static ReloadIcon Ins;

    private void Awake()
    {
        Ins = this;
    }
    private void FixedUpdate()
    {
        if (Ammo.activeSelf)
        {
            LifeTimer += Time.fixedDeltaTime;
            if (LifeTimer > 0.8f)
            {
                LifeTimer = 0;
                Ammo.SetActive(false);
            }
        }
    }
    public void setOn()
    {
        // Showed stops repeat calls from showing the icon again.
        if (!Showed)
        {
            Ammo.SetActive(true);
            LifeTimer = 0;
            Showed = true;
        }
    }
}
