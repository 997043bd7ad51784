/*
 * Slides the belt and the paint object together between dock positions using coroutines, with the
 * object raised by a fixed height offset. Only the belt's coroutine carries the completion
 * callback, so the caller continues once the belt arrives. A shared flag can stop running moves
 * early; once it is cleared, a move ends without reaching its target or invoking its callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This script manages the animation of the conveyor belt and the quad in the game.
/// </summary>
public class ConveyerBeltAnimationManager : MonoBehaviour
{
    [SerializeField]
    private GameObject belt;
    [SerializeField]
    private PaintObject paintObject;
    [SerializeField]
    private GameObject leftDock;
    [SerializeField]
    private GameObject centerDock;
    [SerializeField]
    private GameObject rightDock;
    [SerializeField]
    private GameObject frontDock;
    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private Vector3 paintObjectHeightOffset = new Vector3(0, 3, 0);
    private bool isPlaying = true;

    public void StartInAnimation(Action callback = null)
    {
        // Cancels moves still running on this component, including out-animation moves, so two
        // coroutines don't drive the same transform.
        StopAllCoroutines();
        StartCoroutine(Move(speed, leftDock.transform.position, centerDock.transform.position, belt.transform, callback));
        StartCoroutine(Move(
            speed,
            leftDock.transform.position + paintObjectHeightOffset, 
            centerDock.transform.position + paintObjectHeightOffset,
            paintObject.transform)
        );
    }

    public void StartOutAnimation(Action callback = null)
    {
        StartCoroutine(Move(speed, centerDock.transform.position, rightDock.transform.position, belt.transform, callback));
        StartCoroutine(Move(
            speed, 
            centerDock.transform.position + paintObjectHeightOffset, 
            rightDock.transform.position + paintObjectHeightOffset,
            paintObject.transform)
        );
    }

    private void StopAnimation() 
    { 
        isPlaying = false;
    }

    /// <summary>
    /// Moves target from posA to posB over `time` seconds, one lerp step per frame, then snaps to
    /// posB and calls cb. With time 10, perc is 0.5 five seconds in.
    /// </summary>
    private IEnumerator Move(float time, Vector3 posA, Vector3 posB, Transform target, Action cb = null)
    {
        // Forces normal time scale so Time.time advances; at a scale of 0 the loop condition would
        // never change.
        Time.timeScale = 1;
        var t = Time.time + time;
        var startTime = Time.time;
        target.position = posA;
        while(t > Time.time)
        {
            var perc = (Time.time - startTime) / time;
            target.position = Vector3.Lerp(posA, posB, perc);
            if(!isPlaying) 
            {
                yield break; 
            }
            yield return null;
        }
        target.position = posB;
        cb?.Invoke();
    }
}
