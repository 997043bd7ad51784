/*
 * Moves, rotates and swaps a stencil held under a parent object. MoveStencil stores a direction
 * that Update applies every frame, clamped to a band of the viewport. RotateStencil runs one
 * 90-degree turn at a time. ChangeStencil clears the current child and re-shows the buttons before
 * spawning the new template.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class StencilManager : MonoBehaviour
{
    #region Variables
    private static StencilManager _instance;
    [SerializeField] private float stencilMoveSpeed = 5;
    [SerializeField] private float stencilRotateDuration = 5;
    [SerializeField] private GameObject activeStencil;
    [SerializeField] private Vector3 activeStencilOffset;
    private Vector2 _stencilMove;
    private Coroutine _turnCoroutine;
    private GameObject _spawnedStencil;
    private List<WorldButtonStencil> _stencilButtons;
    #endregion

    public static StencilManager Instance => _instance;

    private void Awake()
    {
        // Each Awake overwrites this, so the last instance wins.
        _instance = this;

        // Buttons are gathered only once, so ones created later are never re-shown.
        _stencilButtons =
            FindObjectsByType<WorldButtonStencil>(FindObjectsSortMode.None).ToList();
    }

    private void Update()
    {
        if (_stencilMove != Vector2.zero)
        {   
            Vector3 posInWorldSpace = 
                activeStencil.transform.position + 
                new Vector3(_stencilMove.x, _stencilMove.y, 0) * 
                stencilMoveSpeed * Time.deltaTime;
            Vector3 posInViewport = Camera.main.WorldToViewportPoint(posInWorldSpace);
            // Clamping in viewport space keeps the stencil on screen: x stays within 5–95% of the
            // width and y within 20–95% of the height.
            posInViewport.x = Mathf.Clamp(posInViewport.x, 0.05f, 0.95f);
            posInViewport.y = Mathf.Clamp(posInViewport.y, 0.2f, 0.95f);
            activeStencil.transform.position = 
                Camera.main.ViewportToWorldPoint(posInViewport);
        }
    }

    public void MoveStencil(Vector2 position)
    {
        _stencilMove = position;
    }

    public void RotateStencil(bool isCW)
    {
        // Requests made during a turn are dropped, not queued.
        if (_turnCoroutine != null)
        {
            return;
        }

        _turnCoroutine = StartCoroutine(Turn(isCW));
    }

    // Rotate CW or CCW by 90º
    private IEnumerator Turn(bool isCW)
    {
        float t = Time.time + stencilRotateDuration;
        float rot = activeStencil.transform.localEulerAngles.z;

        // Clockwise means a negative z step; for example, 30 targets -60.
        float targetRot = rot + (isCW ? -90 : 90);

        while (t > Time.time)
        {
            // Elapsed fraction of the duration; for example, with a duration of 5, after 2 seconds
            // it is 0.4.
            float lerpAmount = 1 - ((t - Time.time) / stencilRotateDuration);
            activeStencil.transform.localEulerAngles = new Vector3
                (0, 0, Mathf.LerpAngle(rot, targetRot, lerpAmount));

            yield return null;
        }

        // Snaps to the exact target, since the last frame's fraction stays below 1.
        activeStencil.transform.localEulerAngles = new Vector3(0, 0, targetRot);
        _turnCoroutine = null;
    }

    public void ChangeStencil(SOStencil template)
    {
        PutBackStencil();

        activeStencil.transform.position = activeStencilOffset;

        _spawnedStencil =
            Instantiate(template.prefab, activeStencil.transform, false);
        _spawnedStencil.transform.localPosition = Vector3.zero;
        _spawnedStencil.transform.localScale =
            new Vector3(template.scale, template.scale, template.scale);
    }

    public void PutBackStencil()
    {
        // Removes the old child now rather than at the end of the frame.
        DestroyImmediate(_spawnedStencil);
        _spawnedStencil = null;

        UnhideButtons();
    }

    private void UnhideButtons()
    {
        foreach (WorldButtonStencil button in _stencilButtons)
        {
            button.SetVisibility(true);
        }
    }
}
