/*
 * Static registry, one per closed T,H pair, that holds a combined Action<H> for each key of type
 * T. RegisterEvent adds handlers to a key, and RaiseEvent invokes them with the sender.
 * RemoveEvent, ClearUp and ClearAll take away handlers or whole keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
public class GEManager<T,H>
{
	private static IDictionary<T,System.Action<H>> _events = new Dictionary<T,System.Action<H>>();
	
	public static void RaiseEvent(T gEvent,H sender)
	{		
		if(_events.ContainsKey(gEvent) && _events[gEvent] != null)
		{
			_events[gEvent] (sender);
		}
	}
	
	public static void RegisterEvent(T gEvent, params System.Action<H>[] eventHandlers )
	{
		foreach(System.Action<H> eventHandle in eventHandlers)
		{
			// Contains compares the whole pair, so the warning fires only when the key's stored
			// delegate equals this handler by itself.
			if(!_events.Contains(new KeyValuePair<T,System.Action<H>>(gEvent,eventHandle)))
			{
				if(_events.ContainsKey(gEvent))
					_events[gEvent] += eventHandle;
				else
					_events.Add(gEvent,eventHandle);
			}
			else
			{
				Debug.LogWarning("Event: " +  gEvent.GetType().FullName + " aldready have same handler");
			}
		}
	}
	
	public static void RemoveEvent(T gEvent,params System.Action<H>[] evtHandlers)
	{
		if(_events.ContainsKey(gEvent))
		{
			foreach(System.Action<H> evtHandler in evtHandlers)
			{
				if(!_events.ContainsKey(gEvent))
					return;

				// A null handler removes the key together with all its handlers. Subtracting the
				// last real handler leaves null, which ClearUp then deletes.
				if(evtHandler == null)
				{				
					_events[gEvent] = null;
					 _events.Remove(gEvent);
				}
				else
				{
					_events[gEvent] -= evtHandler;
					ClearUp();
				}
			}
		}
	}
	
	public static void ClearAll()
	{
		// The keys are copied: on Unity's runtime, writing a value while the keys are enumerated throws.
		ICollection<T> keyColl = new List<T>(_events.Keys);
		foreach(T key in keyColl)
		{
			_events[key] = null;
		}
		
		_events.Clear();
	}
	
	public static void ClearUp()
	{
		List<T> keyList = new List<T>();
		foreach(KeyValuePair<T,System.Action<H>> gEvent in _events)
		{
			if(gEvent.Value == null)
			{
				keyList.Add(gEvent.Key);
			}
		}
		
		foreach(T key in keyList)
		{
			_events.Remove(key);
		}
	}
	
	
	public static IDictionary<T,System.Action<H>> Events
	{
		get
		{
			return _events;
		}
	}
}
}
