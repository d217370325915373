/*
 * Steps two example scenes with Engine.Frame and checks the results. The first scene tests a hover
 * craft's thrust, hover pull, drag, roll and tilt toward sloped ground. The second tests comet
 * impacts that spawn an audio prefab copy only in front of the camera, with each copy's volume and
 * pitch drawn from the prefab's ranges. The first test runs its stages in order on one scene, each
 * starting from the state the last one left.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using BrateLor.Example;
using BrateLor.Games.Planets;
using Xunit;

namespace BrateLor.Tests
{
    public class DemoTests
    {
		/// <summary>
		/// Uses a tolerance of 0.001, tighter than the 0.01 default in PlanetsTests.
		/// </summary>
		static void near(Vector3 expected, Vector3 actual) => PlanetsTests.near(expected, actual, 0.001f);

		[Fact]
		public void theHoverCraftThrustsHoversDragsAndRolls()
		{
			CarbonScene scene = CarbonScene.build();
			Input.SetAxis("Vertical", 1.0f);
			Engine.Frame(0.02f);

			// One physics step: 10 along forward, and 3 units above the hover height pulled at
			// force 10 per unit.
			near(new Vector3(0.0f, -10.0f * 3.0f * 0.02f, 10.0f), scene.craft.velocity);

			Input.SetAxis("Vertical", 0.0f);
			// At height 5 the expected vertical speed stays zero, so drag is the only change:
			// forward speed becomes 10 × (1 − drag).
			scene.craft.position = new Vector3(0.0f, 5.0f, 0.0f);
			scene.craft.velocity = new Vector3(0.0f, 0.0f, 10.0f);
			Engine.Frame(0.02f);
			near(new Vector3(0.0f, 0.0f, 10.0f * (1.0f - scene.player.drag)), scene.craft.velocity);

			Input.SetAxis("Horizontal", 1.0f);
			Engine.Frame(0.1f);
			// Full Horizontal input over a 0.1 s frame gives a roll of −5, opposite in sign to the
			// input.
			Assert.Equal(-10.0f * 0.5f, scene.roll, 3);

			scene.ground.rotation = Quaternion.Euler(0.0f, 0.0f, 20.0f);
			Engine.Frame(0.02f);
			// The tilt closes a tenth of the gap to the 20 degree slope in one step.
			Assert.Equal(2.0f, MathF.Asin(-scene.player.alignTransform.up.x) * Mathf.Rad2Deg, 1);
		}

		[Fact]
		public void aCometImpactInFrontOfTheCameraPlaysACopyOfTheAudioPrefab()
		{
			CometScene scene = CometScene.build();
			Engine.Frame(0.02f);
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// The log is redirected to read the logged line, and finally restores the writer even
			// if an assertion fails.
			Console.SetOut(log);
			try
			{
				scene.comets.InstantiateAudioAtCollision(new ParticleCollisionEvent { intersection = new Vector3(0.0f, 0.0f, -5.0f) });
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<RandomizePitchAndVolumeOnAwake>());
				Assert.Equal("", log.ToString());

				scene.comets.InstantiateAudioAtCollision(new ParticleCollisionEvent { intersection = new Vector3(1.0f, 2.0f, 30.0f) });
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Equal("Target is in front of this game object.", log.ToString().Trim());
			AudioSource copy = UnityEngine.Object.FindObjectsOfType<RandomizePitchAndVolumeOnAwake>().Single().GetComponent<AudioSource>();
			near(new Vector3(1.0f, 2.0f, 30.0f), copy.transform.position);
			Assert.Contains(copy.clip, scene.comets.impactClips);
		}

		[Fact]
		public void eachAudioCopyGetsARandomVolumeAndPitchWithinItsRanges()
		{
			CometScene scene = CometScene.build();
			RandomizePitchAndVolumeOnAwake prefab = scene.comets.audioPrefab.GetComponent<RandomizePitchAndVolumeOnAwake>();
			prefab.volumeRange = new Vector2(0.8f, 0.9f);
			prefab.pitchRange = new Vector2(2.0f, 3.0f);

			AudioSource[] copies = Enumerable.Range(0, 20).Select(i => UnityEngine.Object.Instantiate(scene.comets.audioPrefab, Vector3.zero, Quaternion.identity)).ToArray();

			Assert.All(copies, copy => Assert.InRange(copy.volume, 0.8f, 0.9f));
			Assert.All(copies, copy => Assert.InRange(copy.pitch, 2.0f, 3.0f));
			// Twenty draws from a continuous range should not all match, so more than one distinct
			// pitch shows that each copy draws its own value.
			Assert.True(copies.Select(copy => copy.pitch).Distinct().Count() > 1);
		}
	}
}
