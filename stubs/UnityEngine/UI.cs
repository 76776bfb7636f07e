/*
 * Stand-in for the engine's UI, event system and events (part of the engine stand-in, not the
 * game's logic): plain state that the code sets and reads back. Nothing is drawn; the host plays
 * the player's clicks by calling the handlers (a Button's onClick, a component's OnClick...).
 * EventSystem.current is always there; the host sets currentSelectedGameObject and, stand-in only,
 * pointerOverGameObject (the mouse) and fingersOverGameObject (touches).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> listeners;

		public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);

		public void Invoke()
		{
			if (listeners != null)
				foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class EventSystem
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; set; }

		/// <summary>Stand-in only: whether the mouse pointer is over a UI element.</summary>
		public bool pointerOverGameObject { get; set; }

		/// <summary>Stand-in only: the touches (finger ids) that are over a UI element.</summary>
		public HashSet<int> fingersOverGameObject { get; } = new HashSet<int>();

		public bool IsPointerOverGameObject() => pointerOverGameObject;
		public bool IsPointerOverGameObject(int pointerId) => pointerId < 0 ? pointerOverGameObject : fingersOverGameObject.Contains(pointerId);
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float maxValue = 1f;
		public float value;
	}
}
