/*
 * Pressing asks GameManager for the next piece, or does nothing without an instance.
 */
using UnityEngine;

public class WorldButtonNext : WorldButton
{
    public override void Press()
    {   
        GameManager.Instance?.NextPiece();
    }
}
