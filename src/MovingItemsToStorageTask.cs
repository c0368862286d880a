/*
 * Moves items from the port inventory to a storage reached by path, in loads of at most two.
 * StartTask checks the typed or resumed amount against port stock and splits it into queued loads.
 * It also records the target storage on the person and in the database, and marks that tile
 * occupied. Each load then cycles through NextTileStart, a 45-second pickup, a walk along
 * pathToStorage, a 45-second fill and a walk back along pathToPort. When no load is left,
 * FinishedNextTileMode and NextTileReturnedToOrigin free the tiles, reset the person and re-enable
 * port tasks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingItemsToStorageTask : Task
{
	private int visitedTiles;
	/// <summary>
	/// True when the person starts from the port panel, false when an interrupted transport is
	/// resumed. It picks where the amount comes from and which loop rule NextTileStart uses.
	/// </summary>
	private bool newTask;
	private Stack<Vector2> pathToStorage;
	private Stack<Vector2> pathToPort;
	private List<ProductionTile.ProductionTileDetail> productionTileDetails;
	private readonly int transportingAmount = 2;

	public MovingItemsToStorageTask(Main.Player player, People people) : base(player, people, 11)
	{
		visitedTiles = 0;
		productionTileDetails = new List<ProductionTile.ProductionTileDetail>();
	}

	public override void StartTask()
	{
		StartSetUp();
		newTask = Main.NewTask[GetPeople().personId - 1];
		MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, NextTileStart);
		// Candidate storages within range 3 of the person's position; only the first one is used
		// below.
		List<Vector2> productionTiles = main.GetProductionTiles(GetPeople().peoplexPos, GetPeople().peopleyPos, 3, Main.PathRecursionType.Storage);
		if (newTask)
		{
			// Only a new task reads the typed amount. Text that is not a whole number, or is zero
			// or less, sends the person back with NextTileReturnedToOrigin as the callback.
			if (!int.TryParse(Main.tradingSystem.fromPortAmount.text, out int typedAmount) || typedAmount <= 0)
			{
				Main.notification.SendNotification(NotificationController.NotificationType.Error, "You must enter an amount > 0");
				MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
				return;
			}
		}
		if (productionTiles.Count > 0)
		{
			Vector2 storageTile = productionTiles[0];
			pathToStorage = main.GetProductionTilesPath(storageTile, new Vector2(GetPeople().peoplexPos, GetPeople().peopleyPos));
			pathToPort = main.ReverseStack(pathToStorage);
			int amount;
			// A new task takes the amount and item typed in the port panel; a resumed task only
			// redoes the load the person was carrying, capped at two.
			if (newTask) amount = int.Parse(Main.tradingSystem.fromPortAmount.text);
			else
			{
				amount = GetPeople().itemAmount;
				if (amount > transportingAmount) amount = transportingAmount;
			}
			Inventory.CollectableItems itemType = newTask ? (Inventory.CollectableItems)Main.tradingSystem.DropdownToCollectableItem(Main.tradingSystem.fromPortItemType.value) : (Inventory.CollectableItems)GetPeople().itemType;
			int inPortAmount = InventoryData.GetItemCount(Inventory.InventoryType.Port, itemType);
			if (amount > inPortAmount)
			{
				Main.notification.SendNotification(NotificationController.NotificationType.Error, "the ordered amount of " + itemType + " isn't in stock");
				NextTileReturnedToOrigin();
			}
			else
			{
				Main.tradingSystem.DisablePortTasks();
				// Full loads come first, then the remainder. For amount 5 the loop runs at i = 0
				// and 2 (limit 4), giving two loads of 2, and the next line adds one load of 1.
				for (int i = 0; i < amount - amount % transportingAmount; i += transportingAmount)
				{
					productionTileDetails.Add(new ProductionTile.ProductionTileDetail(storageTile, itemType, transportingAmount));
				}
				if (amount % transportingAmount != 0) productionTileDetails.Add(new ProductionTile.ProductionTileDetail(storageTile, itemType, amount % transportingAmount));
				Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("nextTilexPos").SetValueAsync(storageTile.x);
				Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("nextTileyPos").SetValueAsync(storageTile.y);
				People oldPeople = GetPeople();
				// The person record is rebuilt with the storage as next tile and zero item type
				// and amount; every other field is copied from the current record.
				People newPeople = new People(oldPeople.working, oldPeople.startedWorking, oldPeople.peoplexPos, oldPeople.peopleyPos, oldPeople.taskNumber, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId,
												(int)storageTile.x, (int)storageTile.y, 0, 0, oldPeople.name, oldPeople.male);
				SetPeople(newPeople);
				// Keyed as "x|y"; the same format is used to remove it once the queue is empty.
				main.occupiedTiles.Add(storageTile.x + "|" + storageTile.y);
			}
		}
		else
		{
			Main.notification.SendNotification(NotificationController.NotificationType.Error, "There are no storages in range to the port connected via a path");
			MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
		}
	}

	private void NextTileStart()
	{
		// A new task keeps taking loads until the queue is empty; a resumed task takes one only
		// while visitedTiles is below 1.
		if (newTask || (!newTask && visitedTiles < 1))
		{
			if (productionTileDetails.Count > 0)
			{
				Debug.Log("there are items left for transportation");
				ProductionTile.ProductionTileDetail productionTileDetail = productionTileDetails[0];
				Vector2 storageTile = productionTileDetails[0].productionTile;
				productionTileDetails.Remove(productionTileDetail);
				StartWorkingOnTile();
				// The carried load is saved in the database and on the person, so MoveToNextTile
				// and FinishedWorkingOnNextTile can read its item type and amount.
				Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("itemType").SetValueAsync((int)productionTileDetail.itemType);
				Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("itemAmount").SetValueAsync(productionTileDetail.itemAmount);
				People oldPeople = GetPeople();
				People newPeople = new People(oldPeople.working, oldPeople.startedWorking, oldPeople.peoplexPos, oldPeople.peopleyPos, oldPeople.taskNumber, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId,
												(int)storageTile.x, (int)storageTile.y, (int)productionTileDetail.itemType, productionTileDetail.itemAmount,   oldPeople.name, oldPeople.male);
				SetPeople(newPeople);
			}
			else
			{
				Debug.Log("no items left for transportation");
				FinishedNextTileMode();
			}
		}
		else
		{
			FinishedNextTileMode();
		}
	}

	private void StartWorkingOnTile()
	{
		StartTimer(45, "gathering resources", MoveToNextTile);
	}

	private void MoveToNextTile()
	{
		// Takes the carried load out of the port inventory when the pickup timer ends, before the
		// walk to storage.
		main.RemoveItemFromInventory(Inventory.InventoryType.Port, (Inventory.CollectableItems)GetPeople().itemType, GetPeople().itemAmount, 0, 0);
		MoveToWayPoint(pathToStorage, StartWorkingOnNextTile);
	}

	private void StartWorkingOnNextTile()
	{
		StartTimer(45, "filling the storage", FinishedWorkingOnNextTile);
	}

	private void FinishedWorkingOnNextTile()
	{
		// The load is added to the Campfire inventory, then the person walks back along the
		// reversed path for the next load.
		main.AddItemToInventory(Inventory.InventoryType.Campfire, (Inventory.CollectableItems)GetPeople().itemType, GetPeople().itemAmount, 0, 0);
		MoveToWayPoint(pathToPort, ReturnedToStartOfNextTile);
	}

	private void ReturnedToStartOfNextTile()
	{
		Main.sideMenu.UpdateSideMenu();
		NextTileStart();
	}

	private void FinishedNextTileMode()
	{
		main.occupiedTiles.Remove(GetPeople().nextTilexPos + "|" + GetPeople().nextTileyPos);
		MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
	}

	private void NextTileReturnedToOrigin()
	{
		// Hides the person and task view and marks the person idle with task number 0, both in the
		// database and on the person. It then lowers the busy count and frees the tile at the
		// person's position.
		GetPerson().SetActive(false);
		GetTaskViewer().gameObject.SetActive(false);
		Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("working").SetValueAsync(false);
		Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("taskNumber").SetValueAsync(0);
		People oldPeople = GetPeople();
		People newPeople = new People(false, false, oldPeople.peoplexPos, oldPeople.peopleyPos, 0, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId,
										oldPeople.nextTilexPos, oldPeople.nextTileyPos, oldPeople.itemType, oldPeople.itemAmount, oldPeople.name, oldPeople.male);
		SetPeople(newPeople);
		main.busyPeople--;
		main.occupiedTiles.Remove(oldPeople.peoplexPos + "|" + oldPeople.peopleyPos);
		// Pairs with DisablePortTasks, called when the transport started.
		Main.tradingSystem.EnablePortTasks();
	}
}
