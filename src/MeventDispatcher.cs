/*
 * One dispatcher per event type. Listeners get each event in the order they were added; dispatch
 * runs over a copy of the list, so a listener may add or remove listeners while it runs.
 */
using System.Collections.Generic;

public class MeventDispatcher<T> where T : MeventBase
{
    static MeventDispatcher<T> instance;

    List<IMeventListener<T>> listeners = new List<IMeventListener<T>>();

    public static MeventDispatcher<T> Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MeventDispatcher<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Adds the listener at the end; a listener already added is not added again.
    /// </summary>
    public void AddListener(IMeventListener<T> listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(IMeventListener<T> listener)
    {
        listeners.Remove(listener);
    }

    public void DispatchMevent(T mevent)
    {
        var snapshot = listeners.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            snapshot[i].OnMevent(mevent);
        }
    }
}
