// The host example's scenes: what the scene assets would hold, built in code (the objects the
// scripts find by name, their child layouts, public fields, button wiring, prefabs and blank
// placeholder sprites). Nothing here is game logic.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes in code and registers each builder with the engine under the name that
/// Engine.LoadScene and the menu scripts use. The helpers make named objects under a parent, add
/// one component and wire buttons, dropdowns and input fields, so that each builder only states
/// names, layout and field values. Names matter throughout: Main.Start looks up "Notification" and
/// "SideBar", Main finds tiles as "Tile_x|y", and the host's commands find objects by name or by a
/// button's label. Objects created inactive, and their children, stay hidden from name lookups
/// until something activates them. The prefabs follow one rule: Main reaches a tile's model as
/// child 0 for rotation and animation, so that child must stay first.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// TilePrefab puts each tile root on this layer. The value is public so other code can read the
    /// same layer number.
    /// </summary>
    public const int TileLayer = 13;

    /// <summary>
    /// Must run before Engine.LoadScene; Host.Start calls it before Program loads the first scene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Updater", BuildUpdater);
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Main", BuildMain);
    }

    /// <summary>
    /// A null parent leaves the object at the root. An object made inactive is hidden from
    /// GameObject.Find, and so are all of its children.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Returns the new component rather than the object, so callers reach the object through its
    /// gameObject or transform.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The host's press command invokes onClick only while the button is interactable. The button
    /// is returned so a script can keep it, as the building panel does.
    /// </summary>
    private static Button Press(string name, Transform parent, UnityAction action)
    {
        Button button = Add<Button>(name, parent);
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// The caption is a child named after the dropdown plus "Caption". Option order fixes the
    /// indices that the host's choose command sets as value; with no options the list starts empty
    /// and a script fills it.
    /// </summary>
    private static Dropdown Choice(string name, Transform parent, params string[] options)
    {
        Dropdown dropdown = Add<Dropdown>(name, parent);
        dropdown.captionText = Add<Text>(name + "Caption", dropdown.transform);
        dropdown.AddOptions(options.ToList());
        return dropdown;
    }

    // An input field and the text it shows, which the scripts read.
    private static Text Field(string name, Transform parent)
    {
        // The InputField object carries the given name, so the host's type command sets its text
        // by that name. The method returns the child Text, because the scripts hold and read that
        // component.
        InputField field = Add<InputField>(name, parent);
        Add<Text>(name + "Placeholder", field.transform);
        field.textComponent = Add<Text>(name + "Text", field.transform);
        return field.textComponent;
    }

    private static Sprite Blank(string name)
    {
        // The sprite carries only a name, which is enough for scripts that pick sprites by index
        // or name.
        return new Sprite { name = name };
    }

    private static List<Sprite> Blanks(string prefix, int count)
    {
        // Names run from prefix0 to prefix(count-1), so each name matches its list index;
        // Blanks("Item", 3) gives Item0, Item1 and Item2.
        return Enumerable.Range(0, count).Select(i => Blank(prefix + i)).ToList();
    }

    // An inventory panel: one slot a child, each with its icon and count.
    private static GameObject InventoryPanel(string name, Transform parent, Inventory.InventoryType type, int slots, bool active = true)
    {
        // Each slot i gets its own child named name+"Slot"+i, holding name+"Icon"+i and
        // name+"Count"+i. For example, InventoryPanel("PortInventory", …, 6) makes
        // PortInventorySlot0 to PortInventorySlot5. The Inventory component is added last, once
        // every slot child exists.
        GameObject panel = Obj(name, parent, active);
        for (int i = 0; i < slots; i++)
        {
            GameObject slot = Obj(name + "Slot" + i, panel.transform);
            Add<Image>(name + "Icon" + i, slot.transform);
            Add<Text>(name + "Count" + i, slot.transform);
        }
        panel.AddComponent<Inventory>().thisInventoryType = type;
        return panel;
    }

    private static void BuildUpdater()
    {
        // These objects sit at the root under fixed names, and each UI piece is assigned to the
        // updater's public field.
        AutoUpdater updater = Add<AutoUpdater>("AutoUpdater");
        updater.debugText = Add<Text>("DebugText");
        updater.currentVersionText = Add<Text>("CurrentVersion");
        updater.newestVersionText = Add<Text>("NewestVersion");
        updater.slider = Add<Slider>("DownloadSlider");
    }

    private static void BuildMenu()
    {
        // The request panel starts inactive, so Restart and Cancel, its children, cannot be found
        // by name until the panel is made active. Play and RequestRestart sit at the root and can
        // be pressed at once.
        SwitchScene menu = Add<SwitchScene>("Menu");
        menu.requestPanel = Obj("RequestPanel", null, false);
        Press("Play", null, menu.SwitchToMainScene);
        Press("RequestRestart", null, menu.ActivateRequestPanel);
        Press("Restart", menu.requestPanel.transform, menu.Restart);
        Press("Cancel", menu.requestPanel.transform, menu.DectivateRequestPanel);
    }

    private static void BuildMain()
    {
        // Tiles are placed two units apart, so the 8 by 6 start map covers x 0 to 14 and z 0 to
        // 10, and (7, 20, 5) sits above its middle. The 90 degree tilt about x points the camera
        // straight down.
        GameObject camera = Obj("Main Camera");
        camera.transform.position = new Vector3(7, 20, 5);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        // An orthographic size of 6 shows 12 world units from top to bottom, about six tile rows.
        camera.AddComponent<Camera>().orthographicSize = 6;
        camera.AddComponent<TouchCamera>();
        Add<LightPhase>("Sun").transform.rotation = Quaternion.Euler(50, 0, 0);
        // This is the same point as CampfireSpawnPos1 below.
        Add<CampfireTowardsCamera>("Campfire").transform.position = new Vector3(-2, 0, 4);
        GameObject floor = Obj("Floor");
        floor.AddComponent<FloorFacingTowardsCamera>();
        floor.AddComponent<DetectTouchMovement>();

        // Main.Start fetches TradingSystem, MouseManager and CurrentTileInformation with
        // GetComponent, so all of them must stay on this one object.
        GameObject gameManager = Obj("Game Manager");
        Main main = gameManager.AddComponent<Main>();
        MouseManager mouseManager = gameManager.AddComponent<MouseManager>();
        gameManager.AddComponent<CurrentTileInformation>();
        TradingSystem trading = gameManager.AddComponent<TradingSystem>();
        gameManager.AddComponent<TimeMaster>();

        main.returnPoint = Obj("ReturnPoint").transform;
        main.returnPoint.position = new Vector3(-2, 0, 2);
        main.CampfireSpawnPos1 = Obj("CampfireSpawnPos1").transform;
        main.CampfireSpawnPos1.position = new Vector3(-2, 0, 4);
        // One blank sprite per CollectableItems name, so the list has exactly as many entries as
        // the enum has names.
        int itemCount = System.Enum.GetNames(typeof(Inventory.CollectableItems)).Length;
        main.GatheringImages = Blanks("Item", itemCount);
        // Same length as GatheringImages, but only indices 1, 2, 4, 5, 6 and 7 keep their sprite;
        // indices 0 and 3 and any beyond 7 hold null.
        main.BuildingResourceSprites = main.GatheringImages.Select((s, i) => new[] { 1, 2, 4, 5, 6, 7 }.Contains(i) ? s : null).ToList();
        main.tilePrefab = TilePrefab();
        main.personPrefab = PersonPrefab();
        main.taskViewerPrefab = TaskViewerPrefab();

        mouseManager.myCam = camera.GetComponent<Camera>();
        // (int)Main.TileType.Port is 19, so the icons are TileIcon0 to TileIcon18.
        mouseManager.TileIcons = Blanks("TileIcon", (int)Main.TileType.Port);
        mouseManager.selectedTileType = Add<Text>("SelectedTileType");
        mouseManager.selectedTileXpos = Add<Text>("SelectedTileX");
        mouseManager.selectedTileYpos = Add<Text>("SelectedTileY");
        mouseManager.selectedTileImage = Add<Image>("SelectedTileImage");
        mouseManager.standartSelectionMat = new Material("StandardSelection");
        mouseManager.lumerjackSelectionMat = new Material("LumberjackSelection");
        mouseManager.productionTileSelectionMat = new Material("ProductionTileSelection");
        mouseManager.topMenuRect = Add<RectTransform>("TopMenu");

        // Main.Start finds this object by the name "Notification", so that name must not change.
        NotificationController notification = Add<NotificationController>("Notification");
        notification.notificationText = Add<Text>("NotificationText", notification.transform);

        // Main.Start finds the side menu by the name "SideBar".
        GameObject sideBar = Obj("SideBar");
        SideMenu sideMenu = sideBar.AddComponent<SideMenu>();
        Animator sideBarAnimator = sideBar.AddComponent<Animator>();
        // Both side menu states last 0.3 seconds. The animator starts disabled.
        sideBarAnimator.AddState("SideMenuIn", 0.3f, new FinishedSideMenuAnimation());
        sideBarAnimator.AddState("SideMenuOut", 0.3f, new FinishedSideMenuAnimationB());
        sideBarAnimator.enabled = false;
        Press("MenuButton", null, sideMenu.SideMenuButton);
        sideMenu.taskButtonPrefab = TaskButtonPrefab();
        sideMenu.taskButtonContainer = Obj("TaskButtons", sideBar.transform).transform;
        // The campfire panel has six slots and is active. The lumberjack panel has one slot,
        // starts hidden, and is the only one of the two the side menu keeps a reference to.
        InventoryPanel("CampfireInventory", sideBar.transform, Inventory.InventoryType.Campfire, 6);
        sideMenu.lumberjackInventory = InventoryPanel("LumberjackInventory", sideBar.transform, Inventory.InventoryType.Lumberjack, 1, false);
        sideMenu.iconInformation = Add<IconInformation>("IconInformation", sideBar.transform);
        sideMenu.iconInformation.iconList = Blanks("InformationIcon", 2);
        sideMenu.iconInformation.icon = Add<Image>("InformationIcon", sideMenu.iconInformation.transform);
        sideMenu.iconInformation.currentText = Add<Text>("InformationCurrent", sideMenu.iconInformation.transform);
        sideMenu.iconInformation.text = Add<Text>("InformationText", sideMenu.iconInformation.transform);
        sideMenu.iconInformation.divider = Add<Text>("InformationDivider", sideMenu.iconInformation.transform);
        // Built with no options; the people list is filled at run time.
        sideMenu.peopleDropdown = Choice("PeopleDropdown", sideBar.transform);
        sideMenu.peopleInformation = Add<Text>("PeopleInformation", sideBar.transform);

        // The whole trading UI lives under this inactive container, which PortClose hides again.
        GameObject portPanel = Obj("PortPanel", null, false);
        trading.tradingSystemContainer = portPanel;
        InventoryPanel("PortInventory", portPanel.transform, Inventory.InventoryType.Port, 6);
        trading.toPortAmount = Field("ToPortAmount", portPanel.transform);
        trading.fromPortAmount = Field("FromPortAmount", portPanel.transform);
        trading.toPortItemType = Choice("ToPortItem", portPanel.transform);
        trading.fromPortItemType = Choice("FromPortItem", portPanel.transform);
        // The trading buttons reuse the task button layout, so they expose name, amount and icon
        // fields through ButtonControl.
        trading.toPortButton = TaskButton("ToPortButton", portPanel.transform);
        trading.fromPortButton = TaskButton("FromPortButton", portPanel.transform);
        Press("PortClose", portPanel.transform, () => portPanel.SetActive(false));

        ThrowItemsAway throwItemsAway = Add<ThrowItemsAway>("ThrowItemsAway");
        trading.throwItemsAway = throwItemsAway;
        // The throw panel starts hidden. Its button, dropdown and field are reached only after it
        // is shown.
        GameObject throwPanel = Obj("ThrowPanel", throwItemsAway.transform, false);
        throwItemsAway.itemSelection = Choice("ThrowItem", throwPanel.transform);
        throwItemsAway.itemAmount = Field("ThrowAmount", throwPanel.transform);
        Press("ThrowButton", throwPanel.transform, throwItemsAway.ThrowItemAwayButtonCall);
        Press("ThrowClose", throwPanel.transform, () => throwPanel.SetActive(false));
        // The three root buttons pass 0, 1 and 2 to pick which inventory's items are thrown away.
        Press("ThrowCampfire", null, () => throwItemsAway.ActivateScreenButtonCall(0));
        Press("ThrowLumberjack", null, () => throwItemsAway.ActivateScreenButtonCall(1));
        Press("ThrowPort", null, () => throwItemsAway.ActivateScreenButtonCall(2));

        AgreementScreen agreement = Add<AgreementScreen>("AgreementScreen");
        // The header and text are not stored in any field; they exist only under their names
        // inside the hidden panel.
        GameObject agreementPanel = Obj("AgreementPanel", agreement.transform, false);
        Add<Text>("AgreementHeader", agreementPanel.transform);
        Add<Text>("AgreementText", agreementPanel.transform);
        Press("Accept", agreementPanel.transform, agreement.AcceptedButtonCall);
        Press("Decline", agreementPanel.transform, agreement.DeclinedButtonCall);

        InputScreen input = Add<InputScreen>("InputScreen");
        GameObject inputPanel = Obj("InputPanel", input.transform, false);
        Add<Text>("InputHeader", inputPanel.transform);
        Add<Text>("InputText", inputPanel.transform);
        // The returned Text is discarded; the field is reached only by its names.
        Field("InputField", inputPanel.transform);
        Press("InputAccept", inputPanel.transform, input.AcceptedButtonCall);

        BuildingNotification building = Add<BuildingNotification>("BuildingNotification");
        GameObject buildingPanel = Obj("BuildingPanel", building.transform, false);
        building.buildingResourceContainer = Obj("BuildingResources", buildingPanel.transform);
        building.buildingResourcePrefab = CostPrefab();
        building.peopleResource = Obj("PeopleResource", buildingPanel.transform);
        Add<Text>("PeopleResourceText", building.peopleResource.transform);
        // Press returns the button, so the script keeps the build button it can enable or disable.
        building.buildButton = Press("BuildButton", buildingPanel.transform, building.BuildButton);
        Press("BuildClose", buildingPanel.transform, building.DisableBuildingNotification);
        building.tileQuantity = Add<Text>("TileQuantity", buildingPanel.transform);
        building.currentImage = Add<Image>("BuildingImage", buildingPanel.transform);
        // This makes 17 entries, indices 0 to 16. Index 0 is "-", and index t shows the TileType
        // at PathExToPathIn(t). For example, 3 stays Path, 6 becomes 9 Lumberjack and 16 becomes
        // 19 Port. buildingResourceList in Main has the same 17 slots.
        string[] buildTypes = Enumerable.Range(0, (int)Main.TileType.Port - 2).Select(t => t == 0 ? "-" : ((Main.TileType)main.PathExToPathIn(t)).ToString()).ToArray();
        // The chosen index goes straight to ShowBuildingNotification; the host command "choose
        // BuildDropdown 6" picks Lumberjack.
        Choice("BuildDropdown", null, buildTypes).onValueChanged.AddListener(building.ShowBuildingNotification);
    }

    private static ButtonControl TaskButton(string name, Transform parent)
    {
        // The Text and Image children are added in this order, and each one is assigned to a
        // ButtonControl field.
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<RectTransform>();
        ButtonControl control = button.gameObject.AddComponent<ButtonControl>();
        control.buttonText = Add<Text>(name + "Name", button.transform);
        control.rewardAmount = Add<Text>(name + "Amount", button.transform);
        control.rewardIcon = Add<Image>(name + "Icon", button.transform);
        return control;
    }

    private static GameObject TaskButtonPrefab()
    {
        // The task button is built at the root under the name "TaskButton" and then handed to
        // MakePrefab.
        return Engine.MakePrefab(TaskButton("TaskButton", null).gameObject);
    }

    private static GameObject CostPrefab()
    {
        // Each cost entry gets an amount Text and an icon Image, plus layout components so a
        // container can arrange the entries.
        GameObject cost = Obj("Cost");
        cost.AddComponent<RectTransform>();
        cost.AddComponent<LayoutElement>();
        Add<Text>("CostAmount", cost.transform);
        Add<Image>("CostIcon", cost.transform);
        return Engine.MakePrefab(cost);
    }

    // A tile: its box on the tile layer, the highlight renderer, and the model (child 0) with the
    // swap animator and the level of detail.
    private static GameObject TilePrefab()
    {
        // Main finds each tile clone by the name it assigns, "Tile_x|y". It reaches the model as
        // child 0, so nothing may be added before Model.
        GameObject tile = Obj("Tile");
        tile.layer = TileLayer;
        // A 2 by 2 box matches the two-unit tile spacing (spaceMultiplier), so neighbouring boxes
        // meet edge to edge.
        tile.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
        // The root renderer starts disabled, so only the model shows until something enables the
        // root renderer.
        tile.AddComponent<MeshRenderer>().enabled = false;
        GameObject model = Obj("Model", tile.transform);
        Animator animator = model.AddComponent<Animator>();
        // Main plays these two state names on child 0's Animator during a tile swap. Each state
        // lasts 0.5 seconds.
        animator.AddState("TileSwapOut", 0.5f, new BehaviourTileSwapOut());
        animator.AddState("TileSwapIn", 0.5f, new BehaviourTileSwapIn());
        Renderer near = model.AddComponent<MeshRenderer>(), far = Add<MeshRenderer>("ModelFar", model.transform);
        // The near renderer sits at the 0.5 threshold and the ModelFar child at 0.2.
        model.AddComponent<LODGroup>().lods = new[] { new LOD(0.5f, new[] { near }), new LOD(0.2f, new[] { far }) };
        model.AddComponent<LODcontroller>();
        return Engine.MakePrefab(tile);
    }

    private static GameObject PersonPrefab()
    {
        // The navigation agent is put on the person object and stored in the controller; the Goal
        // child serves as the agent's goal object.
        GameObject person = Obj("Person");
        NavMeshController controller = person.AddComponent<NavMeshController>();
        controller.agent = person.AddComponent<UnityEngine.AI.NavMeshAgent>();
        person.AddComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>();
        controller.navMeshAgentGoalPos = Obj("Goal", person.transform);
        return Engine.MakePrefab(person);
    }

    private static GameObject TaskViewerPrefab()
    {
        // Name text and progress slider are children of the viewer, which Main clones once per
        // citizen.
        WorkingTimeViewer viewer = Add<WorkingTimeViewer>("TaskViewer");
        viewer.taskName = Add<Text>("TaskName", viewer.transform);
        viewer.slider = Add<Slider>("TaskSlider", viewer.transform);
        return Engine.MakePrefab(viewer.gameObject);
    }
}
