/*
 * Receives the events of type T that MeventDispatcher<T> dispatches.
 */
public interface IMeventListener<T> where T : MeventBase
{
    void OnMevent(T mevent);
}
