/*
 * A circular area defined by a centre Position and a Radius, with a separately settable
 * CurrentRadius and a LightBorder fraction; the copy constructor duplicates all four values.
 */
using System;
using UnityEngine;

[Serializable]
public class HidingArea 
{
    #region Public functions
	
	[Range(0, 15)]
    public float Radius;
    [Range(0f, 1f)]
    public float LightBorder;

	private float _CurrentRadius;

	public Vector2 Position;

    #endregion

    #region Initialization

    public HidingArea(HidingArea original)
    {
        Position = original.Position;
        Radius = original.Radius;
        LightBorder = original.LightBorder;
        _CurrentRadius = original.CurrentRadius;
    }

    #endregion

    #region Properties and indexators

    public float CurrentRadius { get { return _CurrentRadius; } set { _CurrentRadius = value; } }

    #endregion

    #region Methods

    public Rect GetRect()
    {
        // Bounding square of the full Radius, not CurrentRadius: Position (3,4) with Radius 2
        // gives Rect(1,2,4,4).
        return new Rect(Position.x - Radius, Position.y - Radius, Radius*2, Radius*2);
    }

	#endregion
}
