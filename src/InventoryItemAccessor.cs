using UnityEngine;

/// <summary>
/// How an inventory item looks, matched to the item by clientID. The assets are registered under
/// Items/.
/// </summary>
public class InventoryItemAccessor : ScriptableObject
{
    public string clientID;
    public string category;
    public bool isDefault;
    public Sprite sprite;
}
