/*
 * Pressing sets the PaintObject colour to this button's colour, white by default, or does nothing
 * without an instance.
 */
using UnityEngine;

public class WorldButtonPaint : WorldButton
{
    #region Variables
    [SerializeField] private Color color = Color.white;
    #endregion
    
    public override void Press()
    {
        PaintObject.Instance?.ChangeColor(color);
    }
}
