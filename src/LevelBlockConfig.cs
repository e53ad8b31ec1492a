/*
 * Asset holding the rows per block and levels per row used to lay out the level select table.
 */
using UnityEngine;

[CreateAssetMenu]
public class LevelBlockConfig : ScriptableObject
{
    public int RowsPerBlock;
    public int LevelsPerRow;
}
