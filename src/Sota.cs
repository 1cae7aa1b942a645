/*
 * Base behaviour for a Sota cell. Start registers the cell with Main.Ins and links it either to a
 * parent SotaSpec as a slave or to its own SotaSpec, giving it a shared or own HP. Enter and Exit
 * lift and lower the cell on hover and set Main.Ins.SelectedSota. CurMat and SelRem spawn a
 * selection outline tinted with the current or remove material, which UnSelRem and UnCurMat
 * destroy. Choosed shows the localised name and a range sphere that UnCurMat destroys later.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Sota : MonoBehaviour
{
    public GameObject UI;
    public Constraction Base;
    /// <summary>
    /// Master is the parent's SotaSpec when there is one, otherwise this object's own SotaSpec, so
    /// a top-level SotaSpec is its own Master.
    /// </summary>
    public SotaSpec Master;
    public List<Material> BufferMeshRen = new List<Material>();
    public HP hp;
    public bool NoAddReal;
    public bool Stop;
    public bool UnUse;

    [Space(30)]

    public GameObject SelectionBound;
    public List<SelMeshRenStr> selMeshRen;


    public List<Sota> Neibs;
    public List<GameObject> Slots;
    public List<SotaButton> Buttons;

    [HideInInspector]

    public SotaStorage Store;
    [HideInInspector]
    public BuildingScr Building;
    [HideInInspector]
    public SotaSpecFactory Factory;
    [HideInInspector]
    public SotaSpecProdaction Prodaction;
    [HideInInspector]
    public LabProdaction labProdaction;

    /// <summary>
    /// Start records the resting position and a point 0.3 higher; hover moves the cell between
    /// them.
    /// </summary>
    Vector3 Uper;
    public Vector3 NeUper;
    public Vector3 SlotNeUper;

    public ParticleSystem stopVfx;

    public GameObject RangeSphere;
    Transform RangeTrans;

    public GameObject SpecialSelectionBound;

    public virtual void Choosed()
    {
        TabGroup.Ins.BuildName.text = Localisation.GetLocalisedValue(Base.Header.key);
        if (RangeSphere != null)
        {
            // The sphere has no parent and is placed once; UnCurMat destroys it.
            var r = Instantiate(RangeSphere, new Vector3(0, 0, 0), Quaternion.identity);
            r.transform.localScale = new Vector3(Base.ShootingDistanceMaxAdd, Base.ShootingDistanceMaxAdd, Base.ShootingDistanceMaxAdd);
            r.transform.localPosition = new Vector3(0, 0, 0);
            RangeTrans = r.transform;
            RangeTrans.position = this.gameObject.transform.position;
        }
            if(Base.name == "BeeFactory" && Tutorial.ins != null)
        {
            Tutorial.ins.StartTutorialKindergartenTwo();
        }
    }

    public virtual void Start()
    {
        if(GetComponent<SotaTrigger>() == null)
        {
            gameObject.AddComponent<SotaTrigger>();
        }
        NeUper = transform.position;
        Uper = transform.position + Vector3.up * 0.3f;

        stopVfx = Instantiate(Main.Ins.StopVfx, transform.position + Vector3.up * 3, Main.Ins.StopVfx.transform.rotation, transform).GetComponentInChildren<ParticleSystem>();
        stopVfx.gameObject.SetActive(false);

        // transform.parent must exist here, or the GetComponent call throws
        // NullReferenceException.
        SotaSpec SS = transform.parent.GetComponent<SotaSpec>();
        if (!NoAddReal)
        {
            Main.Ins.RealSots.Add(this);    
        }
        // A child of a SotaSpec shares the parent's HP, adding one if it is missing, and joins
        // Slaves only once. Store must be set before Start to be linked: as an input when get is
        // set, and as StorageOut when give is set and that slot is still empty, so the first
        // giving child wins.
        if (SS != null)
        {
            HP hp = SS.GetComponent<HP>();
            Master = SS;
            if(hp == null)
            {
                hp = SS.gameObject.AddComponent<HP>();
            }
            this.hp = hp;
            if (!SS.Slaves.Contains(this))
            {
                SS.Slaves.Add(this);
            }
            if (Store != null)
            {
                if (Store.get && !SS.StorageIn.Contains(Store))
                {
                    SS.StorageIn.Add(Store);
                }
                if (Store.give && SS.StorageOut == null)
                {
                    SS.StorageOut=Store;
                }

            }
        }
        else
        {
            // A standalone cell takes its own SotaSpec as Master, gets its own HP unless UnUse is
            // set, and joins Main.Ins.Sots.
            SS = GetComponent<SotaSpec>();
            if (SS != null)
            {
                Master = SS;
            }
            HP hp = GetComponent<HP>();
            if (hp == null && !UnUse)
            {
                hp = gameObject.AddComponent<HP>();
            }
            this.hp = hp;
            Main.Ins.Sots.Add(this);
        }
        // The third argument is true only while Main.Ins.Slots holds entries.
        Main.Ins.Check(this, true, (Main.Ins.Slots.Count > 0));
    }
    public void CurMat()
    {
        if (SelectionBound == null)
        {
            if (Base.SelectionBoundPrefab != null || SpecialSelectionBound != null)
            {
                // SpecialSelectionBound overrides the base prefab, and the prefab's world position
                // and rotation become the local offset under this cell.
                GameObject Prefab = Base.SelectionBoundPrefab;
                if (SpecialSelectionBound)
                {
                    Prefab = SpecialSelectionBound;
                }
                SelectionBound = Instantiate(Prefab, transform.position, Quaternion.identity, transform);
                SelectionBound.transform.localPosition = Prefab.transform.position;
                SelectionBound.transform.localRotation = Prefab.transform.rotation;
            }
        }

        if (SelectionBound != null)
        {
            var MeshRen = SelectionBound.GetComponent<MeshRenderer>();
            // materials returns a copy of the array, so the changed slot must be assigned back.
            var Mat = MeshRen.materials;
            Mat[0] = Main.Ins.CurrentMat;
            MeshRen.materials = Mat;
        }
    }
    public void SelRem()
    {
        // Only the selected cell in rubber mode is marked, with Main.Ins.RemoveMat in slot 0.
        if (Main.Ins.RubberMode && Main.Ins.SelectedSota == this)
        {
            if (SelectionBound == null)
            {
                if (Base.SelectionBoundPrefab != null || SpecialSelectionBound != null)
                {
                    GameObject Prefab = Base.SelectionBoundPrefab;
                    if (SpecialSelectionBound)
                    {
                        Prefab = SpecialSelectionBound;
                    }
                    SelectionBound = Instantiate(Prefab, transform.position, Quaternion.identity, transform);
                    SelectionBound.transform.localPosition = Prefab.transform.position;
                    SelectionBound.transform.localRotation = Prefab.transform.rotation;
                }
            }
            if (SelectionBound != null)
            {
                var MeshRen = SelectionBound.GetComponent<MeshRenderer>();
                var Mat = MeshRen.materials;
                Mat[0] = Main.Ins.RemoveMat;
                MeshRen.materials = Mat;
            }
        }
    }
    public void UnSelRem()
    {
        if (Main.Ins.RubberMode)
        {
            if (SelectionBound != null)
            {
                Destroy(SelectionBound);
                SelectionBound = null;
            }
        }
    }
    public void UnCurMat()
    {

        // This also removes the range sphere from Choosed, which the rubber-mode methods leave in
        // place.
        if (RangeTrans != null)
        {
            Destroy(RangeTrans.gameObject);
        }
        if (SelectionBound != null)
        {
            Destroy(SelectionBound);
            SelectionBound = null;
        }
    }
    public virtual void Enter()
    {
        
        if (!Main.Ins.BuildingMode)
        {

            // && binds tighter than ||, so this passes for a cell that is its own master or has
            // none; slave cells never lift.
            if (Master != null && Master.transform == transform || Master == null)
            {
                // There is no selection while any slot is open, for UnUse cells, or during
                // Main.Ins.iteration.
                if (Main.Ins.Slots.Count == 0 && !UnUse && !Main.Ins.iteration)
                {
                    Main.Ins.SelectedSota = this;
                    transform.position = Uper;
                    MainMenuController.Ins.HoverS.PlayOneShot(MainMenuController.Ins.HoverC);
                }
            }
        }
        SelRem();
    }
    public virtual void Exit()
    {
        // This runs first because it destroys the outline in rubber mode; CurMat below rebuilds
        // the outline with the current material if this is Main.Ins.CurentSota.
        UnSelRem();
        if (!Main.Ins.BuildingMode)
        {
            if (Master != null && Master.transform == transform || Master == null)
            {
                if (!UnUse)
                {
                    if (Main.Ins.SelectedSota == this)
                    {
                        if (Main.Ins.CurentSota == this)
                        {
                            CurMat();
                        }
                        Main.Ins.SelectedSota = null;
                        if (transform != null)
                        {
                            transform.position = NeUper;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unlike Exit, this drops the cell to NeUper without any mode or ownership checks.
    /// </summary>
    public void NullCurent()
    {
        transform.position = NeUper;
        if (Main.Ins.SelectedSota == this)
        {
            Main.Ins.SelectedSota = null;
        }
    }
}
