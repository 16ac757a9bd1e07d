/*
 * Keeps a list of handlers for each event name and calls them in the order they were added when
 * that name is dispatched. Both delegate kinds go through the same private add and remove, so one
 * name's list can mix handlers with and without data. Each dispatch makes one CEvent and gives
 * that same object to every data handler in the list. Adding a handler twice makes it run twice
 * per dispatch, and one removal takes out only its first entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class EventDispatcher : MonoBehaviour {

	//--------------------------------------
	//  VARIABLES 
	//--------------------------------------

	// Handlers of both kinds, in the order they were added, for each event name.
	private Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();


	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------

	public void addEventListener(string eventName, EventHandlerFunction handler) {
		addListener(eventName, handler);
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler) {
		addListener(eventName, handler);
	}

	public void removeEventListener(string eventName, EventHandlerFunction handler) {
		removeListener(eventName, handler);
	}

	public void removeEventListener(string eventName, DataEventHandlerFunction handler) {
		removeListener(eventName, handler);
	}

	public void dispatch(string eventName) {
		dispatch(eventName, null);
	}

	public void dispatch(string eventName, object data) {
		// A name that never had a listener added does nothing, whatever data is passed.
		if(!_listeners.ContainsKey(eventName)) {
			return;
		}

		CEvent e = new CEvent(eventName, data);
		// A copy is walked, so a handler may remove itself while it runs.
		foreach(Delegate handler in _listeners[eventName].ToArray()) {
			// Only the two delegate types can be added, so any handler that is not the
			// parameterless kind takes the event.
			if(handler is EventHandlerFunction) {
				((EventHandlerFunction) handler)();
			} else {
				((DataEventHandlerFunction) handler)(e);
			}
		}
	}


	//--------------------------------------
	//  PRIVATE METHODS
	//--------------------------------------

	private void addListener(string eventName, Delegate handler) {
		if(!_listeners.ContainsKey(eventName)) {
			_listeners.Add(eventName, new List<Delegate>());
		}

		_listeners[eventName].Add(handler);
	}

	private void removeListener(string eventName, Delegate handler) {
		if(_listeners.ContainsKey(eventName)) {
			// List.Remove matches delegates by method and target; a handler that was never added
			// is ignored, and the name keeps its list even when it becomes empty.
			_listeners[eventName].Remove(handler);
		}
	}

}
