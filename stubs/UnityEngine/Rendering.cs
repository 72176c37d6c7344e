// Stand-in for the Unity engine (UnityEngine): textures, materials, meshes, renderers, particles, lights, cameras, animation, physics, all plain holders.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's texture, material, mesh, renderer, particle, light, animation, physics and
	/// collider classes; most members only hold values, while Texture2D writes real PNG bytes.
	/// </summary>
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[Math.Max(0, width * height)];
			name = "";
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public void Apply() { }
		/// <summary>
		/// Does nothing, so the texture keeps its pixels, unlike Unity, which copies pixels from
		/// the screen into it.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hdr = new byte[13];
			Be(hdr, 0, width); Be(hdr, 4, height); hdr[8] = 8; hdr[9] = 6;
			Chunk(png, "IHDR", hdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4]; Be(len, 0, data.Length); s.Write(len);
			byte[] td = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
			data.CopyTo(td, 4);
			s.Write(td);
			uint crc = 0xffffffff;
			foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1; }
			var c = new byte[4]; Be(c, 0, (int)~crc); s.Write(c);
		}
	}

	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	public class TextAsset : Object
	{
		internal string content = "";
		public string text => content;
		public override string ToString() => content;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Material() { }
		internal Material(Material source) { name = source.name + " (Instance)"; foreach (var kv in source.textures) textures[kv.Key] = kv.Value; }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
		public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out Texture t) ? t : null;
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	// A renderer comes with the default material, as one made in the editor; .material gives this renderer its own copy, as in Unity.
	public class Renderer : Component
	{
		Material owned;
		public bool enabled = true;
		public Material sharedMaterial = new Material { name = "Default-Material" };
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, owned)) sharedMaterial = owned = new Material(sharedMaterial);
				return sharedMaterial;
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh;
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public bool enableEmission = true;
		public float emissionRate = 10f, startLifetime = 5f;
		public Color startColor = Color.white;
		public struct Burst
		{
			public float time;
			public short minCount, maxCount;
			public Burst(float time, short count) { this.time = time; minCount = maxCount = count; }
		}
		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get => system.enableEmission; set => system.enableEmission = value; }
			public void SetBursts(Burst[] bursts) => system.bursts = bursts;
		}
		internal Burst[] bursts = new Burst[0];
		public EmissionModule emission => new EmissionModule { system = this };
		public void Play() => Play(true);
		public void Play(bool withChildren) => Each(withChildren, p => p.playing = true);
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) => Each(withChildren, p => p.playing = false);
		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (withChildren && gameObject != null) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
			else a(this);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
	}

	public class ParticleRenderer : Renderer { }

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Animation : Behaviour
	{
		internal string current;
		/// <summary>
		/// Records the name and returns true, unlike Unity, which returns false when no clip of
		/// that name exists.
		/// </summary>
		public bool Play(string animation) { current = animation; return true; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		/// <summary>
		/// Changes velocity at once by force over mass, with no time step and even when isKinematic
		/// is set, unlike Unity, which applies the force in the next physics step and ignores it on
		/// kinematic bodies.
		/// </summary>
		public void AddForce(Vector3 force) => velocity += force / mass;
		public void AddTorque(Vector3 torque) => angularVelocity += torque / mass;
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float m = d.magnitude;
			if (m < explosionRadius && m > 0f) velocity += d / m * (explosionForce * (1f - m / explosionRadius) / mass);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
}
