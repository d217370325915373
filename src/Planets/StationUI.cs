/*
 * Draws a station's overlay on the canvases every LateUpdate. It follows the station's projected
 * position and shows ship counts coloured per player with TextMeshPro rich text. It fills an image
 * with the station's control value in the owner's colour and sizes the highlight rings from the
 * station's screen size. Station instantiates it and sets station; Player toggles the highlight.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class StationUI : MonoBehaviour
    {
		RectTransform rectTransform;

		public Station station { get; set; }

		public TMPro.TextMeshProUGUI shipCount;

		public int shipCountMult = 1;

		/// <summary>
		/// Maps station radius to text scale: radius 0 gives 0.35 and radius 2 gives 1, with the
		/// curve in between.
		/// </summary>
		public AnimationCurve shipCountTextScaleCurve = new AnimationCurve(
			new Keyframe(0.0f, 0.35f),
			new Keyframe(2.0f, 1.00f));

		public RectTransform selectedHighlightInner;

		public RectTransform selectedHighlightOuter;

		public float selectedHighlightInnerRelativePadding = 0.5f;

		public float selectedHighlightOuterRelativePadding = 0.5f;

		public Image controlFillImage;

		RectTransform controlFillImageRectTransform;

		public float controlFillRelativePadding = 0.25f;

		void Awake() { }

		void Start()
		{
			enableStationSelectedHighlight(false);

			rectTransform = GetComponent<RectTransform>();

			controlFillImageRectTransform = controlFillImage.GetComponent<RectTransform>();

			// Moving the count text to the front canvas draws it over the other UI. It no longer
			// shares this parent, so LateUpdate copies the anchored position across every frame.
			shipCount.transform.SetParent(Global.instance.canvasFront.transform);
		}

		void FixedUpdate() { }
		void Update()
		{ }

		public void enableStationSelectedHighlight(bool value)
		{
			selectedHighlightInner.gameObject.SetActive(value);
			selectedHighlightOuter.gameObject.SetActive(value);
		}

		public string getHex(int value)
		{
			string hexadecimal = "0123456789ABCDEF";
			return hexadecimal[value].ToString();
		}

		public string rgbToHex(Color colour)
		{
			// Each channel becomes two hex digits from 0–255: green at 0.5 gives 127.5, whose high
			// digit is floor(127.5/16) = 7 and low digit floor(127.5 mod 16) = 15, so 7F.
			float red   = colour.r * 255.0f;
			float green = colour.g * 255.0f;
			float blue  = colour.b * 255.0f;

			string _16red    = getHex(Mathf.FloorToInt(red   / 16));
			string _1red     = getHex(Mathf.FloorToInt(red % 16));

			string _16green  = getHex(Mathf.FloorToInt(green / 16));
			string _1green   = getHex(Mathf.FloorToInt(green % 16));

			string _16blue   = getHex(Mathf.FloorToInt(blue  / 16));
			string _1blue    = getHex(Mathf.FloorToInt(blue % 16));

			string hexString = _16red + _1red + _16green + _1green + _16blue + _1blue;

			return hexString;
		}

		string getColouredShipCount(Player player)
		{
			// Reads the count that Station's Update wrote earlier in the same frame, so every
			// player in the station's list has an entry.
			int shipCount = station.playerShipCount[player] * shipCountMult;

			return $"<#{rgbToHex(player.colour)}>{shipCount.ToString()}</color>";
		}

		void LateUpdate()
		{
			rectTransform.anchoredPosition = CanvasUtility.worldToCanvas(station.transform.position, Global.instance.canvasScaler);

			// With one player present the plain total is shown; with several, each player's
			// coloured count is shown, separated by a white bar.
			if (station.players.Count == 0)
			{
				shipCount.text = string.Empty;
			}
			else if (station.players.Count > 1)
			{ 
				Player player = station.players[0];
				shipCount.text = getColouredShipCount(player);

				for (int i = 1; i < station.players.Count; i++)
				{ 
					player = station.players[i];
					shipCount.text += $"<color=white> | </color>{getColouredShipCount(player)}";
				}
			}
			else
			{ 
				shipCount.text = (station.totalShipCount * shipCountMult).ToString();
			}

			shipCount.transform.localScale = Vector3.one * shipCountTextScaleCurve.Evaluate(station.radius);

			shipCount.rectTransform.anchoredPosition = rectTransform.anchoredPosition;

			controlFillImage.fillAmount = station.control;

			if (station.controllingPlayer)
			{ 
				Color controlFillImageColour = controlFillImage.color;

				// Only RGB is copied, so the fill image keeps its own alpha.
				controlFillImageColour.r = station.controllingPlayer.colour.r;
				controlFillImageColour.g = station.controllingPlayer.colour.g;
				controlFillImageColour.b = station.controllingPlayer.colour.b;

				controlFillImage.color = controlFillImageColour;
			}

			selectedHighlightInner.sizeDelta = station.screenSpaceSize;
			selectedHighlightOuter.sizeDelta = station.screenSpaceSize;

			controlFillImageRectTransform.sizeDelta = station.screenSpaceSize;

			// The padding is relative: 0.5 makes the highlight 150% of the station's screen size.
			selectedHighlightInner.sizeDelta += selectedHighlightInner.sizeDelta * selectedHighlightInnerRelativePadding;
			selectedHighlightOuter.sizeDelta += selectedHighlightOuter.sizeDelta * selectedHighlightOuterRelativePadding;

			controlFillImageRectTransform.sizeDelta += controlFillImageRectTransform.sizeDelta * controlFillRelativePadding;
		}
    }
}
