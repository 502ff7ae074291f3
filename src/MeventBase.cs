/*
 * Base class of the events that go through MeventDispatcher.
 */
public abstract class MeventBase
{
}
