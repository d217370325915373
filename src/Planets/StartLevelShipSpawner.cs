using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    /// <summary>
    /// Spawns a fixed number of ships for one player at chosen stations when the level starts.
    /// </summary>
    [System.Serializable]
    public class StartLevelShipSpawner : MonoBehaviour
    {
		[System.Serializable]
		public struct StationSpawn
		{
			public int count;
			public Station station;
		}
            
		// Start level, spawn ships!
		public Player player;

		public StationSpawn[] spawns;

		void Awake() { }
		void Start()
		{ 
			for (int i = 0; i < spawns.Length; i++)
			{
				for (int j = 0; j < spawns[i].count; j++)
					spawns[i].station.spawnShip(player.ship);
			}
		}

		void FixedUpdate() { }
		void Update() { }
		void LateUpdate() { }
	}
}
