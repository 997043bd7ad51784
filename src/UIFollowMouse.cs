/*
 * Each frame, moves this UI element's anchored position to the mouse position reported by
 * InputManager, so it tracks the cursor.
 */
using UnityEngine;

public class UIFollowMouse : MonoBehaviour
{
    private RectTransform _rectTransform;

    private void Awake()
    {   
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        Vector2 position = InputManager.Instance.GetMousePos();

        _rectTransform.anchoredPosition = position;
    }
}
