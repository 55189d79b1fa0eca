/*
 * Builds the game's scenes in code. Build makes the menu for scene 0 and the level for any other
 * index. Add creates a named GameObject, optionally as a child of another, and returns its
 * component; Hidden deactivates the whole object. The level has a GUI, two cars, a LevelController
 * and a PatternSystem with 12 modules. Each module carries nine coins in three hidden groups, and
 * some modules also carry a fuel pack and a nitro.
 */
using UnityEngine;

/// <summary>
/// The game's two scenes as Unity's scene files would hold them: objects, components and field
/// values. Art and sound are left out (clips are empty). Application.LoadLevel calls Build.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program passes these indexes to Application.LoadLevel.
    /// </summary>
    public const int Menu = 0;
    public const int Level = 1;
    /// <summary>
    /// This is the x of each module's last spline knot, which is its length.
    /// </summary>
    const float ModuleLength = 100f;
    /// <summary>
    /// This becomes the x size of each module's MeshCollider bounds.
    /// </summary>
    const float ModuleWidth = 80f;

    public static void Build(int scene)
    {
        if (scene == Menu)
        {
            BuildMenu();
        }
        else
        {
            BuildLevel();
        }
    }

    static T Add<T>(string name, Component parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        // GetComponent comes first because some types, such as Transform, are already on a new
        // GameObject, so Add<Transform> returns that one instead of adding another.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static T Hidden<T>(T component) where T : Component
    {
        component.gameObject.SetActive(false);
        return component;
    }

    static AudioClip Clip(string name)
    {
        // The 0.5 s length is how long AudioManager.Play keeps a one-shot sound object before
        // destroying it.
        return new AudioClip { name = name, length = 0.5f };
    }

    static void BuildMenu()
    {
        MainMenu menu = Add<MainMenu>("GUI Menu");
        menu.unlockAllButton = Add<UIButton>("Unlock all", menu);
        menu.coinsLabel = Add<UILabel>("Coins", menu);

        CarsPurchasesManager cars = Add<CarsPurchasesManager>("Cars shop");
        // Four entries, one per car; the first car costs 0.
        cars.carPrices = new[] { new CarPurchase { price = 0 }, new CarPurchase { price = 1 }, new CarPurchase { price = 2 }, new CarPurchase { price = 3 } };
        cars.purchaseSound = Clip("purchase");

        CoinPurchasesManager coins = Add<CoinPurchasesManager>("Coins shop");
        // The three coin packs hold 500, 1500 and 5000 coins. X2 uses the same ItemPurchase shape
        // for the double coins.
        coins.coins = new[] { Pack(coins, 500, 0.99f), Pack(coins, 1500, 1.99f), Pack(coins, 5000, 4.99f) };
        coins.X2 = Pack(coins, 2, 2.99f);
        coins.freeCoins = 100;
        coins.purchaseSound = Clip("purchase");
        // The menu object, which holds the MainMenu that gets the SetCoins message after each
        // grant.
        coins.GUISceneController = menu.gameObject;

        UpgradeManager upgrades = Add<UpgradeManager>("Upgrades");
        upgrades.x2_Button = Add<UIButton>("X2 button", upgrades);
        upgrades.x2_Price = Add<UILabel>("X2 price", upgrades);

        Add<AudioManager>("AudioManager");
        // The first scene's AppEventHandler survives every load, so a later menu holds none.
        if (!Object.FindObjectOfType<AppEventHandler>())
        {
            Add<AppEventHandler>("AppEventHandler");
        }
    }

    static ItemPurchase Pack(Component shop, int numItems, float price)
    {
        // Each pack gets its own price and count labels, as children of the shop.
        return new ItemPurchase { numItems = numItems, price = price, priceLabel = Add<UILabel>("Price", shop), numItemsLabel = Add<UILabel>("Items", shop) };
    }

    static void BuildLevel()
    {
        Add<AudioManager>("AudioManager");
        Add<PitchCoinController>("PitchCoinController");
        // At speed 1, alpha goes from 1 to 0 in one second of frames.
        Add<ScreenFadeInOut>("Fader").fadeSpeed = 1f;

        GUIController gui = Add<GUIController>("GUI");
        gui.hud = Add<Transform>("HUD", gui).gameObject;
        // Starts hidden under the HUD. GUIController.ShowLandingLabels shows it for
        // landingLabelTime, here 1 s.
        gui.airTimePointsLabel = Hidden(Add<UILabel>("Air time points", gui.hud.transform));
        gui.landingLabelTime = 1f;
        // Both menus start hidden, and Program watches their activeSelf.
        gui.continueGameMenu = Hidden(Add<Transform>("Continue menu", gui)).gameObject;
        gui.scoreMenu = Hidden(Add<Transform>("Score menu", gui)).gameObject;
        gui.scoreLabel = Add<UILabel>("Score", gui.scoreMenu.transform);
        gui.coinsLabel = Add<UILabel>("Coins", gui.scoreMenu.transform);

        LevelController level = Add<LevelController>("LevelController");
        // Two cars, with speeds 40 and 50.
        level.cars = new[] { Car("Car 1", 40f), Car("Car 2", 50f) };
        level.startTransform = Add<Transform>("Start");
        level.levelNumber = 1;
        level.timeToShowScoreIfLose = 2;
        level.goSound = Clip("go");
        level.countDownPSystem = Add<ParticleSystem>("Countdown");
        level.countDownPSystem.duration = 3f;
        level.checkPointController = Host.Prefab(Add<CheckPointController>("CheckPointController"));
        level.scoreController = Host.Prefab(Add<ScoreController>("ScoreController"));
        level.scoreController.gainPointsCoefficient = 10;
        level.scoreController.airTimePoints = 100;

        PatternSystem road = Add<PatternSystem>("PatternSystem");
        road.initPatternPoint = Add<Transform>("Init pattern point");
        road.barricade = Add<Transform>("Barricade");
        road.numOfReorderBetweenSpecialModule = 4;
        road.percentToPlaceNitro = 30;
        road.numOfModulesToNextLevel = 6;
        road.modulesFolder = Add<Transform>("Modules");

        // CoinValueText requires a TextMesh, so one is there to fetch.
        TextMesh coinText = Host.Prefab(Add<CoinValueText>("Coin value text")).GetComponent<TextMesh>();
        // The road has 1 start module, 4 Level1, 3 Level2, 3 Level3 and 1 special, 12 in all. Fuel
        // and nitro go on Level1 2 and 4, on the first of Level2 and of Level3, and on the special
        // module.
        AddModule(road, coinText, "Start", Module.TypeOfModules.Start, Module.ModuleLevel.Level1, false);
        for (int i = 1; i <= 4; i++)
        {
            AddModule(road, coinText, "Level1 " + i, Module.TypeOfModules.Standar, Module.ModuleLevel.Level1, i % 2 == 0);
        }
        for (int i = 1; i <= 3; i++)
        {
            AddModule(road, coinText, "Level2 " + i, Module.TypeOfModules.Standar, Module.ModuleLevel.Level2, i == 1);
            AddModule(road, coinText, "Level3 " + i, Module.TypeOfModules.Standar, Module.ModuleLevel.Level3, i == 1);
        }
        AddModule(road, coinText, "Special", Module.TypeOfModules.Special, Module.ModuleLevel.Level1, true);
    }

    static Transform Car(string name, float speed)
    {
        CarController car = Host.Prefab(Add<CarController>(name));
        car.speed = speed;
        car.maxFuel = 100f;
        // From a full 100, draining 8 per second crosses lowFuel 30 after 8.75 s and empties the
        // tank after 12.5 s.
        car.fuelConsumption = 8f;
        car.lowFuel = 30f;
        car.highFuel = 60f;
        // The body is the car's first child, which is where Program looks for it.
        Add<Collider>("Body", car).gameObject.tag = "BodyCar";
        return car.transform;
    }

    /// <summary>
    /// A module with its line (the last knot is its length), collider width, barricade point, three
    /// groups of three coins, and, on some, a fuel pack and a nitro.
    /// </summary>
    static void AddModule(PatternSystem road, TextMesh coinText, string name, Module.TypeOfModules type, Module.ModuleLevel level, bool fuelAndNitro)
    {
        Module module = Add<Module>(name, road.modulesFolder);
        module.typeOfModule = type;
        module.moduleLevel = level;
        module.GetComponent<MeshCollider>().bounds.size = new Vector3(ModuleWidth, 0f, 0f);
        Add<MegaShapeLine>("Line", module).splines.Add(new MegaSpline { knots = { new MegaKnot(), new MegaKnot { p = new Vector3(ModuleLength, 0f, 0f) } } });
        module.barricadePos = Add<Transform>("Barricade point", module);
        for (int g = 0; g < 3; g++)
        {
            // The groups start hidden. ItemGroup.OnEnable reactivates every coin in a group when
            // that group is enabled.
            ItemGroup group = Hidden(Add<ItemGroup>("Coins " + g, module));
            for (int c = 0; c < 3; c++)
            {
                Coin coin = Add<Coin>("Coin", group);
                // The x positions are 10 + 30g + 5c: group 0 at 10, 15, 20; group 1 at 40, 45, 50;
                // group 2 at 70, 75, 80.
                coin.transform.position = new Vector3(10f + 30f * g + 5f * c, 0f, 0f);
                coin.value = 10;
                coin.sound = Clip("coin");
                coin.coinValueText = coinText.gameObject;
            }
        }
        if (fuelAndNitro)
        {
            FuelPack fuel = Add<FuelPack>("Fuel pack", module);
            fuel.transform.position = new Vector3(50f, 0f, 0f);
            // This equals maxFuel, and AddFuel clamps, so a pickup refills the tank to full.
            fuel.fuel = 100f;
            fuel.sound = Clip("fuel");
            Add<Nitro>("Nitro", module).transform.position = new Vector3(70f, 0f, 0f);
        }
    }
}
