/*
 * Builds one UI action map holding six named actions: cancel, point, click, moving the stencil and
 * turning it either way.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The class that the Input System generates from the game's input actions asset
/// </summary>
public class InputSystemActions
{
    public UIActions UI { get; } = new UIActions();

    public class UIActions : InputActionMap
    {
        public InputAction Cancel { get; }
        public InputAction Point { get; }
        public InputAction Click { get; }
        public InputAction MoveStencil { get; }
        public InputAction RotateStencilCW { get; }
        public InputAction RotateStencilCCW { get; }

        /// <summary>
        /// AddAction both creates each action and records it in the map, so enabling the map later
        /// covers all six properties.
        /// </summary>
        public UIActions()
        {
            Cancel = AddAction("Cancel");
            Point = AddAction("Point");
            Click = AddAction("Click");
            MoveStencil = AddAction("MoveStencil");
            RotateStencilCW = AddAction("RotateStencilCW");
            RotateStencilCCW = AddAction("RotateStencilCCW");
        }
    }
}
