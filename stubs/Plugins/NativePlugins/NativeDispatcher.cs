// Stand-in for the native event dispatcher: keeps the handlers registered for native events.
using System;
using System.Collections.Generic;

public class NativeDispatcher
{
    static NativeDispatcher instance;

    Dictionary<string, Action<string>> handlers = new Dictionary<string, Action<string>>();

    public static NativeDispatcher Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NativeDispatcher();
            }
            return instance;
        }
    }

    public void RegisterEvent(string eventName, Action<string> handler)
    {
        handlers[eventName] = handler;
    }

    public void RemoveEvent(string eventName)
    {
        handlers.Remove(eventName);
    }
}
