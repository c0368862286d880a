/*
 * Lets the player discard items from an inventory through a dropdown and an amount field.
 * ActivateScreenButtonCall stores which inventory to use and shows the panel. The discard button
 * checks the amount and asks for confirmation. Only on acceptance are the items removed at the
 * current tile and the side menu refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThrowItemsAway : MonoBehaviour
{
	public Dropdown itemSelection;
	public Text itemAmount;

	/// <summary>
	/// Static, so every instance shares the inventory last chosen by ActivateScreenButtonCall.
	/// </summary>
	private static Inventory.InventoryType inventoryType;
	private Main main;
	private CurrentTileInformation currentTileInformation;
	private SideMenu sideMenu;

	private void Start()
	{
		GameObject gameManager = GameObject.Find("Game Manager");
		main = gameManager.GetComponent<Main>();
		currentTileInformation = gameManager.GetComponent<CurrentTileInformation>();
		sideMenu = GameObject.Find("SideBar").GetComponent<SideMenu>();
		itemSelection.ClearOptions();
		int itemTypeAmount = System.Enum.GetNames(typeof(Inventory.CollectableItems)).Length;
		// Starts at 1, skipping Nothing; the marker kinds are also left out of the dropdown.
		for (int i = 1; i < itemTypeAmount; i++)
		{
			switch (i)
			{
				case (int)Inventory.CollectableItems.Ignore:
					continue;
				case (int)Inventory.CollectableItems.StorageIgnore:
					continue;
				default:
					//do nothing
					break;
			}
			// The remaining marker kinds are dropped here, so the option order follows the enum
			// with those values removed.
			if (i != (int)Inventory.CollectableItems.ConstructingIgnore && i != (int)Inventory.CollectableItems.ItemsToPortIgnore && i != (int)Inventory.CollectableItems.ItemsFromPortIgnore) itemSelection.options.Add(new Dropdown.OptionData() { text = ((Inventory.CollectableItems)i).ToString() });
		}
		itemSelection.captionText.text = "Sticks";
	}

	public void ThrowItemAwayButtonCall()
	{
		// Empty text gets a note; text that is no whole number counts as no amount > 0.
		if (itemAmount.text != "")
		{
			if (int.TryParse(itemAmount.text, out int amount) && amount > 0)
			{
				AgreementScreen.ShowAgreementScreen("There is now way to get these items back", Accepted, Declined);
			}
			else Main.notification.SendNotification(NotificationController.NotificationType.Error, "Your must enter an amount > 0.");
		}
		else Main.notification.SendNotification(NotificationController.NotificationType.Note, "You must enter an item amount in order to remove items from the inventory.");

	}

	private void Accepted()
	{
		int itemType = DropdownToCollectableItem(itemSelection.value);
		Main.notification.SendNotification(NotificationController.NotificationType.Note,
											"You removed " + itemAmount.text + " " + (Inventory.CollectableItems)itemType + " from the " + inventoryType + " inventory.");
		// The amount text is parsed again here; it passed the whole-number check before the
		// confirmation was shown.
		main.RemoveItemFromInventory(inventoryType, (Inventory.CollectableItems)itemType, int.Parse(itemAmount.text), currentTileInformation.x, currentTileInformation.y);
		sideMenu.UpdateSideMenu();
	}

	private void Declined()
	{
		//do nothing
	}

	public void ActivateScreenButtonCall(int inventoryTypeIn)
	{
		inventoryType = (Inventory.InventoryType)inventoryTypeIn;
		transform.GetChild(0).gameObject.SetActive(true);
	}

	/// <summary>
	/// Maps dropdown positions to item values by skipping gaps. Indices 0 and 1 give 1 and 2, and
	/// indices 2 to 5 give 4 to 7 (for example, 3 gives 5). Any higher index gives -1.
	/// </summary>
	public int DropdownToCollectableItem(int index)
	{
		if (index < 2)
		{
			return index + 1;
		}
		if (index < 6)
		{
			return index + 2;
		}
		return -1;
	}
}
