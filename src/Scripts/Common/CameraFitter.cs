/*
 * Letterboxes this object's camera when the screen is narrower than the target aspect ratio,
 * reading the statics that ScreensizeManager computes. The viewport is shrunk vertically and
 * centered, and a black background camera fills the bars. Example: Fact 1.25 and Target 1.333 give
 * scaleHeight 0.9375, so the viewport starts at y 0.03125. With FitWidth set, every CanvasScaler
 * is switched to match width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public class CameraFitter : MonoBehaviour
    {
        public bool FitWidth = false;

        void Awake()
        {
            Camera cam = GetComponent<Camera>();

            if(ScreensizeManager.FactAspectRatio < ScreensizeManager.TargetAspectRatio)
            {
                float scaleHeight = ScreensizeManager.FactAspectRatio / ScreensizeManager.TargetAspectRatio;
                cam.rect = new Rect(0f, (1f - scaleHeight) / 2f, 1f, scaleHeight);

                // Depth -100 renders before the main camera, and cullingMask 0 draws no objects,
                // so only its black clear shows in the bars.
                Camera backgroundCamera = new GameObject("BackgroundCam", typeof(Camera)).GetComponent<Camera>();
                backgroundCamera.depth = -100;
                backgroundCamera.clearFlags = CameraClearFlags.SolidColor;
                backgroundCamera.backgroundColor = Color.black;
                backgroundCamera.cullingMask = 0;

                if (FitWidth)
                {
                    var cScaler = FindObjectsOfType<CanvasScaler>();
                    foreach (var cs in cScaler)
                        cs.matchWidthOrHeight = 0;
                }
            }
        }
    }
}
