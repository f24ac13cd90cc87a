/*
 * Holds two multicast delegates, one that only notifies and one that returns a bool. On
 * construction it registers itself with CoreMain's listener manager when one exists. The Add and
 * Remove methods combine handlers into, or remove them from, the matching delegate.
 */
using System;

namespace eEVENTS
{
	public class EventListener
	{
		public Action<eECPEventType, string, string> listener;
		/// <summary>
		/// When several handlers are combined, invoking this Func yields only the last handler's
		/// result.
		/// </summary>
		public Func<eECPEventType, string, string, bool> listenervalues;

		public EventListener()
		{
			if (EastColonyProtocols.EastColony.CoreMain.ListenerManager != null)
				EastColonyProtocols.EastColony.CoreMain.ListenerManager.AddListener(this);
		}

		public void AddEvent(Action<eECPEventType, string, string> action)
		{
			listener += action;
		}

		public void RemoveEvent(Action<eECPEventType, string, string> action)
		{
			listener -= action;
		}

		public void AddEventReturns(Func<eECPEventType, string, string, bool> func)
		{
			listenervalues += func;
		}

		public void RemoveEventReturns(Func<eECPEventType, string, string, bool> func)
		{
			listenervalues -= func;
		}

	}
}
