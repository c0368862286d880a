/*
 * Records one selection: the tile's x and y, which of three selection kinds applies, and the game
 * object picked, all set by the constructor.
 */
using UnityEngine;

public class SelectedTile
{
    public enum SelectionType
    {
        standartSelection, treeLumberjackSelection, productionTileSelection
    }

    public int x;
    public int y;
    public SelectionType selectionType;
    public GameObject selectedGameObject;

    public SelectedTile(int x, int y, SelectionType selectionType, GameObject selectedGameObject)
    {
        this.x = x;
        this.y = y;
        this.selectionType = selectionType;
        this.selectedGameObject = selectedGameObject;
    }
}
