/// <summary>
/// The devices the hardware detection can report. GameSettings picks video settings by it.
/// </summary>
public enum HardwareDevice
{
	Computer,
	Android,
	IOS,
	Ouya,
	MOJO,
	ForgeTV,
	Xiaomi
}
