/*
 * Builds the Carbon and Comets scenes in code. Each build() first empties the engine with
 * SceneManager.LoadScene, then creates objects through PlanetsScene.make and wires the component
 * fields the scripts read. It returns the handles that Program inspects while it plays frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BrateLor.Demos.ParticlePlayground;
using BrateLor.Games.Planets;

namespace BrateLor.Example
{
    /// <summary>
    /// A hover craft a few units above a wide flat ground.
    /// </summary>
    public class CarbonScene
    {
		public Rigidbody craft;
		public Games.Carbon.Player player;
		public Transform ground;

		public static CarbonScene build()
		{
			SceneManager.LoadScene("Carbon");
			CarbonScene scene = new CarbonScene();

			// The ground's centre sits half a unit down and its box is one unit thick, so its top
			// face lies at y = 0 and the craft starts 8 units above it.
			scene.ground = PlanetsScene.make("Ground", null, new Vector3(0.0f, -0.5f, 0.0f), typeof(Collider)).transform;
			scene.ground.localScale = new Vector3(10000.0f, 1.0f, 10000.0f);

			GameObject craft = PlanetsScene.make("Craft", null, new Vector3(0.0f, 8.0f, 0.0f), typeof(Rigidbody));
			// Roll hangs under Align, so turning Roll leaves Align's forward unchanged.
			Transform align = PlanetsScene.make("Align", craft.transform, Vector3.zero).transform;
			Transform roll = PlanetsScene.make("Roll", align, Vector3.zero).transform;
			scene.craft = craft.GetComponent<Rigidbody>();
			scene.player = craft.AddComponent<Games.Carbon.Player>();
			scene.player.alignTransform = align;
			scene.player.rollTransform = roll;

			return scene;
		}

		/// <summary>
		/// Folds the local z angle into [-180, 180): 350 gives Repeat(530, 360) = 170, minus 180 is
		/// -10.
		/// </summary>
		public float roll => Mathf.Repeat(player.rollTransform.localEulerAngles.z + 180.0f, 360.0f) - 180.0f;
	}

    /// <summary>
    /// A camera looking along +z and a comet emitter whose impacts make copies of an audio prefab.
    /// </summary>
    public class CometScene
    {
		public OnCometCollision comets;

		public static CometScene build()
		{
			SceneManager.LoadScene("Comets");
			CometScene scene = new CometScene();

			PlanetsScene.make("Main Camera", null, Vector3.zero, typeof(Camera));

			Transform prefabs = PlanetsScene.make("Prefabs", null, Vector3.zero).transform;
			// The holder is made inactive before Impact is created under it, so the template's
			// components are never woken.
			prefabs.gameObject.SetActive(false);

			scene.comets = PlanetsScene.make("Comets", null, new Vector3(0.0f, 5.0f, 20.0f), typeof(AudioSource), typeof(OnCometCollision)).GetComponent<OnCometCollision>();
			scene.comets.audioPrefab = PlanetsScene.make("Impact", prefabs, Vector3.zero, typeof(AudioSource), typeof(RandomizePitchAndVolumeOnAwake)).GetComponent<AudioSource>();
			scene.comets.impactClips = new[] { new AudioClip { name = "impact-1" }, new AudioClip { name = "impact-2" }, new AudioClip { name = "impact-3" } };

			return scene;
		}
	}
}
