/*
 * Runs the three demos in turn and prints what each does. Main seeds UnityEngine.Random first, so
 * random values repeat from run to run. Each play method builds its own scene, which empties
 * whatever the one before left, drives it with Input and Engine.Frame, and reads back component
 * state. The Planets run is a chain of steps that each rely on the state the previous one left:
 * ships placed, a drag to Neutral and its capture, a drag on to Enemy, a battle run until one
 * player remains, then the scout and the moon.
 */
using System;
using System.Linq;
using UnityEngine;
using BrateLor.Games.Planets;

namespace BrateLor.Example
{
    /// <summary>
    /// Does the engine's part: builds each scene in code and plays it with scripted input,
    /// printing what happens.
    /// </summary>
    public static class Program
    {
		static void Main()
		{
			UnityEngine.Random.InitState(1);
			playPlanets();
			playCarbon();
			playComets();
		}

		static void report(PlanetsScene scene, string step)
		{
			Console.WriteLine($"-- {step}");
			foreach (Station station in scene.stations)
				Console.WriteLine("   " + PlanetsScene.describe(station));
		}

		static void playPlanets()
		{
			Console.WriteLine("== Planets");
			PlanetsScene scene = PlanetsScene.build();
			// One frame first, so Start runs on every script and the spawners act before the first
			// report.
			Engine.Frame(1.0f / 30.0f);
			report(scene, "level start: the spawners put each player's ships in orbit");

			PlanetsScene.play(4.0f);
			report(scene, "4 s later: Home, at full control, breeds ships");

			Vector3 home = scene.home.transform.position, neutral = scene.neutral.transform.position, enemy = scene.enemy.transform.position;
			// Two held frames, over Home and then over Neutral, before the release below.
			PlanetsScene.mouse(home, true);
			PlanetsScene.mouse(neutral, true);
			// Home's line is picked out by its startStation; First throws if there is no such
			// line.
			MouseLine line = UnityEngine.Object.FindObjectsOfType<MouseLine>().First(l => l.startStation == scene.home);
			RectTransform lineRect = line.GetComponent<RectTransform>();
			Console.WriteLine($"-- dragging from Home over Neutral, both selected with a line each: Home's rings on: {scene.home.ui.selectedHighlightInner.gameObject.activeSelf}, " +
				$"mouse line {lineRect.sizeDelta.x:F1} canvas units long (rim to rim), from {fmt(lineRect.anchoredPosition)} at {lineRect.eulerAngles.z:F1} degrees");
			PlanetsScene.mouse(neutral, false);
			report(scene, $"released over Neutral: Home's ships leave after their delays (mouse lines left: {UnityEngine.Object.FindObjectsOfType<MouseLine>().Length})");

			PlanetsScene.play(2.0f);
			// Ships not in orbit are the ones in flight; flying[0] below needs at least one.
			Ship[] flying = UnityEngine.Object.FindObjectsOfType<Ship>().Where(ship => !ship.inOrbit).ToArray();
			Console.WriteLine($"-- 2 s later {flying.Length} ships fly with trails on ({flying.Count(ship => ship.GetComponentInChildren<ParticleSystem>().trails.enabled)}), one at {fmt(flying[0].transform.position)}");
			PlanetsScene.play(4.0f);
			report(scene, "4 s later: the ships joined Neutral's orbit and took it at once");
			RectTransform fill = scene.neutral.ui.controlFillImage.GetComponent<RectTransform>();
			Console.WriteLine($"   Neutral's overlay at {fmt(scene.neutral.ui.GetComponent<RectTransform>().anchoredPosition)}: rings {scene.neutral.ui.selectedHighlightOuter.sizeDelta.x:F1} and fill {fill.sizeDelta.x:F1} " +
				$"canvas units wide, the fill's glow scaled {fill.GetChild(0).localScale.x:F2} from its width at wake, fill colour {fmt(new Vector3(scene.neutral.ui.controlFillImage.color.r, scene.neutral.ui.controlFillImage.color.g, scene.neutral.ui.controlFillImage.color.b))}");

			// The release point (0, 0, -15) lies on no station; the printed difference between
			// Home's ship count and its orbit list is the number of ships leaving.
			PlanetsScene.drag(home, new Vector3(0.0f, 0.0f, -15.0f));
			report(scene, $"drag from Home released over empty space: nothing moves (Home ships leaving: {scene.home.getPlayerShipCount(scene.human) - scene.home.playerShips[scene.human].Count})");

			PlanetsScene.drag(home, neutral, enemy);
			// Held over Home, Neutral and Enemy, released over Enemy; the 8 s played here is where
			// the battle clock below starts.
			PlanetsScene.play(8.0f);
			report(scene, "8 s after a drag from Home over Neutral onto Enemy: the battle is on (AI, a PlayerAI, ignores the mouse)");
			// Polls every 2 s while Enemy holds more than one player; seconds starts at 8 to carry
			// on from the play above, and the loop only ends once a single player is left.
			for (int seconds = 8; scene.enemy.players.Count > 1; seconds += 2)
			{
				PlanetsScene.play(2.0f);
				Console.WriteLine($"   battle at {seconds + 2} s: " + PlanetsScene.describe(scene.enemy));
			}
			// players[0] is the one player left when the loop stops.
			report(scene, $"the battle is over: {scene.enemy.players[0].name} is left at Enemy");

			PlanetsScene.play(20.0f);
			report(scene, "20 s later: the winner has drained the loser's control and taken Enemy");

			Vector3 scoutStart = scene.scout.position;
			// A key press lasts one frame, so only the first frame of the 3 s sees Space.
			Input.PressKey(KeyCode.Space);
			PlanetsScene.play(3.0f);
			Console.WriteLine($"-- Space sends the scout to the beacon at {fmt(scene.beacon.position)}: from {fmt(scoutStart)} to {fmt(scene.scout.position)} in 3 s");
			// magnitude is the moon's distance from the origin, set up as a 25 unit radius in
			// PlanetsScene.
			Console.WriteLine($"-- the moon circles the origin at {fmt(scene.moon.position)} ({scene.moon.position.magnitude:F1} away); its label follows on the canvas at {fmt(scene.moonLabel.anchoredPosition)}");
		}

		static void playCarbon()
		{
			Console.WriteLine("== Carbon");
			CarbonScene scene = CarbonScene.build();
			(string step, float vertical, float horizontal, float seconds)[] steps =
			{
				("no input: the craft sinks toward 5 units above the ground", 0.0f, 0.0f, 1.0f),
				("forward input: thrust along alignTransform.forward", 1.0f, 0.0f, 0.1f),
				("forward and right input: it rolls toward -10 degrees", 1.0f, 1.0f, 0.5f),
				("no input: the drag slows it and the roll levels out", 0.0f, 0.0f, 1.0f),
				("no input, a second later", 0.0f, 0.0f, 1.0f),
			};
			// Axes keep their value until set again, so each step's input holds for all of its
			// frames.
			foreach (var (step, vertical, horizontal, seconds) in steps)
			{
				Input.SetAxis("Vertical", vertical);
				Input.SetAxis("Horizontal", horizontal);
				// Frames of 0.02 s match the fixed step, so each runs exactly one physics step;
				// the 0.001 margin stops float error from adding a frame, e.g. for 0.1 s, t after
				// five frames can be just under 0.1 and would otherwise run a sixth.
				for (float t = 0.0f; t < seconds - 0.001f; t += 0.02f)
					Engine.Frame(0.02f);
				Console.WriteLine($"-- {step}: position {fmt(scene.craft.position)}, speed {scene.craft.velocity.magnitude:F2}, height {scene.craft.position.y:F2}, roll {scene.roll:F2}");
			}
		}

		static void playComets()
		{
			Console.WriteLine("== Comets");
			CometScene scene = CometScene.build();
			// One frame so Start runs on the scene's scripts before the impacts.
			Engine.Frame(0.02f);
			foreach (Vector3 hit in new[] { new Vector3(2.0f, 0.0f, 30.0f), new Vector3(3.0f, 1.0f, 40.0f), new Vector3(0.0f, 0.0f, -10.0f) })
			{
				Console.WriteLine($"-- a comet hits at {fmt(hit)}, {(hit.z > 0.0f ? "in front of" : "behind")} the camera");
				// Only intersection is set on the event; the third hit lies behind the camera.
				scene.comets.InstantiateAudioAtCollision(new ParticleCollisionEvent { intersection = hit });
			}
			// FindObjectsOfType keeps only objects active in the hierarchy, so the template under
			// the inactive Prefabs holder is left out and only copies are listed.
			foreach (RandomizePitchAndVolumeOnAwake copy in UnityEngine.Object.FindObjectsOfType<RandomizePitchAndVolumeOnAwake>())
			{
				AudioSource audio = copy.GetComponent<AudioSource>();
				Console.WriteLine($"   audio copy at {fmt(copy.transform.position)}: clip {audio.clip.name}, volume {audio.volume:F2}, pitch {audio.pitch:F2}");
			}
		}

		/// <summary>
		/// One decimal per axis, e.g. (2.0, 0.0, 30.0).
		/// </summary>
		static string fmt(Vector3 v) => $"({v.x:F1}, {v.y:F1}, {v.z:F1})";
	}
}
