// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.EventSystems), UnityEngine.Events and
// UnityEngine.SceneManagement. Widgets hold their values; the host's `click` and `type` commands drive them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() => new List<UnityAction>(listeners).ForEach(l => l());
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position { get; set; }
	}

	/// <summary>Receives drag events; a subclass overrides the ones it handles.</summary>
	public class EventTrigger : MonoBehaviour
	{
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	/// <summary>Preferred sizes estimate a font of FontSize pixels, 0.6 wide per character.</summary>
	public class Text : MonoBehaviour
	{
		const int FontSize = 14;
		[SerializeField] string textValue = string.Empty;
		public string text { get => textValue; set => textValue = value ?? string.Empty; }
		public float preferredWidth => textValue.Split('\n').Max(line => line.Length) * FontSize * 0.6f;
		public float preferredHeight => textValue.Split('\n').Length * FontSize * 1.2f;
	}

	public class Image : MonoBehaviour
	{
		[SerializeField] Color colorValue = Color.white;
		public Color color { get => colorValue; set => colorValue = value; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => (RectTransform)transform;
		[SerializeField] Sprite spriteValue;
		[SerializeField] float fillAmountValue = 1f;
		public Sprite sprite { get => spriteValue; set => spriteValue = value; }
		public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }
	}

	public class RawImage : MonoBehaviour
	{
		[SerializeField] Texture textureValue;
		public Texture texture { get => textureValue; set => textureValue = value; }
	}

	public class Button : MonoBehaviour
	{
		[SerializeField] bool interactableValue = true;
		public bool interactable { get => interactableValue; set => interactableValue = value; }
		public Image image => GetComponent<Image>();
		[SerializeField] UnityEvent onClickValue = new UnityEvent();
		public UnityEvent onClick => onClickValue;
	}

	public class InputField : MonoBehaviour
	{
		[SerializeField] string textValue = string.Empty;
		public string text { get => textValue; set => textValue = value ?? string.Empty; }
	}

	public class ScrollRect : MonoBehaviour
	{
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Hands the load to the engine loop, which carries it out at the end of the frame.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => EngineLoop.pendingScene = sceneName;
	}
}
