/*
 * Drives a full game on a small tile map through the Play helpers and checks the side menu: its
 * task buttons, its slide animation, the information shown for clicked tiles, the people dropdown
 * and the port panel. Each test starts its own game with Game, acts through Do, Click and Wait,
 * and reads results back from scene objects found by name. Several tests also check that tile
 * clicks are ignored while the menu or a panel is open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class SideMenuTests
{
    /// <summary>
    /// Row 0 holds the tiles clicked at y 0 and row 1 those at y 1, so Click(1, 0) hits the L and
    /// Click(3, 0) the H.
    /// </summary>
    private static readonly string[] Map = { "GLSH", "GGPP" };

    [Fact]
    public void TaskButtonsShowTheirTask()
    {
        Game(Map);
        var buttons = Engine.ActiveObjects().Where(g => g.name == "TaskButton").Select(g => g.GetComponent<ButtonControl>()).ToList();
        Assert.Equal(new[] { "collect sticks", "collect berries", "chop wood", "collect leaves", "collect mushrooms", "collect apples", "fill the storage" }, buttons.Select(b => b.buttonText.text));
        // The expected numbers skip 3, so a task number is not the button's position in the list.
        Assert.Equal(new[] { 1, 2, 4, 5, 6, 7, 8 }, buttons.Select(b => b.taskNumber));
        // buttons[1] is the collect berries button, whose reward is 3 of the item drawn with
        // gathering image 2.
        Assert.Equal("3", buttons[1].rewardAmount.text);
        Assert.Same(Manager.GatheringImages[2], buttons[1].rewardIcon.sprite);
    }

    [Fact]
    public void MenuButtonOpensAndClosesTheMenuAndItsAnimationEnds()
    {
        Game(Map);
        Animator animator = GameObject.Find("SideBar").GetComponent<Animator>();
        Do("press MenuButton");
        Assert.True(Main.sideMenu.active);
        Assert.True(animator.enabled);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("SideMenuIn"));
        // Half a second covers the slide, after which the animator is expected to have switched
        // itself off.
        Wait(0.5f);
        Assert.False(animator.enabled);
        Click(0, 0);
        // While the menu is open a tile click must not highlight the tile; once it has closed, the
        // same click does.
        Assert.False(Highlighted(0, 0));
        Do("press MenuButton");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("SideMenuOut"));
        Wait(0.5f);
        Assert.False(animator.enabled);
        Click(0, 0);
        Assert.True(Highlighted(0, 0));
    }

    [Fact]
    public void ClickedTilesShowTheirStorageOrRange()
    {
        // Seeds four wood logs in the storage record of the lumberjack at tile 1|0 before the game
        // loads, so the first click can show them.
        Game(Map, before: () => UserDb.Child("lumberjackStorage/Lumberjack1|0").SetRawJsonValueAsync("{\"WoodLogs\":4}"));
        Click(1, 0);
        Assert.Equal("4", Text("LumberjackInventoryCount0"));
        // Expected as the stored count and the capacity, 4 of 10.
        Assert.Equal("4|10", Text("InformationText"));
        Click(2, 0);
        Assert.Null(GameObject.Find("LumberjackInventory"));
        Assert.Equal("3", Text("InformationText"));
        Click(3, 0);
        Assert.NotNull(GameObject.Find("PortPanel"));
        Assert.Equal("3", Text("InformationText"));
        // A grass click leaves the port panel open; after PortClose is pressed, the same click
        // shows no icon information.
        Click(0, 1);
        Assert.NotNull(GameObject.Find("PortPanel"));
        Do("press PortClose");
        Click(0, 1);
        Assert.Null(GameObject.Find("IconInformation"));
    }

    [Fact]
    public void PeopleDropdownShowsTheChosenCitizen()
    {
        Game(Map, people: 2);
        Click(0, 1);
        Do("press MenuButton");
        Do("press collect sticks");
        string[] names = Manager.players.Select(p => p.Task.GetPeopleExtern().name).ToArray();
        Assert.Equal(names, GameObject.Find("PeopleDropdown").GetComponent<Dropdown>().options.Select(o => o.text));
        // The first citizen takes the task on the clicked tile 0|1, while the second stays idle on
        // 0|0.
        Assert.Equal(names[0] + "\ncollect sticks\ntile 0|1", Text("PeopleInformation"));
        Do("choose PeopleDropdown 1");
        Assert.Equal(names[1] + "\nidle\ntile 0|0", Text("PeopleInformation"));
        Do("choose PeopleDropdown 0");
        // Forty seconds outlasts the sticks task, which TaskTests shows ending between 29 and 31
        // seconds, so the first citizen is idle again.
        Wait(40);
        Assert.Equal(names[0] + "\nidle\ntile 0|1", Text("PeopleInformation"));
    }

    [Fact]
    public void PortPanelListsTheThrowAwayItemsAndHoldsOffClicks()
    {
        Game(Map);
        Click(3, 0);
        ThrowItemsAway throwItemsAway = GameObject.Find("ThrowItemsAway").GetComponent<ThrowItemsAway>();
        Assert.Equal(throwItemsAway.itemSelection.options.Select(o => o.text), GameObject.Find("ToPortItem").GetComponent<Dropdown>().options.Select(o => o.text));
        Assert.Equal(throwItemsAway.itemSelection.options.Select(o => o.text), GameObject.Find("FromPortItem").GetComponent<Dropdown>().options.Select(o => o.text));
        // Both components must map the first seven dropdown indices to the same items, so the port
        // dropdowns and the throw-away list agree.
        Assert.Equal(Enumerable.Range(0, 7).Select(throwItemsAway.DropdownToCollectableItem), Enumerable.Range(0, 7).Select(Main.tradingSystem.DropdownToCollectableItem));
        Click(0, 0);
        Assert.False(Highlighted(0, 0));
    }
}
