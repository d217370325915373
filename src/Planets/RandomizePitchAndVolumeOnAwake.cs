/*
 * On Awake, gives the AudioSource on the same object a random volume and pitch, each drawn
 * uniformly between the x and y of its range.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class RandomizePitchAndVolumeOnAwake : MonoBehaviour
    {
		public Vector2 volumeRange = new Vector2(0.25f, 0.5f);
		public Vector2 pitchRange  = new Vector2(0.5f, 1.5f);

		AudioSource audio;

		void Awake()
		{
			audio = GetComponent<AudioSource>();

			audio.volume = Random.Range(volumeRange.x, volumeRange.y);
			audio.pitch  = Random.Range(pitchRange.x,  pitchRange.y);
		}
	}
}
