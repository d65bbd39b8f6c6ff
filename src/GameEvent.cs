// The base of every event raised on the Events bus.
public class GameEvent
{
}
