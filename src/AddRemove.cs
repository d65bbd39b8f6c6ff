// What a TagMessageListener does when its message is heard.
public enum AddRemove
{
	AddTag,
	RemoveTag,
	SendMessage,
	BroadcastMessage,
	SendTagMessage,
	EnableGameObject,
	DisableGameObject
}
