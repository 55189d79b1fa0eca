/*
 * Builds an endless road by moving a fixed set of pooled Module objects from modulesFolder rather
 * than creating new ones. Awake sorts them into the starting module, a special pool and three
 * standard pools by level. Start places the starting module and three level-1 modules end to end.
 * Modules in play sit in poolUsedModules in road order, and idle ones wait in their pools. Each
 * frame, once the car passes the first used module, that module is hidden and returned, and a new
 * one is chosen, placed after the last, given nitro or fuel as needed, and appended.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PatternSystem : MonoBehaviour {

#region Enums
    public enum TypeOfModules
    {
        Start,
        Standar,
        Special
    }
#endregion Enums
#region Serialized members

    public TypeOfModules currentTypeOfModules;
    public Module.ModuleLevel currentLevelModules;
    
    public Transform initPatternPoint;
    public Transform barricade;
    
    [HeaderAttribute("Modules ' Folder ' ")]
    [SpaceAttribute(15)]
    public Transform modulesFolder;
    
    [HeaderAttribute("Used Modules - Pool")]
    public List<Transform> poolUsedModules;

    [HeaderAttribute("Starting Module")]
    public Transform startingModule;

    [HeaderAttribute("Special Modules - Pool")]
    public List<Transform> poolSpecialModules;
    
    public List<Transform> poolStandarLevel1Modules;
    
    public List<Transform> poolStandarLevel2Modules;

    public List<Transform> poolStandarLevel3Modules;


    [Space(8)]
    [Range(4,15)]
    public int numOfReorderBetweenSpecialModule;
    /// <summary>
    /// Counts reorders since the start or since the last level change; it drives both
    /// special-module spacing and level progression.
    /// </summary>
    private int numberOfReorder;

    [Space(8)]
    [Range(0, 100)]
    [Header("Tanto por ciento de posibilidad de que aparezca un nitro")]
    public int percentToPlaceNitro;
    /// <summary>
    /// Set when the car reports low fuel, and cleared only once a new module actually has a fuel
    /// pack to enable.
    /// </summary>
    private bool needToPlaceFuel;

    [Space(8)]
    [Range(6, 30)]
    [Header("Número de modulos para pasar al siguiente nivel")]
    public int numOfModulesToNextLevel;

#endregion Serialized members

#region Private members    
    [Space(8)]
    private Transform firstPattern;
    private Vector3 currentInstantiatePosition;


#endregion Private members

# region Behaviour methods
    void Awake()
    {
        this.currentInstantiatePosition = Vector3.zero;

        this.GroupModulesByType();

    }

    void Start()
    {
        this.InitMap();
        this.WillNeedToPlaceFuelPack();
    }

	void Update()
    {
        this.CheckIfReorderIsNeeded();
        this.CheckIfNextLevelIsNeeded();
    }
#endregion Behaviour methods

#region Class methods
    TypeOfModules Next()
    {
       // A special module comes on every non-zero multiple: with spacing 5, reorders 5, 10 and 15
       // are special and the rest standard. The modulo needs a non-zero value; the Range attribute
       // keeps inspector edits between 4 and 15.
       if ((this.numberOfReorder % this.numOfReorderBetweenSpecialModule) == 0 && this.numberOfReorder != 0)
       {
           return TypeOfModules.Special;
       }

        return TypeOfModules.Standar;
    }

    void Action()
    {
        switch (this.currentTypeOfModules)
        {
            // Next never returns Start, so this case does nothing.
            case TypeOfModules.Start: break;
            case TypeOfModules.Standar:
                this.StandarReorder(); break;
            case TypeOfModules.Special:
                this.SpecialReorder(); break;
            default: break;
        }
    }

    void CheckIfReorderIsNeeded()
    {
        // The trigger is the first module's x plus its collider width plus 100. A module at x 200
        // with a 150-wide collider is recycled once the car's x passes 450, and at most one module
        // is recycled per frame.
        float mDistanceToReorder = this.firstPattern.position.x + (this.firstPattern.collider.bounds.size.x + 100);
        if (SingletonManager.Instance.carController.transform.position.x > mDistanceToReorder)
        {
            this.numberOfReorder++;
            this.currentTypeOfModules = this.Next();
            this.Action();
        }
    }

    void CheckIfNextLevelIsNeeded()
    {
        // Runs after the reorder check in Update, so a reorder that hits the level boundary still
        // picks its type with the old count. With numOfModulesToNextLevel 10 and spacing 5,
        // reorder 10 is special, then the count resets and the level rises. At Level3 the count
        // keeps growing without resets, and the guard keeps the level below TotalLevels.
        if (this.numberOfReorder > 0 && (this.numberOfReorder % this.numOfModulesToNextLevel) == 0 && this.currentLevelModules < Module.ModuleLevel.Level3)
        {
            this.numberOfReorder = 0;
            this.currentLevelModules++;
        }
    }
    
    
    void StandarReorder()
    {
        int mModuleIndex = 0;
        
        // The leaving module is hidden, which makes its OnDisable clear its items. It is returned
        // to its type or level pool and then removed from the head of the used list, so it can be
        // picked again right away.
        this.firstPattern.gameObject.SetActive(false);
        this.AddModuleToList(this.firstPattern, false);
        this.RemoveModuleFromList(null, true, 0);

        // currentInstantiatePosition holds this module's position, so adding its FinalKnotPos puts
        // the new module at its end.
        Transform mLastModuleReordered = this.poolUsedModules[this.poolUsedModules.Count - 1];

        Transform mNextStandarModule = null;

        // Every pool that can be rolled must be non-empty: Range(0, 0) yields 0, and indexing an
        // empty list throws.
        switch (this.currentLevelModules)
        {
            case Module.ModuleLevel.Level1:
                //30% posibilidad de que cambie a un módulo de nivel 2
                if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel2Modules.Count);
                    mNextStandarModule = this.poolStandarLevel2Modules[mModuleIndex];
                }
                else
                {
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel1Modules.Count);
                    mNextStandarModule = this.poolStandarLevel1Modules[mModuleIndex];
                }
                break;
            case Module.ModuleLevel.Level2:
                
                //10% posibilidad de que cambie a un módulo de nivel 3
                if (UnityEngine.Random.Range(0, 100) < 10)
                {
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel3Modules.Count);
                    mNextStandarModule = this.poolStandarLevel3Modules[mModuleIndex];
                }
                //10% de que baje a un módulo de nivel 1
                else if(UnityEngine.Random.Range(0, 100) > 90)
                {
                    // Reached when the first roll is 10 or more and a second, independent roll
                    // lands on 91 to 99. That is about 0.9 × 0.09, roughly 8% overall, leaving
                    // about 82% for level 2.
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel1Modules.Count);
                    mNextStandarModule = this.poolStandarLevel1Modules[mModuleIndex];
                }
                else
                {
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel2Modules.Count);
                    mNextStandarModule = this.poolStandarLevel2Modules[mModuleIndex];
                }
                break;
            case Module.ModuleLevel.Level3:
                //30% posibilidad de un módulo de nivel 3, si no de nivel 2
                if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel3Modules.Count);
                    mNextStandarModule = this.poolStandarLevel3Modules[mModuleIndex];
                }
                else
                {
                    mModuleIndex = UnityEngine.Random.Range(0, poolStandarLevel2Modules.Count);
                    mNextStandarModule = this.poolStandarLevel2Modules[mModuleIndex];
                }
                break;
        }


        //posiciono y activo el módulo seleccionado
        mNextStandarModule.position = this.currentInstantiatePosition + mLastModuleReordered.GetComponent<Module>().FinalKnotPos;
        // Activation runs Module.OnEnable, which picks the item groups; the nitro roll follows.
        mNextStandarModule.gameObject.SetActive(true);

        this.PlaceNitro(mNextStandarModule);


        this.currentInstantiatePosition = mNextStandarModule.position;
        
        // Must be appended before PlaceFuelPack, which only looks at the last entry of
        // poolUsedModules. mModuleIndex refers to the pool that was rolled, which matches because
        // RemoveModulesByLevel chooses the list from the module's own moduleLevel.
        this.AddModuleToList(mNextStandarModule);
        this.RemoveModuleFromList(mNextStandarModule, false, mModuleIndex);

        //Intento pintar un módulo de combustible
        this.PlaceFuelPack();

        // The barricade follows the oldest module still in play.
        this.firstPattern = this.poolUsedModules[0];

        this.barricade.position = this.firstPattern.GetComponent<Module>().barricadePos.position;
    }

    /// <summary>
    /// Same recycling as StandarReorder but drawn from the special pool, with no nitro roll and no
    /// fuel attempt here; Module.Reset enables the nitro itself when a Special module is activated.
    /// </summary>
    void SpecialReorder()
    {
        int reorderIndex = UnityEngine.Random.Range(0, this.poolSpecialModules.Count);
        this.firstPattern.gameObject.SetActive(false);
        this.AddModuleToList(this.firstPattern, false);
        this.RemoveModuleFromList(null, true, 0);

        Transform lastModuleReordered = this.poolUsedModules[this.poolUsedModules.Count - 1];

        Transform comingModule = this.poolSpecialModules[reorderIndex];
        comingModule.position = this.currentInstantiatePosition + lastModuleReordered.GetComponent<Module>().FinalKnotPos;
        comingModule.gameObject.SetActive(true);



        this.currentInstantiatePosition = comingModule.position;

        this.AddModuleToList(comingModule);
        this.RemoveModuleFromList(comingModule, false, reorderIndex);

        this.firstPattern = this.poolUsedModules[0];
        this.barricade.position = this.firstPattern.GetComponent<Module>().barricadePos.position;
    }
    

    /// <summary>
    /// With toUsedList false, the module returns to the pool matching its type and level. A Start
    /// module matches no case and is dropped, but the starting module is never put in the used
    /// list.
    /// </summary>
    void AddModuleToList(Transform moduleToAdd, bool toUsedList = true)
    {
        if (toUsedList)
        {
            this.poolUsedModules.Add(moduleToAdd);
        }
        else
        {
            Module mModule = moduleToAdd.GetComponent<Module>();
            switch (mModule.typeOfModule)
            {
                case Module.TypeOfModules.Standar:
                    this.GroupModulesByLevel(mModule);
                    break;
                case Module.TypeOfModules.Special:
                    this.poolSpecialModules.Add(moduleToAdd);
                    break;
            }
            
        }
    }

    /// <summary>
    /// fromUsedList removes by index from the used list, where index 0 is the oldest module.
    /// Otherwise the index refers to the module's type or level pool and must come from the same
    /// list the module was drawn from.
    /// </summary>
    void RemoveModuleFromList(Transform moduleToRemove = null, bool fromUsedList = true, int indexToRemove = 0)
    {
        if (fromUsedList)
        {
            this.poolUsedModules.RemoveAt(indexToRemove);
        }
        else
        {
            Module mModule = moduleToRemove.GetComponent<Module>();
            switch (mModule.typeOfModule)
            {
                case Module.TypeOfModules.Standar:
                    this.RemoveModulesByLevel(mModule,indexToRemove);
                    break;
                case Module.TypeOfModules.Special:
                    this.poolSpecialModules.RemoveAt(indexToRemove);
                    break;
            }
           
        }
    }
    

    /// <summary>
    /// The starting module stays outside every pool and the used list, so it is never recycled; the
    /// first used module is the level-1 one placed after it.
    /// </summary>
    void InitMap()
    {

        this.startingModule.position = this.initPatternPoint.position;
        this.startingModule.gameObject.SetActive(true);
        this.barricade.position = this.startingModule.GetComponent<Module>().barricadePos.position;
        this.currentInstantiatePosition = this.startingModule.position;

        //creamos un primer módulo aleatorio de nivel 1
        int moduleIndex = UnityEngine.Random.Range(0, this.poolStandarLevel1Modules.Count);
        Transform firstModule = this.poolStandarLevel1Modules[moduleIndex];
        firstModule.position = this.currentInstantiatePosition + this.startingModule.GetComponent<Module>().FinalKnotPos;
        firstModule.gameObject.SetActive(true);

        this.currentInstantiatePosition = firstModule.position;
        this.AddModuleToList(firstModule);
        this.RemoveModuleFromList(firstModule, false, moduleIndex);


        //Añadimos un par de modulos mas aleatorios antes de empezar a reordenar
        for (int i = 0; i < 2; i++)
        {
            // Together with firstModule, three level-1 modules are in play before any reordering.
            moduleIndex = UnityEngine.Random.Range(0, this.poolStandarLevel1Modules.Count);
            Transform lastModuleReordered = this.poolUsedModules[this.poolUsedModules.Count - 1];

            Transform nextStandarModule = this.poolStandarLevel1Modules[moduleIndex];

            //restablecemos la posición
            nextStandarModule.position = this.currentInstantiatePosition + lastModuleReordered.GetComponent<Module>().FinalKnotPos;
            nextStandarModule.gameObject.SetActive(true);


            this.currentInstantiatePosition = nextStandarModule.position;

            this.AddModuleToList(nextStandarModule);
            this.RemoveModuleFromList(nextStandarModule, false, moduleIndex);
        }

        this.firstPattern = this.poolUsedModules[0];
    }
    
    /// <summary>
    /// Every child of modulesFolder must carry a Module component. Children are filed by
    /// typeOfModule, and a later Start module replaces an earlier one.
    /// </summary>
    void GroupModulesByType()
    {
        Module mModule;
        for (int i = 0; i < this.modulesFolder.childCount; i++)
        {
            mModule = this.modulesFolder.GetChild(i).GetComponent<Module>();
            switch (mModule.typeOfModule)
            {
                case Module.TypeOfModules.Start:
                    this.startingModule = mModule.transform;
                    break;
                case Module.TypeOfModules.Standar:
                    this.GroupModulesByLevel(mModule);  
                    break;
                case Module.TypeOfModules.Special:
                    this.poolSpecialModules.Add(mModule.transform);
                    break;
            }
            
        }
    }

    void RemoveModulesByLevel(Module moduleToRemove, int indexToRemove)
    {
        switch (moduleToRemove.moduleLevel)
        {
            case Module.ModuleLevel.Level1:
                this.poolStandarLevel1Modules.RemoveAt(indexToRemove);
                break;
            case Module.ModuleLevel.Level2:
                this.poolStandarLevel2Modules.RemoveAt(indexToRemove);
                break;
            case Module.ModuleLevel.Level3:
                this.poolStandarLevel3Modules.RemoveAt(indexToRemove);
                break;
        }
    }

    void GroupModulesByLevel(Module module)
    {
        switch (module.moduleLevel)
        {
            case Module.ModuleLevel.Level1:
                this.poolStandarLevel1Modules.Add(module.transform);
                break;
            case Module.ModuleLevel.Level2:
                this.poolStandarLevel2Modules.Add(module.transform);
                break;
            case Module.ModuleLevel.Level3:
                this.poolStandarLevel3Modules.Add(module.transform);
                break;
        }
    }

    void PlaceNitro(Transform mdl)
    {
        // Range(0, 100) gives 0 to 99, so percentToPlaceNitro 25 enables the nitro on rolls 0 to
        // 24, a 25% chance.
        int mRoll = UnityEngine.Random.Range(0, 100);

        if (mRoll < this.percentToPlaceNitro)
        {
            mdl.GetComponent<Module>().EnableNitro();
        }
    }
#endregion Class methods

    #region Fuel pack methods
    void PlaceFuelPack()
    {
       // Only the newest module is tried. If it has no fuel pack the flag stays set, and each
       // later standard reorder tries again.
       if( this.needToPlaceFuel && this.poolUsedModules[this.poolUsedModules.Count - 1].GetComponent<Module>().EnableFuelPack())
       {
           this.needToPlaceFuel = false;
       }
    }

    /// <summary>
    /// Swaps the subscription from low fuel to high fuel. Each low-fuel episode requests one fuel
    /// pack, and a new request waits until fuel has gone high again.
    /// </summary>
    void PlacingFuelPack()
    {
        SingletonManager.Instance.carController.onLowFuel -= this.PlacingFuelPack;
        SingletonManager.Instance.carController.onHighFuel += this.WillNeedToPlaceFuelPack;

        this.needToPlaceFuel = true;
        this.PlaceFuelPack();
    }

    /// <summary>
    /// Starting state, entered from Start: waiting for the car's low-fuel event.
    /// </summary>
    void WillNeedToPlaceFuelPack()
    {
        SingletonManager.Instance.carController.onHighFuel -= this.WillNeedToPlaceFuelPack;
        SingletonManager.Instance.carController.onLowFuel += this.PlacingFuelPack;
    }

    #endregion Fuel pack methods
}
