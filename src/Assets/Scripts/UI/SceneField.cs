/*
 * A serialized scene name that converts implicitly to that string.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneField
{
    [SerializeField]
    private string SceneName;

    public static implicit operator string(SceneField sceneField)
    {
        return sceneField.SceneName;
    }
}
