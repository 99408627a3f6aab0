/*
 * Shifts the main camera horizontally by a share of the width difference between 16:9 and the
 * target aspect, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelCameraCenter : MonoBehaviour {
	[Range (-1, 1)]
	public float CameraOffset;
	public void MoveCamera(){
		if(Camera.main){
			double cameraSizeTarget = (double)Camera.main.orthographicSize * 2;
			double visibleFieldWidthTarget = cameraSizeTarget * ScreensizeManager.TargetAspectRatio;
			double visibleFieldWidth16x9 = cameraSizeTarget * 16 / 9;
			// For example, size 5 gives widths of 17.78 at 16:9 and 13.33 at 4:3, so CameraOffset
			// 1 gives 2.22.
			float offset = (float)(visibleFieldWidth16x9 - visibleFieldWidthTarget) * CameraOffset / 2;
			Camera.main.transform.position = new Vector3 (offset, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
	}

	public void Awake(){
		MoveCamera();
	}
	public void OnValidate(){
		MoveCamera ();
	}
}
