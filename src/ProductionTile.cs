using UnityEngine;

public class ProductionTile
{
    /// <summary>
    /// One load to carry: the tile it lies on, the item and its amount.
    /// </summary>
    public class ProductionTileDetail
    {
        public Vector2 productionTile;
        public Inventory.CollectableItems itemType;
        public int itemAmount;

        public ProductionTileDetail(Vector2 productionTile, Inventory.CollectableItems itemType, int itemAmount)
        {
            this.productionTile = productionTile;
            this.itemType = itemType;
            this.itemAmount = itemAmount;
        }
    }
}
