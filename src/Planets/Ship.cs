/*
 * Drives one ship. In orbit, its root is parked at a station's centre and a child object is offset
 * into orbit. When it is sent elsewhere, it waits a random delay, follows a NavMeshAgent path to
 * the new station, and registers itself there through addShip on arrival. Station spins the root
 * so the child circles, lists the ship, and calls prepareToMove; the ship then removes itself from
 * the old station's departing list.
 */
using System.Collections;
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    using BrateLor.ParticleSystems;

    [System.Serializable]
    public class Ship : MonoBehaviour
    {
		public Transform _transform;
		public Transform childTransform;

		public Player player;

		public float rotationAroundStationAngle;

		public float resilience = 5.0f;

		public Station targetStation;
		public Transform targetStationTransform { get; set; }

		public Vector3 targetPositionOffset { get; set; }

		public bool inOrbit = false;
		private bool preparingToMove = false;

		public float speed = 0.1f;
		public float turnSpeed = 0.1f;

		private ParticleSystem.TrailModule trails;

		public float scaleRandomizeRange = 0.2f;

		public Vector2 moveToNewTargetDelayRange = new Vector2(0.5f, 1.0f);

		public Vector2 orbitRotationPerSecondRange = new Vector2(45.0f, 90.0f);

		public float rotationSpeed = 0.0f;
		Rotator rotator;

		NavMeshAgent agent;

		Station nextStation;

		private void Awake()
		{
			_transform = transform;
			childTransform = transform.GetChild(0); // Child, as it inherits the orbit rotation.

			GetComponentInChildren<pb_Object>().dontDestroyMeshOnDelete = true;
		}

		private void Start()
		{
			trails = GetComponentInChildren<ParticleSystem>(true).trails;
			rotator = GetComponent<Rotator>();

			agent = GetComponent<NavMeshAgent>();
			// The agent only plans the path; Update copies nextPosition into the transform itself,
			// so the agent must not move or turn the object.
			agent.updatePosition = false;
			agent.updateRotation = false;

			// Stays disabled while the ship is in orbit; setTargetStation enables it for each
			// move.
			agent.enabled = false;

			trails.enabled = false;

			rotationSpeed = Random.Range(orbitRotationPerSecondRange.x, orbitRotationPerSecondRange.y);

			rotator.localRotationSpeed.y = rotationSpeed;

			childTransform.rotation = Quaternion.Euler(
				Random.Range(-360.0f, 360.0f),
				Random.Range(-360.0f, 360.0f),
				Random.Range(-360.0f, 360.0f));

			// With the default range of 0.2, the child ends up between 0.8 and 1.2 times its
			// prefab scale.
			childTransform.localScale *= Random.Range(1.0f - scaleRandomizeRange, 1.0f + scaleRandomizeRange);
		}

	public void prepareToMove(Station toStation)
	{
		StartCoroutine(prepareToMove_CR(toStation));
	}

	IEnumerator prepareToMove_CR(Station toStation)
	{
		float timer = 0.0f;

		float delayTime = Random.Range(moveToNewTargetDelayRange.x, moveToNewTargetDelayRange.y);

		preparingToMove = true;

		while (timer < delayTime)
		{
			timer += Time.deltaTime;

			yield return null;
		}

		preparingToMove = false;

		// targetStation is still the station being left here. Dropping the player's entry once the
		// list is empty stops that station from counting the player as present.
		List<Ship> ships = targetStation.playerShipsToMove[player];

		ships.Remove(this);

		if (ships.Count == 0)
		{
			targetStation.playerShipsToMove.Remove(player);
		}

		setTargetStation(toStation);
	}

	private void Update()
	{
		if (!inOrbit)
		{ 
			Vector3 position = transform.position;

			Vector3 targetPosition = targetStationTransform.position + targetPositionOffset;

			// Only the height comes from a straight-line move toward the target; x and z follow
			// the agent's planned path.
			float y = Vector3.MoveTowards(position, targetPosition, Time.deltaTime * speed).y;

			position = agent.nextPosition;
			position.y = y;

			transform.position = position;

			if (!agent.pathPending)
			{
				if (agent.remainingDistance <= agent.stoppingDistance)
				{
					// "stopped"
					if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
					{
						// Done
						inOrbit = true;
						targetStation.addShip(this);

						agent.enabled = false;
						trails.enabled = false;
					}
				}
			}
		}
	}

	public void setTargetStation(Station station)
	{
		inOrbit = false;

		// The child holds the orbit offset, so the root jumps to the child's world position and
		// the child is re-centred before the agent starts from that point.
		Vector3 position = childTransform.position;

		transform.position = position;
		childTransform.localPosition = Vector3.zero;

		targetStation = station;

		targetStationTransform = targetStation.transform;
		targetPositionOffset = targetStation.getRandomOffsetInOrbit();

		agent.enabled = true;

		agent.nextPosition = position;
		agent.SetDestination(targetStationTransform.position + targetPositionOffset);

		// Trails.
		trails.enabled = true;

		rotator.enabled = false;
	}
}
}
