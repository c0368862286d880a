/*
 * Keeps one shared item record for each inventory type and keeps every registered inventory panel
 * of that type in step with it. InventoryData holds the counts and a running total for each type
 * in a static array indexed by the enum value, and Inventory components register themselves into
 * it in Awake. The add and remove calls change the counts and then call Inventory.ShowContent,
 * which redraws each panel of that type slot by slot. Lumberjack panels instead show a wood log
 * count that is looked up per map tile in Main's lumberjack storage.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class InventoryData
{
    /// <summary>
    /// Every Inventory component of this type that has run Awake, and ShowContent redraws each of
    /// them.
    /// </summary>
    public List<Inventory> inventoryContainer = new List<Inventory>();

    public Inventory.InventoryType inventoryType;

    public Inventory.ItemAmounts itemAmounts;

    /// <summary>
    /// Running total of all items of this type, checked against the caller's maxCapacity when items
    /// are added.
    /// </summary>
    private int currentCapacity = 0;

    public InventoryData(Inventory.InventoryType inventoryType)
    {
        this.inventoryType = inventoryType;

        itemAmounts = new Inventory.ItemAmounts { StickCount = 0, BerryCount = 0, LeafCount = 0, MushroomCount = 0, AppleCount = 0, WoodLogCount = 0 };

    }

    /// <summary>
    /// Creates one InventoryData for each enum value, at the index equal to that value. Only index
    /// 0 is tested, so the array is treated as either fully filled or empty. Awake and
    /// SetStartValues both call this, so either one can run first.
    /// </summary>
    public static void PreFillInventoryArr()
    {
        if (inventoryDataArr[0] == null)
        {
            foreach (Inventory.InventoryType type in System.Enum.GetValues(typeof(Inventory.InventoryType)))
            {
                inventoryDataArr[(int)type] = new InventoryData(type);
            }
        }
    }

    /// <summary>
    /// Its length is the number of InventoryType names (three), so every enum value cast to int is
    /// a valid index.
    /// </summary>
    public static InventoryData[] inventoryDataArr = new InventoryData[System.Enum.GetNames(typeof(Inventory.InventoryType)).Length];

    public static void SetStartValues(Inventory.InventoryType inventoryType, int berryCount, int stickCount, int leafCount, int mushroomCount, int appleCount, int woodLogCount)
    {
        PreFillInventoryArr();

        // The counts object is replaced, and ShowContent reads the array entry each time, so the
        // next redraw shows these values.
        inventoryDataArr[(int)inventoryType].itemAmounts = new Inventory.ItemAmounts { BerryCount = berryCount, StickCount = stickCount, LeafCount = leafCount, MushroomCount = mushroomCount, AppleCount = appleCount, WoodLogCount = woodLogCount }; 

        // The total grows by the sum of the six counts; for example, 3 berries and 2 sticks add 5.
        inventoryDataArr[(int)inventoryType].currentCapacity += berryCount;
        inventoryDataArr[(int)inventoryType].currentCapacity += stickCount;
        inventoryDataArr[(int)inventoryType].currentCapacity += leafCount;
        inventoryDataArr[(int)inventoryType].currentCapacity += mushroomCount;
        inventoryDataArr[(int)inventoryType].currentCapacity += appleCount;
        inventoryDataArr[(int)inventoryType].currentCapacity += woodLogCount;

    }

    public static void ChangeContentSpecificAdd(Inventory.InventoryType inventoryType, Inventory.CollectableItems itemType, int itemAmount, int maxCapacity)
    {
        // ItemAmounts is a class, so this local refers to the stored object, and the += lines
        // below change the shared counts directly.
        Inventory.ItemAmounts itemAmounts = inventoryDataArr[(int)inventoryType].itemAmounts;

        int tmpCurrentCapacity = inventoryDataArr[(int)inventoryType].currentCapacity;

        // Example: with maxCapacity 50 and 40 items stored, adding 12 gives 52 > 50, so an error
        // is sent and only 10 are added. If the stored total already exceeds the maximum, the
        // difference is negative and is clamped to 0, so nothing is added.
        if (tmpCurrentCapacity + itemAmount > maxCapacity)
        {
            Main.notification.SendNotification(NotificationController.NotificationType.Error, "Your " + inventoryType + " inventory is full. The maximal capacity is " + maxCapacity + " items.");
            itemAmount = maxCapacity - tmpCurrentCapacity;

            if(itemAmount < 0)
                itemAmount = 0;

            Debug.Log("new itemAmount = " + itemAmount);
        }
        else if (tmpCurrentCapacity + itemAmount + 5 > maxCapacity)
        {
            Main.notification.SendNotification(NotificationController.NotificationType.Note, "Your " + inventoryType + " inventory is close to full with " + (tmpCurrentCapacity + itemAmount)+ " items.");
        }

        // The total rises by the possibly clamped amount, so it matches what goes into the counts
        // below.
        inventoryDataArr[(int)inventoryType].currentCapacity += itemAmount;

        // Types with no count field, such as Nothing or the Ignore values, match no branch here,
        // and only the total changes.
        if (itemType == Inventory.CollectableItems.Berries)
        {
            itemAmounts.BerryCount += itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Sticks)
        {
            itemAmounts.StickCount += itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Leaves)
        {
            itemAmounts.LeafCount += itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Mushrooms)
        {
            itemAmounts.MushroomCount += itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Apples)
        {
            itemAmounts.AppleCount += itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.WoodLogs)
        {
            itemAmounts.WoodLogCount += itemAmount;
        }

        // Redraws every registered panel of this type with the new counts.
        Inventory.ShowContent(inventoryType);
    }

    public static void ChangeContentSpecificRemove(Inventory.InventoryType inventoryType, Inventory.CollectableItems itemType, int itemAmount)
    {
        Inventory.ItemAmounts itemAmounts = inventoryDataArr[(int)inventoryType].itemAmounts;

        // The amount is not compared with what is stored, so the caller has to pass an amount that
        // is actually present.
        inventoryDataArr[(int)inventoryType].currentCapacity -= itemAmount;

        if (itemType == Inventory.CollectableItems.Berries)
        {
            itemAmounts.BerryCount -= itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Sticks)
        {
            itemAmounts.StickCount -= itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Leaves)
        {
            itemAmounts.LeafCount -= itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Mushrooms)
        {
            itemAmounts.MushroomCount -= itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.Apples)
        {
            itemAmounts.AppleCount -= itemAmount;
        }
        else if (itemType == Inventory.CollectableItems.WoodLogs)
        {
            itemAmounts.WoodLogCount -= itemAmount;
        }

        Inventory.ShowContent(inventoryType);
    }

    /// <summary>
    /// Returns 0 for Nothing and for the Ignore values that have a case. Any other value, including
    /// ItemsToPortIgnore and ItemsFromPortIgnore, logs an error and returns -1.
    /// </summary>
    public static int GetItemCount(Inventory.InventoryType inventoryType, Inventory.CollectableItems itemType)
    {
        Inventory.ItemAmounts itemAmounts = inventoryDataArr[(int)inventoryType].itemAmounts;

        switch (itemType)
        {
            case Inventory.CollectableItems.Apples:
                return itemAmounts.AppleCount;

            case Inventory.CollectableItems.Berries:
                return itemAmounts.BerryCount;

            case Inventory.CollectableItems.Ignore:
                return 0;

            case Inventory.CollectableItems.Leaves:
                return itemAmounts.LeafCount;

            case Inventory.CollectableItems.Mushrooms:
                return itemAmounts.MushroomCount;

            case Inventory.CollectableItems.Nothing:
                return 0;

            case Inventory.CollectableItems.Sticks:
                return itemAmounts.StickCount;

            case Inventory.CollectableItems.WoodLogs:
                return itemAmounts.WoodLogCount;

            case Inventory.CollectableItems.ConstructingIgnore:
                return 0;

            case Inventory.CollectableItems.StorageIgnore:
                return 0;

            default:
                Debug.LogError("this particular type does not exist");
                return -1;
        }
    }

    public static int GetCurrentCapacity(Inventory.InventoryType inventoryType)
    {
        return inventoryDataArr[(int)inventoryType].currentCapacity;
    }
}

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Reference type shared by InventoryData and ShowContent, so a changed property appears on
    /// every panel at its next redraw.
    /// </summary>
    public class ItemAmounts
    {
        public int StickCount { get; set; }

        public int BerryCount { get; set; }

        public int LeafCount { get; set; }

        public int MushroomCount { get; set; }

        public int AppleCount { get; set; }

        public int WoodLogCount { get; set; }
    }

    /// <summary>
    /// Runtime record for one child slot: its icon, its count label and the item it holds. ItemType
    /// starts as Nothing, the enum's default value.
    /// </summary>
    public class Slot
    {
        public Image IconImage { get; set; }

        public Text CountText { get; set; }

        public int ItemCount { get; set; }

        public CollectableItems ItemType { get; set; }
    }

    /// <summary>
    /// These values index main.GatheringImages, so that sprite list must follow this order.
    /// </summary>
    public enum CollectableItems
    {
        Nothing, Sticks, Berries, Ignore, WoodLogs, Leaves, Mushrooms, Apples, StorageIgnore, ConstructingIgnore, ItemsToPortIgnore, ItemsFromPortIgnore
    }

    /// <summary>
    /// These values double as indices into InventoryData.inventoryDataArr.
    /// </summary>
    public enum InventoryType
    {
        Campfire, Lumberjack, Port
    }

    public Slot[] slotArray;

    public InventoryType thisInventoryType;

    /// <summary>
    /// Shared by all inventories. It is found once by GameObject name and reused, and the static
    /// ShowContent reads it.
    /// </summary>
    private static Main main;

    void Awake()
    {
        // Filling the array first ensures the entry for this type exists before the panel
        // registers into it.
        InventoryData.PreFillInventoryArr();
        InventoryData.inventoryDataArr[(int)thisInventoryType].inventoryContainer.Add(this);

        if (main == null)
        {
            main = GameObject.Find("Game Manager").GetComponent<Main>();
        }

        FillSlotArray();
    }

    /// <summary>
    /// Builds one Slot per child transform, taking the Image from each child's first child and the
    /// Text from its second child. It runs only while slotArray is null, so repeated calls keep the
    /// existing slots.
    /// </summary>
    private void FillSlotArray()
    {
        if (slotArray == null)
        {
            slotArray = new Slot[transform.childCount];

            for (int i = 0; i < transform.childCount; i++)
            {
                slotArray[i] = new Slot();

                slotArray[i].IconImage = transform.GetChild(i).GetChild(0).gameObject.GetComponent<Image>();
                slotArray[i].CountText = transform.GetChild(i).GetChild(1).gameObject.GetComponent<Text>();

            }
        }
    }

    public static void ShowContent(InventoryType inventoryType)
    {
        ItemAmounts itemAmounts = InventoryData.inventoryDataArr[(int)inventoryType].itemAmounts;

        foreach (Inventory inventory in InventoryData.inventoryDataArr[(int)inventoryType].inventoryContainer)
        {
            // Campfire and Port panels show all six counts from the shared record.
            if (inventory.thisInventoryType == InventoryType.Campfire || inventory.thisInventoryType == InventoryType.Port)
            {
                inventory.ShowContentSpecific(CollectableItems.Berries, itemAmounts.BerryCount);
                inventory.ShowContentSpecific(CollectableItems.Sticks, itemAmounts.StickCount);
                inventory.ShowContentSpecific(CollectableItems.Leaves, itemAmounts.LeafCount);
                inventory.ShowContentSpecific(CollectableItems.Mushrooms, itemAmounts.MushroomCount);
                inventory.ShowContentSpecific(CollectableItems.Apples, itemAmounts.AppleCount);
                inventory.ShowContentSpecific(CollectableItems.WoodLogs, itemAmounts.WoodLogCount);
            }
            else if (inventory.thisInventoryType == InventoryType.Lumberjack)
            {
                // Lumberjack panels ignore the shared counts and show the wood logs stored for the
                // tile that CurrentTileInformation reports, under a key such as Lumberjack3|7 for
                // tile (3, 7). With no entry the count is 0, which empties the slot.
                CurrentTileInformation currentTileInformation = main.GetComponent<CurrentTileInformation>();

                int newWoodlogCount = 0;
                if (Main.lumberjackInformationStorage.ContainsKey("Lumberjack" + currentTileInformation.GetX() + "|" + currentTileInformation.GetY()))
                {
                    newWoodlogCount = ((LumberjackInventory)Main.lumberjackInformationStorage["Lumberjack" + currentTileInformation.GetX() + "|" + currentTileInformation.GetY()]).WoodLogs;
                }

                inventory.ShowContentSpecific(CollectableItems.WoodLogs, newWoodlogCount);
            }
        }
    }

    /// <summary>
    /// Shows one item type by reusing a slot already tagged with that type, or otherwise by taking
    /// the first slot with no sprite. A count of 0 clears the tagged slot but keeps its ItemType,
    /// so that item returns to the same slot, while the null sprite also lets another item claim
    /// it.
    /// </summary>
    private void ShowContentSpecific(CollectableItems collectableItems, int itemCount)
    {
        FillSlotArray();

        bool itemIsAvailable = false;

        Slot fillSlot = null;
        foreach (Slot slot in slotArray)
        {
            if (slot.ItemType == collectableItems)
            {
                itemIsAvailable = true;
                fillSlot = slot;

                if (itemCount != 0)
                {
                    fillSlot.ItemCount = itemCount;
                    // GatheringImages is indexed by the CollectableItems value.
                    fillSlot.IconImage.sprite = main.GatheringImages[(int)fillSlot.ItemType];
                    fillSlot.CountText.text = fillSlot.ItemCount.ToString();
                    fillSlot.IconImage.color = new Color32(0xff, 0xff, 0xff, 0xff);
                }
                else
                {
                    fillSlot.IconImage.sprite = null;
                    fillSlot.CountText.text = "";
                    fillSlot.ItemCount = 0;
                    // The emptied slot is made fully transparent, and alpha is set back to opaque
                    // when its item or another one fills it again.
                    fillSlot.IconImage.color = new Color32(0xff, 0xff, 0xff, 0x00);
                }

                break;
            }
        }

        // A zero count for an item that has no slot needs nothing drawn.
        if (!itemIsAvailable && itemCount != 0)
        {
            bool foundFreeSpot = false;

            foreach (Slot slot in slotArray)
            {
                // A null sprite marks a free slot, whether it was never used or was cleared above.
                if (slot.IconImage.sprite == null)
                {
                    foundFreeSpot = true;

                    slot.ItemType = collectableItems;
                    slot.ItemCount = itemCount;

                    slot.IconImage.sprite = main.GatheringImages[(int)slot.ItemType];
                    slot.CountText.text = slot.ItemCount.ToString();

                    slot.IconImage.color = new Color32(0xff, 0xff, 0xff, 0xff);

                    break;
                }
            }

            if (!foundFreeSpot)
            {
                // Reached when every slot shows an item, in which case this count is not
                // displayed.
                Debug.LogError("There is no empty slot in the inventory available annymore");
            }
        }
    }
}
