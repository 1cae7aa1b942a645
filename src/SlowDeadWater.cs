/*
 * Enter and Stay run the same steps, so a flyer already inside a layer 7 or 3 trigger when its HP
 * reaches zero is still caught on a later physics step. Setting dead at the end makes the sequence
 * run once per object; until HP is at or below zero, contacts do nothing.
 */
using UnityEngine;

/// <summary>
/// Once HP is at or below zero and the flyer touches layer 7 or 3, it swaps its wing materials to opaque,
/// stops the crash particles, spawns a splash and raises drag so it sinks slowly.
/// </summary>
public class SlowDeadWater : MonoBehaviour
{
    public Rigidbody rb;
    public GameObject WaterExplFX;
    public ParticleSystem[] CrushVfx;
    public GameObject CrushVfx4;
    public MeshRenderer[] TransparentKrilo;
    public Material OraqueKrilo;
    public bool dead;
    private HP hp;

    private void Start() 
    {
        // Cached once; without an HP component the hp checks below stay false and nothing happens.
        hp = GetComponent<HP>();    
    }

    private void OnTriggerEnter(Collider Attack)
    {
        if(!dead)
        {
            if ((Attack.gameObject.layer == 7 || Attack.gameObject.layer == 3))
            {
                // Unity's bool conversion is false for a missing or destroyed component, so this
                // also guards the hp.hp read.
                if (hp && hp.hp <= 0f)
                {    
                    if(TransparentKrilo != null)
                    {
                        foreach(var wing in TransparentKrilo)
                        {
                            // Renderer.materials returns an array copy, so the slots are edited on
                            // it and written back below to take effect.
                            Material[] materials = wing.materials;
                            materials[0] = OraqueKrilo;

                            // Only the first two slots are replaced; any further slots keep their
                            // materials.
                            if(materials.Length > 1)
                            {
                                materials[1] = OraqueKrilo;
                            }
                            
                            wing.materials = materials;
                        }
                    }    
                        
                    // Either effect may be left unset; each one is checked on its own.
                    if(CrushVfx4 != null)
                        CrushVfx4.SetActive(true);

                    if(CrushVfx != null)
                        foreach(var vfx in CrushVfx)
                            vfx.Stop();

                    Instantiate(WaterExplFX, transform.position, Quaternion.identity, Main.Ins.ShotFolder.transform);
                    
                    rb.drag = 5f;
                    dead = true;
                }
            }
        }
    }

    /// <summary>
    /// Catches HP reaching zero while the flyer already overlaps the trigger, since OnTriggerEnter
    /// fires only on entry.
    /// </summary>
    private void OnTriggerStay(Collider Attack)
    {        
        if(!dead)
        {
            if((Attack.gameObject.layer == 7 || Attack.gameObject.layer == 3))
            {
                if (hp && hp.hp <= 0f)
                {    
                    if(TransparentKrilo != null)
                    {
                        foreach(var wing in TransparentKrilo)
                        {
                            Material[] materials = wing.materials;
                            materials[0] = OraqueKrilo;

                            if(materials.Length > 1)
                            {
                                materials[1] = OraqueKrilo;
                            }
                            
                            wing.materials = materials;
                        }
                    }

                    if(CrushVfx4 != null)
                        CrushVfx4.SetActive(true);

                    if(CrushVfx != null)
                        foreach(var vfx in CrushVfx)
                            vfx.Stop();

                    Instantiate(WaterExplFX, transform.position, Quaternion.identity, Main.Ins.ShotFolder.transform);

                    rb.drag = 5f;
                    dead = true;
                }
            }
        }
    }
}
