/*
 * A singleton that serves inspector-assigned beat colour data by index.
 */
using UnityEngine;
using Core.Utils;

public class BeatColourManager : MonoSingleton<BeatColourManager>
{
    [SerializeField] private BeatColourData[] m_colourData = null;

    protected override void Init()
    {

    }

    public BeatColourData GetColourData(int index)
    {
        // An index past the end falls back to entry 0, so index 5 on a three-entry array returns
        // the first entry.
        if (index < m_colourData.Length)
        {
            return m_colourData[index];
        }
        else return m_colourData[0];
    }
}
