/*
 * Draws a UI bar from a station toward a target on a canvas and rebuilds it every LateUpdate from
 * the world-space endpoints and station references a caller sets. Each endpoint is trimmed by the
 * on-screen radius of its station, so the bar runs from edge to edge rather than from centre to
 * centre.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class MouseLine : MonoBehaviour
    {
		/// <summary>
		/// Thickness of the bar in canvas units, used as the rect's height.
		/// </summary>
		public float width = 12.0f;

		public Vector3 worldSpaceStart = new Vector3(0.0f, 0.0f, 0.0f);
		public Vector3 worldSpaceEnd   = new Vector3(0.0f, 0.0f, 0.0f);

		private RectTransform rectTransform;

		private CanvasScaler canvasScaler;

		public Station startStation { get; set; }
		public Station endStation { get; set; }

		void Awake() { }
		void Start()
		{
            rectTransform = GetComponent<RectTransform>();

			canvasScaler = GetComponentInParent<CanvasScaler>();
		}
		void FixedUpdate() { }
		void Update() { }
		void LateUpdate()
		{
			Vector3 startCanvas = CanvasUtility.worldToCanvas(worldSpaceStart, canvasScaler);
			Vector3 endCanvas   = CanvasUtility.worldToCanvas(worldSpaceEnd,   canvasScaler);

			Vector3 directionCanvas = endCanvas - startCanvas;

			float startScreenSpaceRadius = startStation.screenSpaceRadius;

			// If target is a station, use its size to modify length. Otherwise, set rectangle end to the target position.
			float endScreenSpaceRadius = endStation ? endStation.screenSpaceRadius : 0.0f;

			float radii = startScreenSpaceRadius + endScreenSpaceRadius;

			// Length leaves out both radii: a start at (0,0), an end at (100,0) and radii of 10
			// and 15 give a bar 75 units long.
			rectTransform.sizeDelta = new Vector2(directionCanvas.magnitude - radii, width);

			rectTransform.pivot = new Vector2(0.0f, 0.5f);

			directionCanvas.Normalize();

			// The pivot sits on the left edge, so the anchored position is where the bar begins.
			// Pushing it out by the start radius (to (10,0) in the example) leaves a gap at the
			// start station.
			startCanvas += directionCanvas * startScreenSpaceRadius;

			rectTransform.anchoredPosition = startCanvas;

			// Set rotation around z.
			float zRotation = Mathf.Atan2(directionCanvas.y, directionCanvas.x) * Mathf.Rad2Deg;

			rectTransform.eulerAngles = new Vector3(0.0f, 0.0f, zRotation);
		}
	}
}
