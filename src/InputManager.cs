/*
 * Turns Input System actions into game calls. Pointer position is cached for raycasts, and a click
 * either presses a world-space button under the cursor or starts and stops spraying. Cancel pauses
 * the game, and stencil move and rotate actions go to StencilManager when one exists. The first
 * instance becomes Instance, but every instance subscribes its own actions.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    private static InputManager _instance;

    public static InputManager Instance
    {
        get { return _instance; }
    }
    
    private InputSystemActions _controls;

    private Vector2 _mousePos;
    private Vector2 _stencilPos;


    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        SetUpInput();
    }

    private void SetUpInput()
    {
        _controls = new InputSystemActions();

        _controls.UI.Cancel.performed += ctx => OnCancel();
        // Each pointer move updates the cached position that OnClickDown raycasts from.
        _controls.UI.Point.performed += ctx => _mousePos = ctx.ReadValue<Vector2>();

        _controls.UI.Click.performed += ctx => OnClickDown();
        _controls.UI.Click.canceled += ctx => OnClickUp();


        _controls.UI.MoveStencil.performed += ctx => StencilManager.Instance?.MoveStencil(ctx.ReadValue<Vector2>());
        // Release sends a zero vector rather than leaving the last move value.
        _controls.UI.MoveStencil.canceled += ctx => StencilManager.Instance?.MoveStencil(Vector2.zero);

        _controls.UI.RotateStencilCW.performed += ctx => StencilManager.Instance?.RotateStencil(true);
        _controls.UI.RotateStencilCCW.performed += ctx => StencilManager.Instance?.RotateStencil(false);

        _controls.UI.Enable();
    }

    private void OnCancel()
    {
        GameManager.Instance.PauseGame();
    }

    private void OnClickDown()
    {
        // A hit on a WorldButton consumes the click. Any other outcome, including a hit on another
        // collider or no hit at all, starts painting.
        Ray ray = Camera.main.ScreenPointToRay(_mousePos);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider != null)
            {
                WorldButton button = hit.collider.GetComponent<WorldButton>();
                if (button != null)
                {
                    button.Press();
                    return;
                }
            }
        }

        PaintObject.Instance.SetPainting(true);
    }

    private void OnClickUp()
    {
        // Release always stops painting, even when the press went to a button.
        PaintObject.Instance.SetPainting(false);
    }

    public Vector2 GetMousePos()
    {
        return _mousePos;
    }
}
