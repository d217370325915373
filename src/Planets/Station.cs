/*
 * Models a station that players can capture. For each player it keeps the ships resting in orbit
 * and the ships waiting to leave. Each frame it spins those ships, shifts control while exactly
 * one player is present, runs a battle while several are, and spawns ships for an owner with full
 * control. Ships arrive through spawnShip or addShip and leave through setNewTargetForPlayerShips,
 * after which Ship takes itself off the waiting list. StationUI reads the per-frame player list,
 * counts and control value.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class Station : MonoBehaviour
    {
		private Transform _transform;

		public StationUI ui;

		public Renderer renderer { get; set; }
		public Mesh mesh { get; set; }

		[System.Serializable]
		public class Timer
        {
			public float time, length;

			public Timer(float length = 0.0f)
			{
				this.length = length;
			}

			public void reset()
			{
				time = 0.0f;
			}

			/// <summary>
			/// Adds t to the elapsed time. When the total reaches length, it restarts at zero,
			/// dropping any overshoot, and returns true; a zero length fires on every call.
			/// </summary>
			public bool update(float t)
			{
				time += t;

				// Restart?
				if (time >= length)
				{
					time = 0.0f;

					return true;
				}

				return false;
			}

			public bool update()
			{
				return update(Time.deltaTime);
			}
		}

		/// <summary>
		/// Random range that multiplies half the station's x scale to set the orbit distance; the
		/// default 1.5 places ships about 0.75 of that scale from the centre.
		/// </summary>
		public Vector2 shipOrbitOffsetMultiplierRange = new Vector2(1.5f, 1.5f);

		public Dictionary<Player, List<Ship>> playerShips        = new Dictionary<Player, List<Ship>>();
		public Dictionary<Player, List<Ship>> playerShipsToMove  = new Dictionary<Player, List<Ship>>();

		public Dictionary<Player, int> playerShipCount = new Dictionary<Player, int>();

		public List<Player> players { get; set; }

		public int totalShipCount { get; set; }

		// Control.

		[Range(0.0f, 1.0f)]
		public float control = 0.0f;

		public Player controllingPlayer;

		// Ships/sec.
		public float shipsPerSecondPerDiameter = 0.25f;

		// Timer for spawn.
		Timer spawnTimer = new Timer(1.0f);

		/// <summary>
		/// Control gained or lost per second with 100 ships present. It is divided by the diameter,
		/// so larger stations change hands more slowly.
		/// </summary>
		public float controlChangeRatePer100ShipsPerDiameter = 0.125f;
		
		/// <summary>
		/// One timer per battling player, created on that player's first battle frame and removed
		/// once the player has no ships here.
		/// </summary>
		Dictionary<Player, Timer> playerBattleTimers = new Dictionary<Player, Timer>();

		void Awake() { }
		void Start()
		{
			_transform = transform;

			renderer = transform.GetComponentInChildren<Renderer>();

			mesh = renderer.GetComponent<MeshFilter>().sharedMesh;

			players = new List<Player>();

			ui = GameObject.Instantiate(ui, Global.instance.canvasBack.transform, false);
			ui.station = this;
		}

		void FixedUpdate() { }

		public int getPlayerShipCount(Player player)
		{
			int count = 0;

			if (playerShips.ContainsKey(player))
			{
				count += playerShips[player].Count;
			}

			if (playerShipsToMove.ContainsKey(player))
			{
				count += playerShipsToMove[player].Count;
			}

			return count;
		}

		void Update()
		{
			// Construct a list of players from dictionary keys.
			players.Clear();

			players.AddRange(playerShips      .Keys.ToList());
			players.AddRange(playerShipsToMove.Keys.ToList());

			// Remove duplicate entries.
			players = players.Distinct().ToList();

			float deltaTime = Time.deltaTime;

			totalShipCount = 0;

			playerShipCount.Clear();

			Vector3 stationWorldUp = Vector3.up;

			for (int i = 0; i < players.Count; i++)
			{
				Player player = players[i];

				int shipCount = getPlayerShipCount(player);

				playerShipCount.Add(player, shipCount);

				totalShipCount += shipCount;

				if (shipCount != 0)
				{ 
					Ship ship;

					List<Ship> ships;

					int shipCountInConcern;

					// Only one list is spun per player: the resting list when it exists, otherwise
					// the departing one.
					if (playerShips.ContainsKey(player))
					{
						ships = playerShips[player];
						shipCountInConcern = ships.Count;
					}
					else
					{
						ships = playerShipsToMove[player];
						shipCountInConcern = ships.Count;
					}

					for (int j = 0; j < shipCountInConcern; j++)
					{
						ship = ships[j];

						// The ship's root sits at the station centre with its child offset, so
						// turning the root about world up carries the child around the station.
						ship._transform.rotation *= Quaternion.AngleAxis(ship.rotationSpeed * deltaTime, stationWorldUp);
					}
				}
			}

			float stationDiameter = diameter;

			// Counts dictionary entries, that is players with resting ships plus players with
			// departing ships, not individual ships.
			int shipsInOrbitCount = playerShips.Count + playerShipsToMove.Count;

			if (players.Count == 1)
			{
				Player controllingPlayerWherePresent = players[0];

				float advantage = (playerShipCount[controllingPlayerWherePresent]) / 100.0f;

				// Example: 100 ships, the default rate 0.125 and a diameter of 2 give 0.0625 per
				// second, so control takes 16 seconds to fill from 0 to 1.
				float controlChangeRate = controlChangeRatePer100ShipsPerDiameter / stationDiameter * advantage;

				// Present player already controls the station.
				if (controllingPlayerWherePresent == controllingPlayer)
				{
					if (control < 1.0f)
					{
						control += controlChangeRate * Time.deltaTime;

						if (control >= 1.0f)
						{
							control = 1.0f;

							// Resetting the spawn timer makes the first spawn arrive a full period
							// after control completes.
							spawnTimer.reset();
						}
					}
				}
				else // Another player takes over.
				{ 
					if (control > 0.0f)
					{
						control -= controlChangeRate * Time.deltaTime;
					}

					// A station starting at 0 control changes owner as soon as another player is
					// alone there; that player then builds control up in the branch above.
					if (control <= 0.0f)
					{
						control = 0.0f;
						controllingPlayer = controllingPlayerWherePresent;
					}
				}
			}
			else if (shipsInOrbitCount > 1) // Battle.
			{ 
				for (int i = 0; i < players.Count; i++)
				{
					Player player = players[i];

					if (!playerBattleTimers.ContainsKey(player))
						playerBattleTimers.Add(player, new Timer(0.0f));

					Dictionary<Player, List<Ship>> playerShipInConcern;

					// Check where dictionary is to get ships.
					if (playerShips.ContainsKey(player))
					{
						playerShipInConcern = playerShips;
					}
					else
					{
						playerShipInConcern = playerShipsToMove;
					}

					Timer timer = playerBattleTimers[player];

					// The interval between losses grows with the player's share of the ships here,
					// scaled by the first ship's resilience. With 30 of 40 ships and resilience 5,
					// that side loses a ship every 3.75 seconds; the 10-ship side loses one every
					// 1.25 seconds.
					timer.length = (((float)playerShipCount[player] / totalShipCount) * playerShipInConcern[player][0].resilience);

					if (timer.update())
					{ 
						List<Ship> ships = playerShipInConcern[player];

						// Destroys a random ship of that player and drops the list entry once it
						// is empty, so later frames no longer see the player.
						Ship ship = ships[Random.Range(0, ships.Count)];

						ships.Remove(ship);

						Destroy(ship.gameObject);

						if (ships.Count == 0)
						{
							playerShipInConcern.Remove(player);
						}

						// No more ships left (dictionary is updated), remove timer.
						if (!hasPlayerShips(player))
						{
							playerBattleTimers.Remove(player);
						}
					}
				}
			}

			if (control == 1.0f)
			{ 
            	// The timer's length is 1, so scaling time by rate times diameter gives 0.25 times
            	// the diameter in ships per second by default; a station of diameter 2 spawns one
            	// ship every 2 seconds.
            	if (spawnTimer.update(shipsPerSecondPerDiameter * stationDiameter * Time.deltaTime)) // Update spawn timer.
	        	{
					spawnShip(controllingPlayer.ship);
				}
			}
		}

		void LateUpdate() { }

		public Vector3 getRandomOffsetInOrbit()
		{
			Vector3 orbitOffset = Vector3.zero;

			Vector2 offsetXZ = Random.insideUnitCircle.normalized;

			orbitOffset.x = offsetXZ.x;
			orbitOffset.z = offsetXZ.y;
			orbitOffset.y = Random.Range(-0.1f, 0.1f);

			// Lerp clamps its factor, so negative heights keep a factor of 1 and heights up to 0.1
			// shrink the ring only to 0.95.
			float l = Mathf.Lerp(1.0f, 0.5f, orbitOffset.y);

			orbitOffset.x *= l;
			orbitOffset.z *= l;

			// Scalar.
			Vector3 offset = orbitOffset * ((transform.lossyScale.x / 2.0f) * Random.Range(shipOrbitOffsetMultiplierRange.x, shipOrbitOffsetMultiplierRange.y));

			return offset;
		}

		public void addShip(Ship ship)
		{
			if (!playerShips.ContainsKey(ship.player))
			{
				playerShips.Add(ship.player, new List<Ship>());
			}

			playerShips[ship.player].Add(ship);

			ship.rotationAroundStationAngle = 0.0f;

			// Moves the ship's root to the station centre and its child to the stored offset, the
			// layout that Update rotates.
			Vector3 shipPosition = transform.position;

			ship.transform.position      = shipPosition;
			ship.childTransform.position = shipPosition + ship.targetPositionOffset;
		}

		public void spawnShip(Ship template)
		{
			Vector3 orbitOffset = getRandomOffsetInOrbit();

			// Spawns under the station's parent at its orbit point; addShip then re-centres the
			// root and moves the child to that same point.
			Ship ship = GameObject.Instantiate(template, transform.position + orbitOffset, Quaternion.identity, transform.parent);

			ship.inOrbit = true;
			ship.targetStation = this;
			ship.targetStationTransform = ship.targetStation.transform;

			ship.gameObject.SetActive(true);

			ship.targetPositionOffset = orbitOffset;

			addShip(ship);
		}

		public void setNewTargetForPlayerShips(Player player, Station target, float percentage)
		{
			if (playerShips.ContainsKey(player))
			{
				List<Ship> ships = playerShips[player];

				// The count moved is rounded up and the ships are picked at random: 5 ships at 0.5
				// move ceil(2.5) = 3.
				for (int i = 0, count = Mathf.CeilToInt(ships.Count * percentage); i != count; i++)
				{
					Ship ship = ships[Random.Range(0, ships.Count)];

					ships.Remove(ship);

					// Wait for timer and then start translation.
					ship.prepareToMove(target);

					if (!playerShipsToMove.ContainsKey(player))
					{
						playerShipsToMove.Add(player, new List<Ship>());
					}

					playerShipsToMove[player].Add(ship);
				}

				// Remove from stationary list.
				if (ships.Count == 0)
				{
					playerShips.Remove(player);
				}
			}
		}

		public bool hasPlayerShips(Player player)
		{
			return (playerShips.ContainsKey(player) || playerShipsToMove.ContainsKey(player));
		}

		// Center and size.
		public Vector3 center
        {
            get
            {
				if (!renderer)
				{ 
                	renderer = transform.GetComponentInChildren<Renderer>();
				}

                return renderer.bounds.center;
            }
        }

		public Vector3 size
        {
            get
            {
                if (!renderer)
				{ 
                	renderer = transform.GetComponentInChildren<Renderer>();
				}

				if (!mesh)
				{ 
					mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
				}

				return Vector3.Scale(mesh.bounds.size, transform.lossyScale);
            }
        }

		public Vector3 extents
        {
            get
            {
                if (!renderer)
				{ 
                	renderer = transform.GetComponentInChildren<Renderer>();
				}

				if (!mesh)
				{ 
					mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
				}

				return Vector3.Scale(mesh.bounds.extents, transform.lossyScale);
            }
        }

		public float radius
		{
			get
			{
				// Radius uses only the x extent of the world-scaled mesh bounds.
				return extents.x;
			}
		}

		public float diameter
		{
			get
			{
				return radius * 2.0f;
			}
		}

		public float screenSpaceRadius
        {
            get
            {
				// Half the projected canvas width; MouseLine uses it to trim its bar at the
				// station edges.
				return CanvasUtility.getScreenSpaceSize(center, extents, Global.instance.canvasScaler).x / 2.0f;
            }
        }

		public Vector2 screenSpaceSize
        {
            get
            {
				return CanvasUtility.getScreenSpaceSize(center, extents, Global.instance.canvasScaler);
            }
        }

		void OnDrawGizmos()
		{
			if (!renderer)
			{ 
				renderer = transform.GetComponentInChildren<Renderer>();
			}

			if (!mesh)
			{ 
				mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
			}

            Gizmos.DrawWireCube(center, size);
			Gizmos.DrawWireSphere(center, radius);
		}
	}
}
