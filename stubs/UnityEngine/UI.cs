// Stand-in for Unity's UI and event system components: they only keep what they are given.
namespace UnityEngine.UI {
	/// <summary>
	/// Fields only store values; SetSelectedGameObject and OnPointerClick do nothing here, unlike
	/// Unity, where they select.
	/// </summary>
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Button : Behaviour {}

	public class Toggle : Behaviour {
		public bool isOn;
	}

	public class Dropdown : Behaviour {
		public int value;
	}

	public class InputField : Behaviour {
		public string text = "";

		public void OnPointerClick(EventSystems.PointerEventData eventData) {}
	}
}

namespace UnityEngine.EventSystems {
	public class BaseEventData {}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) {}
	}

	public class EventSystem : Behaviour {
		public static EventSystem current;

		public EventSystem() {
			current = this;
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {}
	}
}
