// The controls a tutor can prompt for.
public enum ControlPrompt
{
	Move,
	Jump,
	Duck,
	Attack
}
