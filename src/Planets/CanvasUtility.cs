using UnityEngine;
using UnityEngine.UI;

namespace BrateLor.Games.Planets
{
    /// <summary>
    /// Maps world positions onto the canvas, in canvas units relative to its centre.
    /// </summary>
    public static class CanvasUtility
    {
		public static Vector2 worldToCanvas(Vector3 position, CanvasScaler canvasScaler)
		{
			Vector3 viewportPosition = Camera.main.WorldToViewportPoint(position);

			return new Vector2(
				(viewportPosition.x - 0.5f) * canvasScaler.referenceResolution.x,
				(viewportPosition.y - 0.5f) * canvasScaler.referenceResolution.y);
		}

		/// <summary>
		/// Width and height on the canvas of the box with this centre and these extents.
		/// </summary>
		public static Vector2 getScreenSpaceSize(Vector3 center, Vector3 extents, CanvasScaler canvasScaler)
		{
			Vector2 min = worldToCanvas(center - extents, canvasScaler);
			Vector2 max = min;

			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = center + new Vector3(
					(i & 1) == 0 ? -extents.x : extents.x,
					(i & 2) == 0 ? -extents.y : extents.y,
					(i & 4) == 0 ? -extents.z : extents.z);

				Vector2 canvasCorner = worldToCanvas(corner, canvasScaler);

				min = Vector2.Min(min, canvasCorner);
				max = Vector2.Max(max, canvasCorner);
			}

			return max - min;
		}
	}
}
