using UnityEngine;

/// <summary>
/// Has no behaviour of its own, since Start and Update are empty.
/// </summary>
public class Stencil : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
