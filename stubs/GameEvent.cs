// Stand-in for the framework's event dispatcher (FFramework GameEvent): DispatchEvent calls the
// listeners added for that event type.
using System;
using System.Collections.Generic;

public class GameEvent
{
    Dictionary<Enum, List<Action<object[]>>> _listeners = new Dictionary<Enum, List<Action<object[]>>>();

    public void AddEventListener(Enum type, Action<object[]> listener)
    {
        List<Action<object[]>> list;
        if (!_listeners.TryGetValue(type, out list))
        {
            list = new List<Action<object[]>>();
            _listeners[type] = list;
        }
        list.Add(listener);
    }

    public void DispatchEvent(Enum type, params object[] args)
    {
        List<Action<object[]>> list;
        if (_listeners.TryGetValue(type, out list))
        {
            foreach (Action<object[]> listener in list.ToArray())
            {
                listener(args);
            }
        }
    }

    public virtual void Dispose()
    {
        _listeners.Clear();
    }
}
