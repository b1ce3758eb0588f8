// Stand-in for UnityEngine's assets and built-in components: TextAsset, Texture2D, Sprite, Material, AudioClip,
// renderers, Animator, Camera, AudioSource. They hold their values; nothing is drawn or played.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
	}

	public class Texture : Object
	{
		public int width { get; protected set; } = 2;
		public int height { get; protected set; } = 2;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; } = new Texture2D();
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class AudioClip : Object
	{
	}

	public class Renderer : Component
	{
		[SerializeField] Material materialValue;
		[SerializeField] bool enabledValue = true;
		public bool enabled { get => enabledValue; set => enabledValue = value; }
		public Material material { get => materialValue ??= new Material(); set => materialValue = value; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite spriteValue;
		[SerializeField] Color colorValue = Color.white;
		public Sprite sprite { get => spriteValue; set => spriteValue = value; }
		public Color color { get => colorValue; set => colorValue = value; }
	}

	/// <summary>Records the parameters set and the state played; no animation runs.</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		public string playingState { get; private set; }
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetTrigger(string name) => parameters[name] = true;
		public void Play(string stateName) => playingState = stateName;
	}

	public class Camera : Behaviour
	{
		[SerializeField] float orthographicSizeValue = 5f;
		public float orthographicSize { get => orthographicSizeValue; set => orthographicSizeValue = value; }
		public static Camera main => Object.FindObjectOfType<Camera>();
	}

	/// <summary>Plays nothing: isPlaying is true from Play (with a clip) until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}
}
