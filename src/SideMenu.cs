/*
 * Drives the side bar from the state of Main and the tile held in CurrentTileInformation. Start
 * finds both on the object named Game Manager, creates the task buttons and hooks the people
 * dropdown, so every other method depends on Start having run. SideMenuButton toggles the bar by
 * animation, while SidemenuOverlay, SetIconInformation and UpdateSideMenu read the current tile's
 * type and show the panels and icon values that fit it. PeopleInformationDropdownChanged rebuilds
 * the citizen list from main.players and describes the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The side bar: the task buttons, the inventories of the selected tile, its icon information and
/// the citizens' information.
/// </summary>
public class SideMenu : MonoBehaviour
{
    public bool active;
    public GameObject taskButtonPrefab;
    public Transform taskButtonContainer;
    public GameObject lumberjackInventory;
    public IconInformation iconInformation;
    public Dropdown peopleDropdown;
    public Text peopleInformation;
    private Animator animator;
    private Main main;
    private CurrentTileInformation currentTileInformation;

    private void Start()
    {
        main = GameObject.Find("Game Manager").GetComponent<Main>();
        currentTileInformation = main.GetComponent<CurrentTileInformation>();
        animator = GetComponent<Animator>();

        //one button a task; the port tasks have their own buttons in the trading system
        for (int i = 1; i < (int)Inventory.CollectableItems.ItemsToPortIgnore; i++)
        {
            // Indices from 1 up to but not including ItemsToPortIgnore are tried, so 0, shown as
            // idle in the people panel, gets no button, and an index with an empty name is
            // skipped.
            if (main.ButtonTaskNames[i] != "")
            {
                Instantiate(taskButtonPrefab, taskButtonContainer).GetComponent<ButtonControl>().SetValues(i);
            }
        }
        // The listener ignores the value it is given; the handler reads peopleDropdown.value
        // itself.
        peopleDropdown.onValueChanged.AddListener(value => PeopleInformationDropdownChanged());
    }

    //the menu button opens and closes the side menu
    public void SideMenuButton()
    {
        active = !active;
        // The animator runs only while a slide plays; DisableAnimator is the counterpart that
        // switches it off again.
        animator.enabled = true;
        animator.Play(active ? "SideMenuIn" : "SideMenuOut");
    }

    public void DisableAnimator()
    {
        animator.enabled = false;
    }

    //shows the panels that belong to the clicked tile
    public void SidemenuOverlay()
    {
        int tileType = currentTileInformation.GetTileType();
        lumberjackInventory.SetActive(tileType == (int)Main.TileType.Lumberjack);
        Main.tradingSystem.tradingSystemContainer.SetActive(tileType == (int)Main.TileType.Port);
        // Both inventories are refreshed whether or not their panels are shown.
        Inventory.ShowContent(Inventory.InventoryType.Lumberjack);
        Inventory.ShowContent(Inventory.InventoryType.Port);
    }

    public void SetIconInformation()
    {
        int tileType = currentTileInformation.GetTileType();
        int buildType = currentTileInformation.GetBuildType();
        iconInformation.gameObject.SetActive(true);
        if (tileType == (int)Main.TileType.ProductionTile)
        {
            iconInformation.SetInformation(IconInformation.InformationType.Range, 0, Main.StorageCollectingRange[buildType]);
        }
        else if (tileType == (int)Main.TileType.Port)
        {
            iconInformation.SetInformation(IconInformation.InformationType.Range, 0, Main.PortCollectingRange[buildType]);
        }
        else if (tileType == (int)Main.TileType.Lumberjack)
        {
            // The storage is looked up by a key built from the tile's coordinates, for example
            // Lumberjack3|5 for tile 3,5.
            LumberjackInventory storage = (LumberjackInventory)Main.lumberjackInformationStorage["Lumberjack" + currentTileInformation.GetX() + "|" + currentTileInformation.GetY()];
            // A null entry counts as zero logs against the fixed lumberjack capacity.
            iconInformation.SetInformation(IconInformation.InformationType.StorageAmount, storage == null ? 0 : storage.WoodLogs, Main.lumberjackCapacity);
        }
        else
        {
            iconInformation.gameObject.SetActive(false);
        }
    }

    public void UpdateSideMenu()
    {
        Inventory.ShowContent(Inventory.InventoryType.Campfire);
        Inventory.ShowContent(Inventory.InventoryType.Lumberjack);
        Inventory.ShowContent(Inventory.InventoryType.Port);
        SetIconInformation();
    }

    //lists every citizen and shows the chosen one's name, task and tile
    public void PeopleInformationDropdownChanged()
    {
        // The options are rebuilt from main.players on every change, so the list follows players
        // added since the last call and each index matches a position in main.players.
        peopleDropdown.ClearOptions();
        foreach (Main.Player player in main.players)
        {
            peopleDropdown.options.Add(new Dropdown.OptionData { text = player.Task.GetPeopleExtern().name });
        }
        People people = main.players[peopleDropdown.value].Task.GetPeopleExtern();
        string taskName = main.ButtonTaskNames[people.taskNumber];
        // Task 0 reads as idle and any other task without a button name as constructing, checked
        // in that order.
        if (people.taskNumber == 0)
        {
            taskName = "idle";
        }
        else if (taskName == "")
        {
            taskName = "constructing";
        }
        // The options were added to the list directly, which does not refresh the caption, so it
        // is set here by hand.
        peopleDropdown.captionText.text = people.name;
        // For example, Anna on task 0 at tile 4|7 gives three lines: Anna, idle, tile 4|7.
        peopleInformation.text = people.name + "\n" + taskName + "\ntile " + people.peoplexPos + "|" + people.peopleyPos;
    }
}
