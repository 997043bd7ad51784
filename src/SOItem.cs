using UnityEngine;

/// <summary>
/// This is a scriptable object class for the spray gun masks
/// </summary>
[CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]
public class SOItem : ScriptableObject
{
    public Texture2D Thumbnail;
    public float MaxScore;
    public GameObject Prefab;
    /// <summary>
    /// Scoring compares this pixel by pixel with the painted texture, so the sizes must match.
    /// </summary>
    public Texture2D GroundTruth;
}
