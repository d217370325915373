using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    /// <summary>
    /// Turns mouse drags into ship orders: press over stations to select them, release over a
    /// station to send a share of their ships there.
    /// </summary>
    [System.Serializable]
    public class Player : MonoBehaviour
    {
		public Ship ship;

		// Percentage of selected stations ships that are ordered to move.
		public float shipMovePercentage = 1.0f;

		public LayerMask mouseRaycastLayerMask;
		public MouseLine mouseLinePrefab;

		List<Station> selectedStations = new List<Station>();
		List<MouseLine> mouseLines     = new List<MouseLine>();

		public Color colour = Color.white;

		bool isAI;

		void Awake() { }

		void Start()
		{
			// Any PlayerAI component on the same object switches off mouse handling for this
			// player.
			isAI = GetComponent<PlayerAI>();
		}

		void FixedUpdate() { }

		Vector3 getWorldMousePosition()
		{
			Vector3 mousePosition = Input.mousePosition;
			mousePosition.z = -Camera.main.transform.position.z;

			Vector3 worldMousePosition = Camera.main.ScreenToWorldPoint(mousePosition);

			return worldMousePosition;
		}

		void Update()
		{
			if (!isAI)
			{ 
				Station targetStation = null;

				// Hits come back in no guaranteed order, so a later hit may be preferred below.
				RaycastHit[] raycastHits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 100.0f, mouseRaycastLayerMask);
				RaycastHit raycastHit = new RaycastHit();

				if (raycastHits.Length > 0)
				{
					raycastHit = raycastHits[0];

					// Skip through hits to get to station, ignoring other types.
					if (raycastHits.Length > 1)
            		{
                		// Starts at 1 because hit 0 is already the fallback; the first station
                		// found after it replaces that.
                		for (int i = 1; i < raycastHits.Length; i++)
                		{
                    		Station hitStation = raycastHits[i].collider.GetComponentInParent<Station>();

                    		if (hitStation)
                    		{ 
                        		raycastHit = raycastHits[i];
								break;
                    		}
						}
					}

					// Check for set raycast hit to set values for mouselines.
					if (raycastHit.collider)
					{ 
						Station hitStation = raycastHit.collider.GetComponentInParent<Station>();

						if (hitStation)
						{
							targetStation = hitStation;
						}
					}
				}

				// While held, each newly hovered station joins the selection once and gets its own
				// line.
				if (Input.GetMouseButton(0))
				{
					// Skip if there is a station instead of an empty space.
					if (targetStation)
					{ 
						// If station not selected, add to list of selected.
						if (!selectedStations.Contains(targetStation))
						{
							selectedStations.Add(targetStation);

							// Selection highlight.
							targetStation.ui.enableStationSelectedHighlight(true);

							MouseLine mouseLine = GameObject.Instantiate(mouseLinePrefab, Global.instance.canvasBack.transform, false);

							mouseLine.startStation = targetStation;
							mouseLine.worldSpaceStart = targetStation.transform.position;

							mouseLines.Add(mouseLine);
						}
					}

					// Update all mouse line end positions.
					for (int i = 0; i < mouseLines.Count; i++)
					{
						// Update alignment.
						if (targetStation)
						{
							// Set connected station -> use its size to modify line length.
							mouseLines[i].endStation = targetStation;

							// All lines share one end, snapping to the hovered station or else to
							// the raw hit point.
							mouseLines[i].worldSpaceEnd = targetStation.transform.position;
						}
						else if (raycastHit.collider)
						{ 
							// Not connected to a station? Set to null and use endpoint where mouse hit -> use for end position.
							mouseLines[i].endStation = null;

							mouseLines[i].worldSpaceEnd = raycastHit.point;
						}
					}
			}

			if (Input.GetMouseButtonUp(0))
			{
				// Releasing over empty space only cancels the selection; no ships move.
				if (targetStation && selectedStations.Count > 0)
				{ 
					// Move ships from source to target.
					for (int i = 0; i < selectedStations.Count; i++)
					{
						Station sourceStation = selectedStations[i];
						
						// Move ships from station to station.
						if (sourceStation != targetStation)
							sourceStation.setNewTargetForPlayerShips(this, targetStation, shipMovePercentage);
					}
				}

				// Lines and highlights are torn down on every release, whether or not an order was
				// given.
				for (int i = 0; i < mouseLines.Count; i++)
				{
					Destroy(mouseLines[i].gameObject);
				}

				for (int i = 0; i < selectedStations.Count; i++)
					selectedStations[i].ui.enableStationSelectedHighlight(false);

				selectedStations.Clear();
				mouseLines.Clear();
			}
			}
		}

		void LateUpdate() { }

		void OnDrawGizmos()
		{
		}
	}
}
