/*
 * Shows what a bee is carrying and plays the pick-up and drop effects. Start finds the Bee three
 * parents up, then matches the bucket and egg objects to that bee's buffer and ResType. PickRes
 * shows the carried item, giving the bucket mesh the material for the resource type or showing the
 * egg. DropRes hides the item again; for resources it also colours and plays this object's
 * particle system. Both methods play a sound at a random pitch and index ResColor and ResColorHEX
 * in the same order, Med at 0 through Ucrep at 5.
 */
using System;
using UnityEngine;
using Steamworks;

public class ResourcesBucket : MonoBehaviour
{
    /// <summary>
    /// Index order for both colour arrays; entry N matches the Nth member of StoreType (Med … Ucrep).
    /// </summary>
    [Header("0 оранжевый, 1 коричневый, 2 зелёный, 3 жёлтый, 4 синий, 5 чёрный")]
    public Material[] ResColor;
    /// <summary>
    /// Particle start colours used by DropRes, in the same index order as ResColor; both arrays
    /// need at least six entries or the Ucrep case goes out of range.
    /// </summary>
    public Color[] ResColorHEX;
    public GameObject ResBucketObj;
    public GameObject EggObj;
    public Bee bee;

    /// <summary>
    /// Cached in Start from components on this GameObject. ResMeshRenderer stays null when
    /// ResBucketObj is unassigned, so PickRes for a resource type needs ResBucketObj set.
    /// </summary>
    private ParticleSystemRenderer ResPatricleRenderer;
    private ParticleSystem ResPatricle;
    private MeshRenderer ResMeshRenderer;

    [Header("Audio")]
    public AudioSource Audio;
    public AudioClip DropReso;
    public AudioClip PickReso;
    public AudioClip PickEgg;
    public AudioClip DropEgg;

    void Start()
    {
        ResPatricleRenderer = GetComponent<ParticleSystemRenderer>();
        ResPatricle = GetComponent < ParticleSystem>();
        if (ResBucketObj != null)
        {
            ResMeshRenderer = ResBucketObj.GetComponent<MeshRenderer>();
        }
        

        // Needs at least three ancestors. When the great-grandparent has no Bee, the bee assigned
        // in the Inspector is kept.
        Bee parentBee = transform.parent.parent.parent.GetComponent<Bee>();
        if (parentBee != null)
        {
            bee = parentBee;
        }



        // A nonzero buffer means the bee already carries something. A carried egg is shown through
        // PickRes, which also plays the egg pick sound; for any other type the egg is hidden and
        // the bucket keeps its state from the scene.
        if (bee.buffer != 0)
            {
                if (bee.ResType != Main.StoreType.Egg)
                {
                    EggObj.SetActive(false);
                }
                else
                {
                    PickRes(bee.ResType);
                }
            }
        
        else
            {
                // Empty bee: the egg is hidden, and the bucket too if it is assigned.
                EggObj.SetActive(false);
            if (ResBucketObj != null)
            {
                ResBucketObj.SetActive(false);
            }
                
            }




    }

    public void DropRes(Main.StoreType type)
    {
        // The resource cases differ only in the colour index. The particle colour is set before
        // Play so the burst uses it, and types not listed here do nothing.
        switch (type)
        {
            case Main.StoreType.Med:

                if (ResPatricle != null)
                {
                    ResPatricle.startColor = ResColorHEX[0];
                }
                if (ResBucketObj != null)
                {
                    ResBucketObj.SetActive(false);
                }
                
                ResPatricle.Play();

                if (Audio)
                {
                    // Random.Range with floats includes both ends, so the pitch lies between 0.7
                    // and 1 and each drop sounds slightly different.
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(DropReso);
                }
                
                break;

            case Main.StoreType.Vosk:
                if (ResPatricle != null)
                {
                    ResPatricle.startColor = ResColorHEX[1];
                }
                if (ResBucketObj != null)
                {
                    ResBucketObj.SetActive(false);
                }
                ResPatricle.Play();

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(DropReso);
                }
                
                break;

            case Main.StoreType.Ambrosia:
                if (ResPatricle != null)
                {
                    ResPatricle.startColor = ResColorHEX[2];
                }
                if (ResBucketObj != null)
                {
                    ResBucketObj.SetActive(false);
                }
                
                ResPatricle.Play();

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(DropReso);
                }
                
                break;

            case Main.StoreType.Pilca:
                if (ResPatricle != null)
                {
                    ResPatricle.startColor = ResColorHEX[3];
                }
                if (ResBucketObj != null)
                {
                    ResBucketObj.SetActive(false);
                }
                ResPatricle.Play();

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(DropReso);
                }
                
                break;

            case Main.StoreType.Nectar:
                if (ResPatricle != null)
                {
                    ResPatricle.startColor = ResColorHEX[4];
                }
                if (ResBucketObj != null)
                {
                    ResBucketObj.SetActive(false);
                }
                ResPatricle.Play();

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(DropReso);
                }
                
                break;

            case Main.StoreType.Ucrep:
                if (ResPatricle != null)
                {
                    ResPatricle.startColor = ResColorHEX[5];
                }
                if (ResBucketObj != null)
                {
                    ResBucketObj.SetActive(false);
                }

                ResPatricle.Play();

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(DropReso);
                }
                
                break;

            // Eggs play no particles, and this case uses Audio directly, so Audio must be assigned
            // when eggs are dropped.
            case Main.StoreType.Egg:

                EggObj.SetActive(false);

                Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                Audio.PlayOneShot(DropEgg);

                break;
        }
    }

    public void PickRes(Main.StoreType type)
    {
        // Mirror of DropRes: the bucket material comes from the same index as the drop colour, and
        // the bucket is shown; eggs show EggObj instead. Unlisted types do nothing.
        switch (type)
        {
            case Main.StoreType.Med:
                // Example: Med uses ResColor[0], so its bucket material and its drop particles
                // (ResColorHEX[0]) share index 0.
                ResMeshRenderer.material = ResColor[0];
                ResBucketObj.SetActive(true);

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(PickReso);
                }

                break;

            case Main.StoreType.Vosk:
                ResMeshRenderer.material = ResColor[1];
                ResBucketObj.SetActive(true);

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(PickReso);
                }
                break;  

            case Main.StoreType.Ambrosia:
                ResMeshRenderer.material = ResColor[2];
                ResBucketObj.SetActive(true);

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(PickReso);
                }

                break;

            case Main.StoreType.Pilca:
                ResMeshRenderer.material = ResColor[3];
                ResBucketObj.SetActive(true);

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(PickReso);
                }
                break;

            case Main.StoreType.Nectar:
                ResMeshRenderer.material = ResColor[4];
                ResBucketObj.SetActive(true);

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(PickReso);
                }
                break;

            case Main.StoreType.Ucrep:
                ResMeshRenderer.material = ResColor[5];
                ResBucketObj.SetActive(true);

                if (Audio)
                {
                    Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                    Audio.PlayOneShot(PickReso);
                }
                break;

            case Main.StoreType.Egg:
                // As in DropRes, the egg case uses Audio directly, so it must be assigned.
                EggObj.SetActive(true);

                Audio.pitch = UnityEngine.Random.Range(.7f, 1f);
                Audio.PlayOneShot(PickEgg);
                break;
        }
    }

}
