using UnityEngine;

/// <summary>
/// A beat skin: the ball prefab the tracks spawn while it is equipped.
/// </summary>
public class BeatAccessor : InventoryItemAccessor
{
    public bool isVIPBeat;
    public GameObject beat;
}
