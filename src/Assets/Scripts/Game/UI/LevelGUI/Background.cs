/*
 * Level mouse handler with order 0 that hides the level context menu when the left button is
 * pressed over it.
 */
using UnityEngine;

public class Background: MonoBehaviour, IOnLevelMouseHandler 
{
	public int GetOrder() {
		return 0;
	}

	public void MouseOver() {
		if (Input.GetMouseButtonDown (0)) {
			Level.Instance.ContextMenu.HideMenu ();
		}
	}

	public void MouseOut() {
	}
}
