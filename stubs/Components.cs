// A stand-in for the Unity engine (UnityEngine with its UI, AI and SceneManagement parts), for
// TextMesh Pro and for ProBuilder, not the real ones: the components that the scripts call.
// Nothing is drawn or heard; physics is rays against boxes and rigidbodies without gravity.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public int pixelWidth = 1920, pixelHeight = 1080;
		/// <summary>
		/// Any active and enabled camera is main here; Unity requires the MainCamera tag.
		/// </summary>
		public static Camera main => Engine.live.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
		float tan => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float aspect => (float)pixelWidth / pixelHeight;
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(0.5f + v.x / (v.z * tan * aspect * 2), 0.5f + v.y / (v.z * tan * 2), v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		Vector3 toCamera(Vector3 screen) => new Vector3((screen.x / pixelWidth - 0.5f) * 2 * tan * aspect * screen.z, (screen.y / pixelHeight - 0.5f) * 2 * tan * screen.z, screen.z);
		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * toCamera(position);
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * toCamera(new Vector3(position.x, position.y, 1)));
	}

	/// <summary>
	/// A box the size of its transform's scale.
	/// </summary>
	public class Collider : Component
	{
		internal RaycastHit Hit(Ray ray, float maxDistance)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 o = Vector3.Divide(inverse * (ray.origin - transform.position), transform.lossyScale), d = Vector3.Divide(inverse * ray.direction, transform.lossyScale), n = Vector3.zero;
			float near = 0, far = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (MathF.Abs(d[i]) < 1e-9f)
				{
					if (MathF.Abs(o[i]) > 0.5f) return default;
					continue;
				}
				float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
				if (MathF.Min(t1, t2) > near) { near = MathF.Min(t1, t2); axis = i; }
				far = MathF.Min(far, MathF.Max(t1, t2));
				if (near > far) return default;
			}
			if (axis < 0) return default;
			n[axis] = -MathF.Sign(d[axis]);
			return new RaycastHit { collider = this, distance = near, point = ray.origin + ray.direction * near, normal = transform.rotation * n };
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = -5) => Engine.live.OfType<Collider>()
			.Where(c => c.gameObject.activeInHierarchy && (layerMask & 1 << c.gameObject.layer) != 0)
			.Select(c => c.Hit(ray, maxDistance)).Where(h => h.collider != null).ToArray();
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -5)
		{
			hitInfo = RaycastAll(new Ray(origin, direction), maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}
	}

	/// <summary>
	/// Moved by the physics step after each FixedUpdate; forces act then, with no gravity.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		Vector3 force, velocityChange;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// Impulse and Acceleration are handled as Force here, divided by mass and scaled by
			// the step; Unity applies an impulse at once and ignores mass for Acceleration.
			if (mode == ForceMode.VelocityChange) velocityChange += force;
			else this.force += force;
		}
		internal void Step(float seconds)
		{
			velocity += force / mass * seconds + velocityChange;
			force = velocityChange = Vector3.zero;
			transform.position += velocity * seconds;
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public Bounds bounds
		{
			get
			{
				Bounds mesh = GetComponent<MeshFilter>().sharedMesh.bounds;
				// The size is not widened for rotation, unlike Unity, whose bounds enclose the
				// rotated mesh on world axes.
				return new Bounds(transform.position + transform.rotation * Vector3.Scale(mesh.center, transform.lossyScale), Vector3.Scale(mesh.size, transform.lossyScale));
			}
		}
	}

	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
	}

	public class ParticleSystem : Component
	{
		internal bool trailsEnabled;
		public TrailModule trails => new TrailModule { system = this };
		public struct TrailModule
		{
			internal ParticleSystem system;
			public bool enabled { get => system.trailsEnabled; set => system.trailsEnabled = value; }
		}
	}

	public struct ParticleCollisionEvent
	{
		public Vector3 intersection;
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// LoadScene drops the objects at once, whereas Unity finishes a load on the next frame.
	/// </summary>
	public static class SceneManager
	{
		/// <summary>
		/// There are no scene files: loading drops every object, and the caller builds the scene.
		/// </summary>
		public static void LoadScene(string sceneName) => Engine.Clear();
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
		public Color color = Color.white;
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine.AI
{
	/// <summary>
	/// Moves in a straight line toward its destination at its speed: there is no navigation mesh.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public bool updatePosition = true, updateRotation = true;
		Vector3 destination;
		public Vector3 nextPosition { get; set; }
		public Vector3 velocity { get; private set; }
		public bool hasPath { get; private set; }
		public bool pathPending => false;
		public float remainingDistance { get; private set; }
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			remainingDistance = Vector3.Distance(updatePosition ? transform.position : nextPosition, target);
			return true;
		}
		internal void Step(float seconds)
		{
			if (!hasPath) return;
			Vector3 from = updatePosition ? transform.position : nextPosition;
			// Full speed from the first step, with no acceleration or turning, and updateRotation
			// is ignored; Unity's agent accelerates and turns.
			nextPosition = Vector3.MoveTowards(from, destination, speed * seconds);
			remainingDistance = Vector3.Distance(nextPosition, destination);
			hasPath = remainingDistance > stoppingDistance;
			velocity = hasPath ? (nextPosition - from) / seconds : Vector3.zero;
			if (updatePosition) transform.position = nextPosition;
		}
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.MonoBehaviour
	{
		public string text;
		public UnityEngine.RectTransform rectTransform => transform as UnityEngine.RectTransform;
	}
}

public class pb_Object : UnityEngine.MonoBehaviour
{
	public bool dontDestroyMeshOnDelete;
}
