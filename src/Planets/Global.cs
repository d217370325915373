using UnityEngine;
using UnityEngine.UI;

namespace BrateLor.Games.Planets
{
    /// <summary>
    /// The scene's one instance holding the canvases that the station overlays and mouse lines
    /// are drawn on.
    /// </summary>
    [System.Serializable]
    public class Global : MonoBehaviour
    {
		public static Global instance;

		public RectTransform canvasBack;
		public RectTransform canvasFront;

		public CanvasScaler canvasScaler;

		void Awake()
		{
			instance = this;
		}
	}
}
