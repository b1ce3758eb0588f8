// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.EventSystems), UnityEngine.Events and
// UnityEngine.SceneManagement. Widgets hold their values; the host's `click` and `type` commands drive them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() => new List<UnityAction>(listeners).ForEach(l => l());
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg0) => new List<UnityAction<T0>>(listeners).ForEach(l => l(arg0));
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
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
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		[SerializeField] Color colorValue = Color.white;
		public Color color { get => colorValue; set => colorValue = value; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class MaskableGraphic : Graphic
	{
	}

	/// <summary>Preferred sizes estimate a font of fontSize pixels, 0.6 wide per character.</summary>
	public class Text : MaskableGraphic
	{
		[SerializeField] string textValue = string.Empty;
		[SerializeField] int fontSizeValue = 14;
		public string text { get => textValue; set => textValue = value ?? string.Empty; }
		public int fontSize { get => fontSizeValue; set => fontSizeValue = value; }
		public float preferredWidth => textValue.Split('\n').Max(line => line.Length) * fontSizeValue * 0.6f;
		public float preferredHeight => textValue.Split('\n').Length * fontSizeValue * 1.2f;
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite spriteValue;
		[SerializeField] float fillAmountValue = 1f;
		public Sprite sprite { get => spriteValue; set => spriteValue = value; }
		public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture textureValue;
		public Texture texture { get => textureValue; set => textureValue = value; }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool interactableValue = true;
		public bool interactable { get => interactableValue; set => interactableValue = value; }
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent onClickValue = new ButtonClickedEvent();
		public ButtonClickedEvent onClick => onClickValue;
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] string textValue = string.Empty;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onValueChanged = new SubmitEvent();

		public string text
		{
			get => textValue;
			set
			{
				textValue = value ?? string.Empty;
				onValueChanged.Invoke(textValue);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform contentValue;
		public RectTransform content { get => contentValue; set => contentValue = value; }
		public Vector2 normalizedPosition { get; set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>Hands the load to the engine loop, which carries it out at the end of the frame.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => EngineLoop.pendingScene = sceneName;
		public static Scene GetActiveScene() => new Scene { name = EngineLoop.activeScene };
	}
}
