/*
 * Each frame, moves this UI element to the canvas position of a world-space target, using the
 * global canvas scaler for the conversion.
 */
using UnityEngine;

namespace BrateLor.Games.Planets
{
    /// <summary>
    /// Set position of UI based on canvasScaler
    /// </summary>
    [System.Serializable]
    public class UISetPositionFromTransform : MonoBehaviour
    {
        public Transform target;
        RectTransform rectTransform;

        private void Awake()
        {
        }

        void Start()
        {
            // Cached once here, so LateUpdate needs a RectTransform on this object.
            rectTransform = GetComponent<RectTransform>();
        }

        void LateUpdate()
        {
            // Running in LateUpdate uses the target's position after the frame's Update calls;
            // target must be non-null.
            rectTransform.anchoredPosition = CanvasUtility.worldToCanvas(target.position, Global.instance.canvasScaler);
        }
    }
}
