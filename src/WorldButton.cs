/*
 * Base pressable world object whose default Press only logs the object's name.
 */
using System;
using UnityEngine;

public class WorldButton : MonoBehaviour
{
    public Action action;

    public virtual void Press()
    {
        Debug.Log(gameObject.name + " pressed");
    }
}
