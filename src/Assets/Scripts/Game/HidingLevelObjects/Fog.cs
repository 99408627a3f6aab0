/*
 * Draws fog by writing a 27 by 15 mask texture into a per-instance copy of the child renderer's
 * material, darkening the mask around each HidingArea light. Update grows each area's
 * CurrentRadius by 0.1 until it reaches Radius. It rebuilds the whole mask only when NeedToRedraw
 * is set, which AddLight, RemoveLight, UpdateLights and OnEnable raise. ShowObjects unhides level
 * objects inside the areas and hides the rest in the affected containers, and OnDisable reveals
 * them all.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// Awake, Update and the enable callbacks also run in the editor, so the mask appears while
/// editing.
/// </summary>
[ExecuteInEditMode]
public class Fog : HidingLevelObjects
{
    #region Public functions

    [SerializeField]
    private Texture FogTexture;
    [SerializeField]
    private Color FogColor;
    private Texture2D MaskTexture;
    private bool NeedToRedraw;

    #endregion 

    #region Initialization

    private Material _material;

    public override void Awake()
    {
        base.Awake();

        MaskTexture = new Texture2D(27, 15);
        for (int y = 0; y < MaskTexture.height; y++)
        {
            for (int x = 0; x < MaskTexture.width; x++)
            {
                Color color = Color.white;
                MaskTexture.SetPixel(x, y, color);
            }
        }
        MaskTexture.Apply();
        Renderer fog = GetComponentInChildren<Renderer>();
        // Copying the shared material keeps mask changes away from other renderers using the same
        // asset. OnDestroy frees the copy and the texture.
        _material = new Material(fog.sharedMaterial);

        _material.SetTexture("_MaskTex", MaskTexture);
        _material.SetTexture("_FogTex", FogTexture);
        _material.SetColor("_Color", FogColor);
        fog.sharedMaterial = _material;
        fog.sortingLayerName = "Fog";
    }

    #endregion

    #region Methods

    public override void OnEnable()
    {
        foreach (HidingArea area in _Areas)
        {
            // Enabling shows every existing light at full size, while AddLight starts a new one at
            // radius 0 so it grows in.
            area.CurrentRadius = area.Radius;
        }
        NeedToRedraw = true;
        ShowObjects(true);
        Update();
    }

    public override void OnDisable()
    {
        ShowObjects(false);
    }

    public void OnDestroy()
    {
        Destroy(MaskTexture);
        Destroy(_material);
    }

    public void AddLight(HidingArea lightSource)
    {
        _Areas.Add(lightSource);
        lightSource.CurrentRadius = 0;
        NeedToRedraw = true;
        ShowObjects(true);
    }

    public void RemoveLight(HidingArea lightSource)
    {
        _Areas.Remove(lightSource);
        NeedToRedraw = true;
        ShowObjects(true);
    }

    public void UpdateLights()
    {
        NeedToRedraw = true;
    }

    public override void Update()
    {
        foreach (HidingArea area in _Areas)
        {
            if (area.CurrentRadius < area.Radius)
            {
                // Growth happens per Update call, not per second, so a radius of 3 takes 30
                // frames.
                area.CurrentRadius += 0.1f;
                NeedToRedraw = true;
            }
        }
        if (NeedToRedraw)
        {
            // 405 is 27 times 15: one white entry per mask pixel, rebuilt from scratch on each
            // redraw.
            Color[] colors = Enumerable.Repeat(Color.white, 405).ToArray();
            foreach (HidingArea area in _Areas)
            {
                Rect rect = area.GetRect();
                // Offsets area coordinates so that rect position 0,0 lands at column 13, row 7,
                // near the middle of the grid.
                rect.x += 13;
                rect.y += 7;
                // Loop bounds are clamped to the grid, and yQ and xQ are clamped again, so the
                // pixel index stays within 0..404.
                for (int y = Mathf.Clamp(Mathf.RoundToInt(rect.yMin), 0, 15); y < Mathf.Clamp(rect.yMax, 0, 15); y++)
                {
                    int yQ = Mathf.Clamp(y, 0, 14);
                    float dy = yQ - rect.center.y;
                    for (int x = Mathf.Clamp(Mathf.RoundToInt(rect.xMin), 0, 27); x < Mathf.Clamp(rect.xMax, 0, 27); x++)
                    {
                        int xQ = Mathf.Clamp(x, 0, 26);
                        float dx = xQ - rect.center.x;
                        float distance = Mathf.Sqrt(dx*dx + dy*dy);
                        if (distance < area.CurrentRadius)
                        {
                            // alpha is 0 inside LightBorder times the radius and rises to 1 at the
                            // edge. Example: radius 4, LightBorder 0.5 and distance 3 give (3 - 2)
                            // / 2 = 0.5, halfway between black and the existing value.
                            float alpha = distance > area.CurrentRadius * area.LightBorder ? ( distance - area.CurrentRadius * area.LightBorder) / (area.CurrentRadius * (1 - area.LightBorder)) : 0;
                            // Lerping against the current value lets overlapping areas darken a
                            // pixel further instead of overwriting it.
                            colors[xQ + 27 * yQ] = Color.Lerp(Color.black, colors[xQ + 27 * yQ], alpha);
                        }
                    }
                }
            }
             
            MaskTexture.SetPixels(colors);
            MaskTexture.Apply();
            NeedToRedraw = false;
        }
    }

    private void ShowObjects(bool onlyInAreas)
    {
        foreach (Transform container in _AffectedContainers)
        {
            if (container == null)
                continue;
            for (int childIndex = 0; childIndex < container.childCount; childIndex++)
            {
                Transform child = container.GetChild(childIndex);
                LevelObject lo = child.GetComponent<LevelObject>();
                if (lo != null)
                {
                    // With onlyInAreas false every child is unhidden. Otherwise, objects outside
                    // all areas are hidden unless they are in a RunningState or of a Tornado type.
                    if (!onlyInAreas || (onlyInAreas && IsTransformInAreas(child)))
                    {
                        lo.Hidden = false;
                    }
                    else if(!(lo.CurrentState is RunningState) && !lo.LevelObjectType.Contains("Tornado"))
                    {
                        lo.Hidden = true;
                    }
                }
            }
        }
    }

    #endregion
}
