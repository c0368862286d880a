using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The port panel: amounts and items to move to and from the port, and the two port task buttons.
/// </summary>
public class TradingSystem : MonoBehaviour
{
    public GameObject tradingSystemContainer;
    public Text toPortAmount;
    public Text fromPortAmount;
    public Dropdown toPortItemType;
    public Dropdown fromPortItemType;
    public ButtonControl toPortButton;
    public ButtonControl fromPortButton;
    public ThrowItemsAway throwItemsAway;

    private void Start()
    {
        toPortItemType.ClearOptions();
        fromPortItemType.ClearOptions();
        for (int i = 0; DropdownToCollectableItem(i) != -1; i++)
        {
            string itemName = ((Inventory.CollectableItems)DropdownToCollectableItem(i)).ToString();
            toPortItemType.options.Add(new Dropdown.OptionData { text = itemName });
            fromPortItemType.options.Add(new Dropdown.OptionData { text = itemName });
        }
        toPortButton.SetValues((int)Inventory.CollectableItems.ItemsToPortIgnore);
        fromPortButton.SetValues((int)Inventory.CollectableItems.ItemsFromPortIgnore);
    }

    //the same items in the same order as the throw-away panel
    public int DropdownToCollectableItem(int index)
    {
        return throwItemsAway.DropdownToCollectableItem(index);
    }

    public void DisablePortTasks()
    {
        toPortButton.GetComponent<Button>().interactable = false;
        fromPortButton.GetComponent<Button>().interactable = false;
    }

    public void EnablePortTasks()
    {
        toPortButton.GetComponent<Button>().interactable = true;
        fromPortButton.GetComponent<Button>().interactable = true;
    }
}
