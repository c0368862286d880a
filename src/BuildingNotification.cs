/*
 * Builds and shows the cost panel for placing a chosen building on the currently selected tiles.
 * Start creates one cost entry per CollectableItems value except Nothing and the five Ignore
 * values, stored at each item's integer value. ShowBuildingNotification counts the
 * standard-selected tiles, multiplies each per-tile cost from Main.buildingResourceList by that
 * count, colours entries red when stock or free people fall short, and hides the build button if
 * anything is missing. BuildButton passes the tile type and the collected BuildingResource list to
 * Main.SpecificDropdownChanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Inventory;

public class BuildingNotification : MonoBehaviour
{
    public GameObject buildingResourceContainer;
    public GameObject buildingResourcePrefab;
    public GameObject peopleResource;
    public Button buildButton;
    public Text tileQuantity;
    public Image currentImage;
    private List<GameObject> buildingResourcesList = new List<GameObject>();
    /// <summary>
    /// Slots for Nothing and the Ignore values stay null, which is why the hide branch below checks
    /// for null.
    /// </summary>
    private GameObject[] buildingResourcesArray;
    /// <summary>
    /// Rebuilt by each ShowBuildingNotification call and handed to Main by BuildButton, so it
    /// always holds the totals of the last notification shown.
    /// </summary>
    private List<BuildingResource> necessaryResources = new List<BuildingResource>();
    private int currentTileType;
    private int currentQuantity;
    private Main main;
    private MouseManager mouseManager;

    private void Start()
    {
        main = GameObject.Find("Game Manager").GetComponent<Main>();
        mouseManager = GameObject.Find("Game Manager").GetComponent<MouseManager>();

        // Sized by the number of enum names, so indexing by an item's integer value works for
        // values below that count.
        buildingResourcesArray = new GameObject[System.Enum.GetNames(typeof(CollectableItems)).Length];

        for (int i = 0; i < buildingResourcesArray.Length; i++)
        {
            switch (i)
            {
                case (int)CollectableItems.Nothing:
                    continue;
                case (int)CollectableItems.Ignore:
                    continue;
                case (int)CollectableItems.StorageIgnore:
                    continue;
            }

            if (i != (int)CollectableItems.ConstructingIgnore && i != (int)CollectableItems.ItemsToPortIgnore && i != (int)CollectableItems.ItemsFromPortIgnore)
            {
                GameObject cost = Instantiate(buildingResourcePrefab, buildingResourceContainer.transform);
                buildingResourcesArray[i] = cost;
                float height = cost.GetComponent<RectTransform>().rect.height;
                cost.GetComponent<LayoutElement>().preferredWidth = height * 44;
    
                // An entry without a sprite keeps the prefab's icon; ShowBuildingNotification also
                // treats a null sprite as "not a cost" and hides that entry.
                if (main.BuildingResourceSprites[i] != null)
                {
                    cost.transform.GetChild(1).GetComponent<Image>().sprite = main.BuildingResourceSprites[i];
                }
            }
        }
    }

    /// <summary>
    /// Adds a building resource to the building notification
    /// </summary>
    /// <param name="collectableItems">Item</param>
    /// <param name="amount">Amount of the item</param>
    public void ShowBuildingResource(CollectableItems collectableItems, int amount)
    {
        // Only items that got an entry in Start can be shown here; the skipped values have a null
        // slot.
        GameObject cost = buildingResourcesArray[(int)collectableItems];
        cost.SetActive(true);
        cost.transform.GetChild(0).GetComponent<Text>().text = amount.ToString();
    }

    /// <summary>
    /// Shows the building notification
    /// </summary>
    /// <param name="tileType">Wanted building type</param>
    public void ShowBuildingNotification(int tileType)
    {
        //show the notification
        transform.GetChild(0).gameObject.SetActive(true);
        // Kept for BuildButton, which relies on this call having run first.
        currentTileType = tileType;

        //calculate the amount of tiles select
        currentQuantity = 0;
        // Only tiles marked standartSelection count toward the quantity; other selection types in
        // the table are passed over.
        foreach (DictionaryEntry item in MouseManager.selectedTiles)
        {
            if (((SelectedTile)item.Value).selectionType == SelectedTile.SelectionType.standartSelection)
            {
                currentQuantity++;
            }
        }

        //set the icon
        currentImage.sprite = mouseManager.TileIcons[main.PathExToPathIn(tileType) - 1];
        tileQuantity.text = currentQuantity + "x";


        //get the needed people
        peopleResource.GetComponentInChildren<Text>().text = currentQuantity.ToString();

        //show the needed resources and compare them with the resources in stock
        bool buildable = true;
        // Cleared first because the same list is reused across calls.
        necessaryResources.Clear();
        // Entry i of the per-tile cost list is the amount of item i for one tile; for example, a
        // cost of 3 with 4 selected tiles shows 12 and needs at least 12 in stock.
        for (int i = 0; i < Main.buildingResourceList[tileType].Count; i++)
        {
            // A zero cost, or an item with no sprite, counts as not needed, and its entry is
            // hidden in the else branch.
            int currentResource = Main.buildingResourceList[tileType][i];

            //show the resources which are needed
            if (currentResource != 0 && main.BuildingResourceSprites[i] != null)
            {
                buildingResourcesArray[i].SetActive(true);
                buildingResourcesArray[i].GetComponentInChildren<Text>().text = (currentResource * currentQuantity).ToString();

                //turn the text red if there are not enough resources in stock 
                if (main.GetItemCount((CollectableItems)i) < currentResource * currentQuantity)
                {
                    buildingResourcesArray[i].GetComponentInChildren<Text>().color = Color.red;
                    buildable = false;
                }
                else
                {
                    buildingResourcesArray[i].GetComponentInChildren<Text>().color = Color.black;
                }

                necessaryResources.Add(new BuildingResource((CollectableItems)i, currentResource * currentQuantity));
            }
            else
            {
                if (buildingResourcesArray[i] != null)
                {
                    buildingResourcesArray[i].SetActive(false);
                }
            }
        }

        // People are shown only when some resource cost exists; one free person is needed per
        // selected tile, where free means peopleCount minus busyPeople, so 10 people with 7 busy
        // cannot build on 4 tiles.
        if (necessaryResources.Count > 0)
        {
            peopleResource.SetActive(true);
            //turn the text red if there are not enough people in stock
            if (Main.peopleCount - main.busyPeople < currentQuantity)
            {
                buildable = false;
                peopleResource.GetComponentInChildren<Text>().color = Color.red;
            }
            else
            {
                peopleResource.GetComponentInChildren<Text>().color = Color.black;
            }
        }
        else
        {
            peopleResource.SetActive(false);
        }

        //disables the build button if the building cannot be built
        if (!buildable)
        {
            buildButton.gameObject.SetActive(false);
        }
        else
        {
            buildButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Closes the building notification
    /// </summary>
    public void BuildButton()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        // Hands over the tile type and the totals from the last ShowBuildingNotification; this
        // component never deducts any stock itself.
        main.SpecificDropdownChanged(currentTileType, necessaryResources);
    }

    /// <summary>
    /// Closes the notification
    /// </summary>
    public void DisableBuildingNotification()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// One line of the cost: an item and the total amount needed for all selected tiles.
    /// </summary>
    public class BuildingResource
    {
        public CollectableItems collectableItem;
        public int amount;

        public BuildingResource(CollectableItems collectableItem, int amount)
        {
            this.collectableItem = collectableItem;
            this.amount = amount;
        }
    }
}
