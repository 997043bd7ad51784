using UnityEngine;

/// <summary>
/// An entry of AudioManager's library: a clip under its name
/// </summary>
[System.Serializable]
public struct AudioMapping
{
    public string Name;
    public AudioClip Clip;
}
