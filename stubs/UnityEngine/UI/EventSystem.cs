// Stand-in for Unity's UnityEngine.EventSystems: the EventSystem (current = the first enabled one still
// alive, null when there is none), the event data passed to handlers, and the handler
// interfaces the UI uses. Nothing raycasts here: the host delivers a press to an object's handlers itself.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		public void SetSelectedGameObject(GameObject selected)
		{
		}

		void OnEnable()
		{
			systems.Add(this);
		}

		void OnDisable()
		{
			systems.Remove(this);
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
