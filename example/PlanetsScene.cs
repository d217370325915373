/*
 * Builds the Planets level in code and gives helpers that drive it with scripted input. make()
 * creates every object, parenting and placing it before adding components, so each Awake sees its
 * final place. build() loads an empty scene, then makes the camera, canvas and Global, and an
 * inactive Prefabs holder with the shared overlay and mouse line templates. It then adds three
 * stations, two players with ship templates and spawners, a circling moon with a canvas label, and
 * a scout aimed at a beacon. play(), mouse() and drag() advance the engine in 1/30 s frames, and
 * describe() formats a station's state for printing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BrateLor.Games.Planets;
using BrateLor.ParticleSystems;

namespace BrateLor.Example
{
    /// <summary>
    /// The Planets level, built in code as a scene file would hold it: the engine's part only.
    /// </summary>
    public class PlanetsScene
    {
		/// <summary>
		/// Station bodies sit on this layer and each player's mouse ray mask is 1 &lt;&lt; 8 = 256,
		/// so mouse picks see only station bodies.
		/// </summary>
		public const int stationLayer = 8;

		public Station home, neutral, enemy;
		public Player human, ai;
		public MouseLine mouseLinePrefab;
		public Transform moon, scout, beacon;
		public RectTransform moonLabel;

		public static GameObject make(string name, Transform parent, Vector3 localPosition, params Type[] components)
		{
			// Components are added once the object is in place, since Awake runs as each is added.
			GameObject g = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
			// worldPositionStays is false, so the given position is read as local to the parent; a
			// null parent leaves the object at the root.
			g.transform.SetParent(parent, false);
			g.transform.localPosition = localPosition;
			foreach (Type type in components.Where(t => t != typeof(RectTransform)))
				g.AddComponent(type);
			return g;
		}

		public static PlanetsScene build()
		{
			SceneManager.LoadScene("Planets");
			PlanetsScene scene = new PlanetsScene();

			// Forty units up and pitched 90 degrees, the camera looks straight down: world +x runs
			// right on screen and world +z runs up.
			make("Main Camera", null, new Vector3(0.0f, 40.0f, 0.0f), typeof(Camera)).transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);

			GameObject canvas = make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(CanvasScaler));
			// Matches the 1920 by 1080 camera, so canvas units from CanvasUtility equal screen
			// pixels.
			canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920.0f, 1080.0f);
			// Adding Global runs its Awake at once, which sets Global.instance.
			Global global = make("Global", null, Vector3.zero, typeof(Global)).GetComponent<Global>();
			global.canvasScaler = canvas.GetComponent<CanvasScaler>();
			global.canvasBack = (RectTransform)make("Back", canvas.transform, Vector3.zero, typeof(RectTransform)).transform;
			global.canvasFront = (RectTransform)make("Front", canvas.transform, Vector3.zero, typeof(RectTransform)).transform;

			// Prefabs stay out of play under an inactive parent.
			Transform prefabs = make("Prefabs", null, Vector3.zero).transform;
			prefabs.gameObject.SetActive(false);

			// This one overlay template is handed to all three stations below.
			StationUI ui = make("StationUI", prefabs, Vector3.zero, typeof(RectTransform), typeof(StationUI)).GetComponent<StationUI>();
			ui.shipCount = make("ShipCount", ui.transform, Vector3.zero, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
			ui.selectedHighlightInner = (RectTransform)make("Inner", ui.transform, Vector3.zero, typeof(RectTransform)).transform;
			ui.selectedHighlightOuter = (RectTransform)make("Outer", ui.transform, Vector3.zero, typeof(RectTransform)).transform;
			// The fill is sized 100 by 100 next; sizeDelta is a public field, so each copy of the
			// overlay starts at that size.
			ui.controlFillImage = make("ControlFill", ui.transform, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
			((RectTransform)ui.controlFillImage.transform).sizeDelta = new Vector2(100.0f, 100.0f);
			make("ControlFillGlow", ui.controlFillImage.transform, Vector3.zero, typeof(RectTransform), typeof(RectTransformScaleFromParentOriginal));

			scene.mouseLinePrefab = make("MouseLine", prefabs, Vector3.zero, typeof(RectTransform), typeof(MouseLine)).GetComponent<MouseLine>();

			// Scales of 4, 3 and 5 give the diameters; Home and Enemy lie 30 units apart on x,
			// with Neutral between them and 15 units further along z.
			scene.home = station("Home", new Vector3(-15.0f, 0.0f, -5.0f), 4.0f, ui);
			scene.neutral = station("Neutral", new Vector3(0.0f, 0.0f, 10.0f), 3.0f, ui);
			scene.enemy = station("Enemy", new Vector3(15.0f, 0.0f, -5.0f), 5.0f, ui);

			scene.human = player("Human", new Color(0.2f, 0.6f, 1.0f), false, scene.mouseLinePrefab);
			scene.ai = player("AI", new Color(1.0f, 0.3f, 0.2f), true, scene.mouseLinePrefab);

			// The level hands the human its station at full control.
			scene.home.controllingPlayer = scene.human;
			scene.home.control = 1.0f;

			// Human starts with 10 ships at Home and AI with 8 at Enemy.
			spawner(scene.human, scene.home, 10);
			spawner(scene.ai, scene.enemy, 8);

			scene.moon = make("Moon", null, Vector3.zero, typeof(MoveInCircle)).transform;
			scene.moon.GetComponent<MoveInCircle>().radius = 25.0f;
			// The label sits on the front canvas and has the moon as the target of its
			// UISetPositionFromTransform.
			scene.moonLabel = (RectTransform)make("MoonLabel", global.canvasFront, Vector3.zero, typeof(RectTransform), typeof(UISetPositionFromTransform)).transform;
			scene.moonLabel.GetComponent<UISetPositionFromTransform>().target = scene.moon;

			scene.beacon = make("Beacon", null, new Vector3(20.0f, 0.0f, 15.0f)).transform;
			// The scout starts 40 units from the beacon along x, at the same z.
			scene.scout = make("Scout", null, new Vector3(-20.0f, 0.0f, 15.0f), typeof(NavMeshAgent), typeof(ShipAI)).transform;
			scene.scout.GetComponent<ShipAI>().target = scene.beacon;

			return scene;
		}

		static Station station(string name, Vector3 position, float diameter, StationUI ui)
		{
			Station station = make(name, null, position, typeof(Station)).GetComponent<Station>();
			station.transform.localScale = Vector3.one * diameter;
			station.ui = ui;

			GameObject body = make("Body", station.transform, Vector3.zero, typeof(Renderer), typeof(MeshFilter), typeof(Collider));
			body.layer = stationLayer;
			// A unit box centred at zero, scaled by the station's diameter, so Renderer.bounds and
			// the collider box both measure the diameter on each axis.
			body.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };

			return station;
		}

		static Player player(string name, Color colour, bool isAI, MouseLine mouseLinePrefab)
		{
			// Only the AI player also gets a PlayerAI component.
			Player player = make(name, null, Vector3.zero, isAI ? new[] { typeof(Player), typeof(PlayerAI) } : new[] { typeof(Player) }).GetComponent<Player>();
			player.colour = colour;
			player.mouseLinePrefab = mouseLinePrefab;
			player.mouseRaycastLayerMask = 1 << stationLayer;

			// The ship template stays inactive; stations spawn copies of it.
			GameObject ship = make("Ship", player.transform, Vector3.zero);
			// The ship is deactivated before any component is added, so Ship, Rotator and
			// NavMeshAgent are never woken on the template, only on active copies.
			ship.SetActive(false);
			player.ship = ship.AddComponent<Ship>();
			player.ship.player = player;
			ship.AddComponent<Rotator>();
			// Speed 5 is a public field and so carries into every ship copied from this template.
			ship.AddComponent<NavMeshAgent>().speed = 5.0f;
			// This ParticleSystem is the one whose trails Program counts on flying ships.
			make("Hull", ship.transform, Vector3.zero, typeof(pb_Object), typeof(ParticleSystem));

			return player;
		}

		static void spawner(Player player, Station station, int count)
		{
			// Named after its player, e.g. "Human Spawner".
			StartLevelShipSpawner spawner = make(player.name + " Spawner", null, Vector3.zero, typeof(StartLevelShipSpawner)).GetComponent<StartLevelShipSpawner>();
			spawner.player = player;
			// One entry, asking for count ships of this player at this station.
			spawner.spawns = new[] { new StartLevelShipSpawner.StationSpawn { count = count, station = station } };
		}

		public static void play(float seconds)
		{
			// Plays whole 1/30 s frames until seconds is reached; with 0.02 s fixed steps that
			// gives five fixed steps per three frames, and float error can add one last frame.
			for (float t = 0.0f; t < seconds; t += 1.0f / 30.0f)
				Engine.Frame(1.0f / 30.0f);
		}

		/// <summary>
		/// Puts the mouse over a world point and plays a frame with the button held or released.
		/// </summary>
		public static void mouse(Vector3 world, bool held)
		{
			// The mouse is placed where the world point projects through Camera.main, so a ray
			// from that screen point returns to the point.
			Input.mousePosition = Camera.main.WorldToScreenPoint(world);
			// A release counts only when the button was held the frame before, and only for the
			// frame it is set in.
			Input.SetMouseButton(held);
			Engine.Frame(1.0f / 30.0f);
		}

		/// <summary>
		/// Presses over the first point, drags over the others and releases over the last.
		/// </summary>
		public static void drag(params Vector3[] points)
		{
			// Every point, the first and last included, gets a held frame; the last then gets a
			// second frame with the button up, and an empty call throws in Last().
			foreach (Vector3 point in points)
				mouse(point, true);
			mouse(points.Last(), false);
		}

		/// <summary>
		/// A new array on each call, always in the order Home, Neutral, Enemy that the reports
		/// follow.
		/// </summary>
		public Station[] stations => new[] { home, neutral, enemy };

		/// <summary>
		/// An unowned station prints owner none; control and fill show three decimals, and ships
		/// list each player's count as name and number.
		/// </summary>
		public static string describe(Station station) =>
			$"{station.name}: owner {(station.controllingPlayer ? station.controllingPlayer.name : "none")}, control {station.control:F3}, ships " +
			$"[{string.Join(", ", station.playerShipCount.Select(p => $"{p.Key.name} {p.Value}"))}], overlay \"{station.ui.shipCount.text}\" fill {station.ui.controlFillImage.fillAmount:F3}";
	}
}
