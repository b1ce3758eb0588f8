// Stand-in for UnityEngine's assets and built-in components: TextAsset, Texture2D, Sprite, Material, AudioClip,
// renderers, Animator, Camera, AudioSource. They hold their values; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class SkinnedMeshRenderer : Component
	{
		public Material material { get; set; }
	}

	public class SpriteRenderer : Component
	{
		[SerializeField] Sprite spriteValue;
		[SerializeField] Color colorValue = Color.white;
		public Sprite sprite { get => spriteValue; set => spriteValue = value; }
		public Color color { get => colorValue; set => colorValue = value; }
	}

	/// <summary>Records the parameters set and the state played; no animation runs.</summary>
	public class Animator : Component
	{
		public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		public string playingState { get; private set; }
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void Play(string stateName) => playingState = stateName;
	}

	public class Camera : Component
	{
		public float orthographicSize { get; set; } = 5f;
	}

	/// <summary>Plays nothing: isPlaying is true from Play (with a clip) until Stop.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}
}
