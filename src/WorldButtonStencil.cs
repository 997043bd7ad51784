/*
 * Pressing passes its template to StencilManager and hides its own stencil object.
 */
using UnityEngine;

public class WorldButtonStencil : WorldButton
{
    #region Variables
    [SerializeField] private SOStencil template;
    [SerializeField] private GameObject stencil;
    #endregion
    
    public override void Press()
    {
        StencilManager.Instance?.ChangeStencil(template);
        // ChangeStencil has just re-shown every button, so this one ends up the only hidden one.
        SetVisibility(false);
    }

    public void SetVisibility(bool visible)
    {
        stencil.SetActive(visible);
    }
}
