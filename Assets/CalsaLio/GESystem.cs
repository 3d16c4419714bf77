/*
 * Obsolete, non-generic form of the same registry, keyed by GDEvent and holding GameEventHandler
 * delegates that take an object sender. Registering, raising and removing work as in
 * GEManager<T,H>.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
[System.Obsolete ("Game event system is out of date. Use GEManager instead of")]
public class GESystem
{
	private static IDictionary<GDEvent,GameEventHandler> _events = new Dictionary<GDEvent,GameEventHandler>();
	
	public static void RaiseEvent(GDEvent gEvent,object sender)
	{		
		if(_events.ContainsKey(gEvent) && _events[gEvent] != null)
		{
			_events[gEvent] (sender);
		}
	}

	public static void RegisterEvent(GDEvent gEvent, params GameEventHandler[] eventHandlers )
	{
		foreach(GameEventHandler eventHandle in eventHandlers)
		{
			// This only catches a handler equal to the key's whole stored delegate. Once two
			// handlers are combined, adding either one again is not detected.
			if(!_events.Contains(new KeyValuePair<GDEvent, GameEventHandler>(gEvent, eventHandle)))
			{
				if(_events.ContainsKey(gEvent))
					_events[gEvent] += eventHandle;
				else
					_events.Add(gEvent, eventHandle);
			}
			else
			{
				Debug.LogWarning("Event: " +  gEvent.EventID + " aldready have same handler");
			}
		}
	}
	
	public static void RemoveEvent(GDEvent gEvent, params GameEventHandler[] evtHandlers)
	{
		foreach(GameEventHandler evtHandler in evtHandlers)
		{
			// The key is checked again for each handler, because a null entry earlier in the array
			// removes it.
			if(_events.ContainsKey(gEvent))
			{
				if(evtHandler == null)
				{
					_events[gEvent] = null;
					 _events.Remove(gEvent);
				}
				else
				{
					_events[gEvent] -= evtHandler;
					// ClearUp removes every key whose delegate became null, not just this one.
					ClearUp();
				}
			}
		}
	}
	
	public static void ClearAll()
	{
		// The keys are copied: on Unity's runtime, writing a value while the keys are enumerated throws.
		ICollection<GDEvent> keyColl = new List<GDEvent>(_events.Keys);
		foreach(GDEvent key in keyColl)
		{
			_events[key] = null;
		}
		
		_events.Clear();
	}
	
	public static void ClearUp()
	{
		List<GDEvent> keyList = new List<GDEvent>();
		foreach(KeyValuePair<GDEvent, GameEventHandler> gEvent in _events)
		{
			if(gEvent.Value == null)
			{
				keyList.Add(gEvent.Key);
			}
		}
		
		foreach(GDEvent key in keyList)
		{
			_events.Remove(key);
		}
	}
	
	
	public static IDictionary<GDEvent,GameEventHandler> Events
	{
		get
		{
			return _events;
		}
	}
}
}
