/*
 * Road segment pooled and placed by PatternSystem. Awake finds its item groups, road line, fuel
 * pack and nitro among direct children and records the line's last knot as the attach offset for
 * the next segment. It then deactivates itself. Each enable switches on a random number of item
 * groups, plus the nitro for Special modules, and each disable hides them again.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(RoadType))]
[RequireComponent(typeof(MegaShapeLoft))]
[RequireComponent(typeof(MeshCollider))]
public class Module : MonoBehaviour {

    #region Enums
    public enum TypeOfModules
    {
        Standar,
        Special,
        Start
    }

    public enum ModuleLevel
    {
        Level1,
        Level2,
        Level3,
        TotalLevels
    }
    #endregion Enums


    MegaShapeLine line;
    /// <summary>
    /// Used to instantiate the next module in the correct position.
    /// </summary>
    public Vector3 FinalKnotPos { get { return finalKnotPos; } }
    private Vector3 finalKnotPos;

    public Transform barricadePos;
    public TypeOfModules typeOfModule;
    public ModuleLevel moduleLevel;    


    [SpaceAttribute(10)]
    Transform fuelPack;
    Transform nitro;

    [HideInInspector]
    public List<ItemGroup> itemGroups;
    int itemGroupsToActivate;

    void Awake()
    {
        this.GetAllItems<ItemGroup, ItemGroup>(this.itemGroups);
        this.line = this.GetAllItems<MegaShapeLine, MegaShapeLine>();
        this.fuelPack = this.GetAllItems<FuelPack, Transform>();
        this.nitro = this.GetAllItems<Nitro, Transform>();
        
        this.GetFinalKnotPoint();

        // The module starts inactive until PatternSystem places it. Fuel pack and nitro stay off
        // until EnableFuelPack or EnableNitro is called.
        this.gameObject.SetActive(false);
        if (this.fuelPack)
        {
            this.fuelPack.gameObject.SetActive(false);
        }
        if (this.nitro)
        {
            this.nitro.gameObject.SetActive(false); 
        }
    }

    void Reset()
    {
        if(this.typeOfModule == TypeOfModules.Special)
        {
            this.EnableNitro();
        }

        // Integer Random.Range excludes the maximum, so with 4 groups this picks 0 to 3 and
        // activates that many from the front of the list; every group is never on at once. The
        // count is kept so Hide turns off exactly the same groups.
        this.itemGroupsToActivate = Random.Range(0, this.itemGroups.Count);
        for (int i = 0; i < itemGroupsToActivate; i++)
        {
            this.itemGroups[i].gameObject.SetActive(true);
        }
    }

    void Hide()
    {
        if(this.fuelPack != null)
        {
            this.fuelPack.gameObject.SetActive(false);
        }
        if(this.nitro != null)
        {
            this.nitro.gameObject.SetActive(false);
        }
        
        for (int i = 0; i < itemGroupsToActivate; i++)
        {
            this.itemGroups[i].gameObject.SetActive(false);
        }
    }
    
    void GetFinalKnotPoint()
    {
        //para determinar el punto final del módulo cogemos el último knot de la MShell
        int lastKnot = this.line.splines[0].knots.Count - 1;
        // Uses the last knot of the first spline. PatternSystem adds its p to this module's
        // position to place the next module.
        this.finalKnotPos = this.line.splines[0].knots[lastKnot].p;
    }

    public bool EnableFuelPack()
    {
        if (this.fuelPack != null)
        {
            this.fuelPack.gameObject.SetActive(true);
            return true;
        }

        return false;

    }

    public void EnableNitro()
    {
        if(this.nitro != null)
        {
            this.nitro.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Scans only direct children. With a list it appends TOut from every child holding TFind and
    /// returns null; without one it returns TOut from the first match, or null if nothing matches.
    /// </summary>
    TOut GetAllItems<TFind, TOut>(List<TOut> listToAdd = null)
        where TFind : Component
        where TOut : Component
    {
        TFind item = null;
        for (int i = 0; i < this.transform.childCount; i++)
        {
            item = this.transform.GetChild(i).GetComponent<TFind>();
            if (item != null)
            {
                if(listToAdd != null)
                {
                    listToAdd.Add(item.GetComponent<TOut>());
                }
                else
                {
                    return item.GetComponent<TOut>();
                }
            }
        }

        return null;
    }

    void OnEnable()
    {
        this.Reset();
    }

    void OnDisable()
    {
        this.Hide();
    }
}
