/*
 * Keeps registered listeners in insertion order and broadcasts an event type with two optional
 * strings to each listener's delegates.
 */
using System.Collections.Generic;

namespace eEVENTS
{
	public class EventListenerManager
	{
		public List<EventListener> Listeners = new List<EventListener>();
		
		public void CallListeners(eECPEventType eECPEventType,string str1 = "", string str2 = "")
		{

			foreach (var listener in Listeners)
				if (listener.listener != null)
					listener.listener(eECPEventType,  str1 , str2);

		}

		public void AddListener(EventListener listener)
		{
			Listeners.Add(listener);
		}

		/// <summary>
		/// Returns true if any listener's delegate returns true. Every listener is still called,
		/// with no short-circuit.
		/// </summary>
		public bool CallListenersReturns(eECPEventType eECPEventType, string str1 = "", string str2 = "")
		{
			bool value = false;
			foreach (var listener in Listeners)
				if (listener.listenervalues != null && listener.listenervalues(eECPEventType, str1, str2))
						value = true;
			return value;
		}

		public void RemoveListener(EventListener listener)
		{
			// Removes only the first matching entry. AddListener does not check for duplicates, so
			// a listener added twice stays registered once.
			Listeners.Remove(listener);
		}
	}
}
