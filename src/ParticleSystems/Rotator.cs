using UnityEngine;

namespace BrateLor.ParticleSystems
{
    /// <summary>
    /// Spins its transform about its own axes, in degrees per second.
    /// </summary>
    [System.Serializable]
    public class Rotator : MonoBehaviour
    {
		public Vector3 localRotationSpeed;

		void Update()
		{
			transform.localRotation *= Quaternion.Euler(localRotationSpeed * Time.deltaTime);
		}
	}
}
