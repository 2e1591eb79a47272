// Stand-in for Unity's camera, renderer, audio, animation, particle, GUI element, texture and mesh holders:
// they keep their values, and what would make a sound or a picture writes a line to the host's log.
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				return StandIn.ActiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}
		float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = l.z == 0 ? 0.0001f : l.z;
			return new Vector3(Screen.width / 2f + l.x * Focal / z, Screen.height / 2f + l.y * Focal / z, l.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 l = new Vector3((s.x - Screen.width / 2f) * s.z / Focal, (s.y - Screen.height / 2f) * s.z / Focal, s.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, Focal);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public partial struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public partial class Texture : Object
	{
		public int width = 64, height = 64;
		public Texture() { }
		public Texture(string name) { this.name = name; }
	}
	public partial class Texture2D : Texture
	{
		public Texture2D(string name) : base(name) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public partial class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		/// <summary>
		/// The property name is ignored and the texture always becomes mainTexture, unlike Unity,
		/// which sets whichever texture property is named.
		/// </summary>
		public void SetTexture(string property, Texture texture) { mainTexture = texture; }
	}

	public partial class Renderer : Component
	{
		public bool enabled = true, castShadows, receiveShadows;
		public Material material = new Material();
	}
	public partial class MeshRenderer : Renderer { }

	public partial class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Mesh() { }
		public Mesh(string name, Bounds bounds) { this.name = name; this.bounds = bounds; }
		/// <summary>
		/// Does nothing in this stub, so normals keep their old values, unlike Unity, which
		/// computes them from the mesh's triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) return;
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}
	public partial class MeshFilter : Component
	{
		public Mesh mesh, sharedMesh;
	}

	public partial class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake, isPlaying;
		public void Play() { isPlaying = true; StandIn.Log("sound " + (clip == null ? "(none)" : clip.name) + " on " + gameObject.name); }
		public void Stop() { if (isPlaying) StandIn.Log("sound stopped on " + gameObject.name); isPlaying = false; }
		public void PlayOneShot(AudioClip c) { StandIn.Log("sound " + (c == null ? "(none)" : c.name) + " on " + gameObject.name); }
	}

	public partial class Animation : Behaviour
	{
		public string clipName = "default";
		public bool Play() { StandIn.Log("animation " + clipName + " on " + gameObject.name); return true; }
		public bool Play(string animation) { StandIn.Log("animation " + animation + " on " + gameObject.name); return true; }
	}

	public partial class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minEmission = 10f, maxEmission = 10f;
	}

	public partial class GUIElement : Behaviour { }
	/// <summary>A picture on screen; transform.position gives its place in viewport coordinates, as in Unity.</summary>
	public partial class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
	public partial class GUIText : GUIElement
	{
		public string text = "";
		public Material material = new Material();
	}

	public static partial class Gizmos
	{
		/// <summary>
		/// Draws nothing in this stub, where Unity shows the icon in the Scene view.
		/// </summary>
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
