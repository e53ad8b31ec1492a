using UnityEngine;

/// <summary>
/// A level's music: one clip per beat layer, all played together, and optionally for each beat
/// the layers it makes audible ("0+2+3").
/// </summary>
public class SoundLayers : ScriptableObject
{
    public AudioClip[] soundLayers;
    public string[] soundLayerProgression;
}
