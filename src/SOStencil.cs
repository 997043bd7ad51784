using UnityEngine;

/// <summary>
/// This is a scriptable object class for the car body stencils
/// </summary>
[CreateAssetMenu(fileName = "SOStencil", menuName = "Scriptable Objects/Stencil")]
public class SOStencil : ScriptableObject
{
    /// <summary>
    /// This field hides the inherited name, so Object references still read the asset name.
    /// </summary>
    public string name;
    public GameObject prefab;
    public float scale;
}
