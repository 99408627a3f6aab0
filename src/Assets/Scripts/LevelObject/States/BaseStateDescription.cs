/*
 * A serializable name of a level object's state.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseStateDescription
{
    [SerializeField] private string StateName;

    public string GetStateName()
    {
        return StateName;
    }
}
