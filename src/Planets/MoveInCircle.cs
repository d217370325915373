/*
 * Moves the object around a horizontal circle centred on the world origin, advancing its angle
 * each frame by a rate in degrees per second and keeping y at zero.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class MoveInCircle : MonoBehaviour
    {
		public float radius = 1.0f;
		public float speed  = 90.0f;

		private float angle;

		void Awake() { }
		void Start() { }
		void FixedUpdate() { }
		void Update()
		{
			// At the default 90 per second, one lap takes 4 seconds.
			angle += Time.deltaTime * speed;

			Vector3 position = Vector3.zero;

			float angleInRadians = (angle * Mathf.Deg2Rad);

			position.x += radius * Mathf.Cos(angleInRadians);
			position.z += radius * Mathf.Sin(angleInRadians);

			transform.position = position;
		}
		void LateUpdate() { }
	}
}
