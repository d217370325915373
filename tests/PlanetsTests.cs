/*
 * Checks the planets game in a built scene stepped at 30 frames a second. It covers ship copies in
 * orbit at level start, capture and draining of station control, breeding, battles, mouse drag
 * orders, flights between stations, overlay and line geometry on the canvas, a circling moon, a
 * scout, and the timer, hex colour and share-rounding rules. xUnit makes a new class instance per
 * test, so the field initializer gives each test a fresh scene. Tests still share the static
 * Engine, Input and object lookups, so the assembly attribute turns off parallel runs for every
 * test class, DemoTests included. Most tests call frames(1) first so level-start work has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BrateLor.Example;
using BrateLor.Games.Planets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrateLor.Tests
{
    public class PlanetsTests
    {
		/// <summary>
		/// One frame is a thirtieth of a second, so frames(30) is one second.
		/// </summary>
		const float frame = 1.0f / 30.0f;

		PlanetsScene scene = PlanetsScene.build();

		static void frames(int count)
		{
			for (int i = 0; i < count; i++)
				Engine.Frame(frame);
		}

		internal static void near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
			Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");

		// Canvas units per world unit at this depth below the camera (60 degree field, 1080 high).
		static float canvasScale(float depth) => 1080.0f / (2.0f * depth * MathF.Tan(30.0f * Mathf.Deg2Rad));

		// On-canvas width of a station's box, from its corners nearest and farthest from the camera.
		static float canvasWidth(Station station)
		{
			// The nearer corners, at depth 40 − r, scale larger than the farther ones, so each
			// edge takes the more extreme of its two projections. With x = 0 both edges come from
			// the nearer depth, giving 2r × canvasScale(40 − r).
			float x = station.transform.position.x, r = station.radius;
			return MathF.Max((x + r) * canvasScale(40.0f - r), (x + r) * canvasScale(40.0f + r)) - MathF.Min((x - r) * canvasScale(40.0f - r), (x - r) * canvasScale(40.0f + r));
		}

		[Fact]
		public void levelStartPutsCopiesOfEachPlayersShipInOrbit()
		{
			frames(1);

			List<Ship> ships = scene.home.playerShips[scene.human];
			Assert.Equal(10, ships.Count);
			Assert.Equal(8, scene.enemy.getPlayerShipCount(scene.ai));
			// The original ship is left inactive and only its copies fly.
			Assert.False(scene.human.ship.gameObject.activeSelf);
			Assert.All(ships, ship =>
			{
				Assert.NotSame(scene.human.ship, ship);
				Assert.True(ship.gameObject.activeSelf && ship.inOrbit);
				Assert.Same(scene.human, ship.player);
				near(scene.home.transform.position, ship.transform.position);
				// The ship's parent sits on the station centre while its child circles at 1.4 to
				// 1.55 station radii.
				Assert.InRange(Vector3.Distance(ship.childTransform.position, scene.home.transform.position) / scene.home.radius, 1.4f, 1.55f);
			});
		}

		[Fact]
		public void shipsCaptureANeutralStationAtOnceAndSpinRoundIt()
		{
			frames(1);
			Assert.Same(scene.ai, scene.enemy.controllingPlayer);
			float control = scene.enemy.control;
			Ship ship = scene.enemy.playerShips[scene.ai][0];
			Vector3 orbit = ship.childTransform.position;

			frames(90);

			// Control rises at the per-100-ships rate divided by the diameter, times 8 ships out
			// of 100, per second. 90 frames is 3 s, so the gain is rate × 3.
			float rate = scene.enemy.controlChangeRatePer100ShipsPerDiameter / scene.enemy.diameter * 8 / 100.0f;
			Assert.Equal(control + rate * 3.0f, scene.enemy.control, 4);
			Assert.True(Vector3.Distance(orbit, ship.childTransform.position) > 0.1f);
			// The child moved yet kept its distance from the centre, so it is circling the
			// station.
			Assert.Equal(Vector3.Distance(orbit, scene.enemy.transform.position), Vector3.Distance(ship.childTransform.position, scene.enemy.transform.position), 3);
		}

		[Fact]
		public void anotherOwnersControlIsDrainedBeforeTheStationChangesHands()
		{
			scene.enemy.controllingPlayer = scene.human;
			// The human holds a small control of 0.004 at a station where only the AI has ships.
			scene.enemy.control = 0.004f;

			frames(30);
			Assert.Same(scene.human, scene.enemy.controllingPlayer);
			// After 1 s the human still owns the station but control has fallen, so it drains
			// before any change of hands.
			Assert.InRange(scene.enemy.control, 0.0005f, 0.0035f);

			frames(45);
			Assert.Same(scene.ai, scene.enemy.controllingPlayer);
			// By 2.5 s the drain has passed zero, the AI owns the station, and control starts
			// again from near 0.
			Assert.InRange(scene.enemy.control, 0.0f, 0.002f);
		}

		[Fact]
		public void aStationBreedsItsOwnersShipsOnlyAtFullControl()
		{
			frames(1);
			// 101 frames is about 3.37 s, so three ships are bred at one a second: 10 + 3 = 13.
			// The enemy station staying at 8 is the check that a station short of full control
			// breeds nothing.
			frames(100);

			// Diameter 4 at 0.25 ships per second per diameter: one ship a second.
			Assert.Equal(13, scene.home.getPlayerShipCount(scene.human));
			Assert.All(scene.home.playerShips[scene.human], ship => Assert.Same(scene.human, ship.player));
			Assert.Equal(8, scene.enemy.getPlayerShipCount(scene.ai));
		}

		[Fact]
		public void inBattleTheSmallerSideLosesShipsFasterUntilOnePlayerIsLeft()
		{
			frames(1);
			for (int i = 0; i < 4; i++)
				scene.enemy.spawnShip(scene.human.ship);
			Ship humanShip = scene.enemy.playerShips[scene.human][0];

			// 4 of 12 ships at resilience 5: one loss every 1.67 s; 8 of 12: every 3.33 s.
			frames(54);
			// 54 frames is 1.8 s, past the human's first loss at 1.67 s but before the AI's at
			// 3.33 s, so 3 against 8.
			Assert.Equal(3, scene.enemy.getPlayerShipCount(scene.human));
			Assert.Equal(8, scene.enemy.getPlayerShipCount(scene.ai));

			// Steps a second at a time for up to 60 s until one player is left.
			for (int i = 0; i < 60 && scene.enemy.players.Count > 1; i++)
				frames(30);
			Assert.Equal(new[] { scene.ai }, scene.enemy.players);
			Assert.False(scene.enemy.hasPlayerShips(scene.human));
			// The ship object itself tests false, as a destroyed Unity object does.
			Assert.False(humanShip);
		}

		[Fact]
		public void aMouseDragOrdersTheSelectedStationsShipsToTheReleaseStation()
		{
			frames(1);
			// A press over the home station selects it and starts one line.
			PlanetsScene.mouse(scene.home.transform.position, true);
			Assert.True(scene.home.ui.selectedHighlightOuter.gameObject.activeSelf);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<MouseLine>());

			PlanetsScene.mouse(scene.neutral.transform.position, true);
			MouseLine[] lines = UnityEngine.Object.FindObjectsOfType<MouseLine>();
			Assert.Equal(2, lines.Length);
			Assert.All(lines, line => Assert.Same(scene.neutral, line.endStation));
			Assert.True(scene.neutral.ui.selectedHighlightInner.gameObject.activeSelf);

			// Release queues all 10 ships and removes the human's entry from playerShips entirely.
			// It also clears the lines and both highlights.
			PlanetsScene.mouse(scene.neutral.transform.position, false);
			Assert.Equal(10, scene.home.playerShipsToMove[scene.human].Count);
			Assert.False(scene.home.playerShips.ContainsKey(scene.human));
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<MouseLine>());
			Assert.False(scene.home.ui.selectedHighlightInner.gameObject.activeSelf || scene.neutral.ui.selectedHighlightOuter.gameObject.activeSelf);
		}

		[Fact]
		public void aReleaseOverEmptySpaceOnlyCancels()
		{
			frames(1);
			// Ends at z = −15, where no station is.
			PlanetsScene.drag(scene.home.transform.position, new Vector3(0.0f, 0.0f, -15.0f));

			Assert.Equal(10, scene.home.playerShips[scene.human].Count);
			Assert.Empty(scene.home.playerShipsToMove);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<MouseLine>());
			Assert.False(scene.home.ui.selectedHighlightInner.gameObject.activeSelf);
		}

		[Fact]
		public void aPlayerWithAPlayerAIIgnoresTheMouse()
		{
			frames(1);
			// The enemy belongs to the AI player, so after 2 s its 8 ships are still in place and
			// none are queued.
			PlanetsScene.drag(scene.enemy.transform.position, scene.neutral.transform.position);
			frames(60);

			Assert.Equal(8, scene.enemy.playerShips[scene.ai].Count);
			Assert.Empty(scene.enemy.playerShipsToMove);
		}

		[Fact]
		public void orderedShipsWaitThenFlyAndJoinTheTargetsOrbit()
		{
			frames(1);
			List<Ship> ships = scene.home.playerShips[scene.human].ToList();
			scene.home.setNewTargetForPlayerShips(scene.human, scene.neutral, 1.0f);

			// After 0.4 s the ordered ships are still waiting in orbit at home.
			frames(12);
			Assert.Equal(10, scene.home.getPlayerShipCount(scene.human));
			Assert.All(ships, ship => Assert.True(ship.inOrbit));

			// About 1.07 s after the order, the queue entry is gone and each ship is in flight
			// with trails on.
			frames(20);
			Assert.False(scene.home.playerShipsToMove.ContainsKey(scene.human));
			Assert.All(ships, ship =>
			{
				Assert.False(ship.inOrbit);
				Assert.True(ship.GetComponentInChildren<ParticleSystem>().trails.enabled);
			});

			// After a further 6.67 s all 10 have joined the neutral orbit, with trails off and
			// each ship's parent on the neutral centre.
			frames(200);
			Assert.Equal(10, scene.neutral.playerShips[scene.human].Count);
			Assert.All(ships, ship =>
			{
				Assert.True(ship.inOrbit);
				Assert.False(ship.GetComponentInChildren<ParticleSystem>().trails.enabled);
				near(scene.neutral.transform.position, ship.transform.position);
			});
		}

		[Fact]
		public void theOverlayShowsShipCountsControlAndTheStationsSize()
		{
			frames(1);
			for (int i = 0; i < 3; i++)
				scene.enemy.spawnShip(scene.human.ship);
			// One more frame lets the overlay pick up the 3 added human ships.
			frames(1);

			Assert.Equal("", scene.neutral.ui.shipCount.text);
			Assert.Equal("10", scene.home.ui.shipCount.text);
			StationUI ui = scene.enemy.ui;
			// Each player's count is coloured with its hex colour and joined by a white bar, in
			// the order of the station's players list.
			Assert.Equal(string.Join("<color=white> | </color>", scene.enemy.players.Select(p => $"<#{ui.rgbToHex(p.colour)}>{(p == scene.ai ? 8 : 3)}</color>")), ui.shipCount.text);
			Assert.Equal(2, scene.enemy.players.Count);

			Assert.Equal(scene.enemy.control, ui.controlFillImage.fillAmount);
			Assert.Equal(scene.ai.colour.r, ui.controlFillImage.color.r);
			// The station's offset of 15 and −5 is scaled to the canvas at depth 40.
			near(new Vector3(15.0f, -5.0f, 0.0f) * canvasScale(40.0f), ui.GetComponent<RectTransform>().anchoredPosition);

			float width = canvasWidth(scene.enemy);
			Assert.Equal(width * 1.5f, ui.selectedHighlightOuter.sizeDelta.x, 2);
			RectTransform fill = ui.controlFillImage.GetComponent<RectTransform>();
			Assert.Equal(width * 1.25f, fill.sizeDelta.x, 2);
			// The fill's first child is scaled to the fill width in hundreds.
			Assert.Equal(fill.sizeDelta.x / 100.0f, fill.GetChild(0).localScale.x, 4);
		}

		[Fact]
		public void theMouseLineRunsFromRimToRim()
		{
			frames(1);
			PlanetsScene.mouse(scene.home.transform.position, true);
			PlanetsScene.mouse(scene.neutral.transform.position, true);
			RectTransform line = UnityEngine.Object.FindObjectsOfType<MouseLine>().First(l => l.startStation == scene.home).GetComponent<RectTransform>();

			Vector2 start = new Vector2(-15.0f, -5.0f) * canvasScale(40.0f), end = new Vector2(0.0f, 10.0f) * canvasScale(40.0f);
			float startRadius = canvasWidth(scene.home) / 2.0f, endRadius = canvasWidth(scene.neutral) / 2.0f;
			// The line's length is the centre distance less both projected radii, so it starts and
			// stops at the rims.
			Assert.Equal((end - start).magnitude - startRadius - endRadius, line.sizeDelta.x, 2);
			near(start + (end - start).normalized * startRadius, line.anchoredPosition);
			// End minus start is (15, 15) before scaling, hence 45 degrees.
			Assert.Equal(45.0f, line.eulerAngles.z, 2);
		}

		[Fact]
		public void theMoonCirclesTheOriginAndItsLabelFollowsOnTheCanvas()
		{
			frames(30);

			// 90 degrees a second at radius 25.
			near(new Vector3(0.0f, 0.0f, 25.0f), scene.moon.position);
			// World z maps to canvas y, so the moon at z = 25 shows at 25 × the depth-40 scale.
			near(new Vector3(0.0f, 25.0f * canvasScale(40.0f), 0.0f), scene.moonLabel.anchoredPosition, 0.1f);
		}

		[Fact]
		public void spaceSendsTheScoutToItsTarget()
		{
			frames(30);
			// Without input the scout stays at its start after a second.
			near(new Vector3(-20.0f, 0.0f, 15.0f), scene.scout.position);

			Input.PressKey(KeyCode.Space);
			frames(30);
			// After Space the scout covers 3.5 units along x in 30 frames.
			near(new Vector3(-20.0f + 3.5f, 0.0f, 15.0f), scene.scout.position);
		}

		[Fact]
		public void rulesTheJobsRestOn()
		{
			Station.Timer timer = new Station.Timer(1.0f);
			Assert.False(timer.update(0.6f));
			Assert.True(timer.update(0.6f));
			Assert.Equal(0.0f, timer.time);
			// The timer fires once 1.2 s has passed its 1 s length and resets to 0 rather than
			// 0.2, so a further 0.5 s does not fire.
			Assert.False(timer.update(0.5f));

			frames(1);
			Assert.Equal("FF7F00", scene.home.ui.rgbToHex(new Color(1.0f, 0.5f, 0.0f)));
			// Each channel becomes 255 × value truncated: 0.5 gives 127 (7F) and 0.2 gives 51
			// (33).
			Assert.Equal("0033FF", scene.home.ui.rgbToHex(new Color(0.0f, 0.2f, 1.0f)));

			// An order moves a share of the ships, rounded up.
			scene.home.setNewTargetForPlayerShips(scene.human, scene.neutral, 0.25f);
			// A quarter of 10 is 2.5, rounded up to 3 moved and 7 left.
			Assert.Equal(3, scene.home.playerShipsToMove[scene.human].Count);
			Assert.Equal(7, scene.home.playerShips[scene.human].Count);
		}
	}
}
