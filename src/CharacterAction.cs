// The actions a CharacterInput can request of its controller.
public enum CharacterAction
{
	Jump,
	Attack1
}
