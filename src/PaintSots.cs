/*
 * Swaps the base colour texture of the GreatAtlas material between NormalAtlas and NextAtlas when
 * the DoPaint or RePaint flag is set, and records which one is in use in Main.Ins.NewEpoch. Ins
 * holds the instance that awoke last.
 */
using System.CodeDom.Compiler;
using UnityEngine;

public class PaintSots : MonoBehaviour
{
    public bool DoPaint;
    public bool RePaint;
    public Material GreatAtlas;
    public Texture NormalAtlas;
    public Texture NextAtlas;
    public Constraction Sot2;
    public static PaintSots Ins;
    void Awake()
    {
        Ins = this;
    }
    void Start()
    {
        
    }
    void Update()
    {
        if (DoPaint)
        {
            // Each flag is cleared before acting, so setting it once causes one swap.
            DoPaint = false;
            Lvl3Sota();
            PaintOldSots();
            Main.Ins.NewEpoch = true;
        }
        if (RePaint)
        {
            RePaint = false;
            DefoultSota();
            Main.Ins.NewEpoch = false;
        }
    }
    public void Lvl3Sota()
    {
        GreatAtlas.SetTexture("_BaseColorMap", NextAtlas);
    }
    public void DefoultSota()
    {
        GreatAtlas.SetTexture("_BaseColorMap", NormalAtlas);
    }
    public void PaintOldSots()
    {

    }
}
