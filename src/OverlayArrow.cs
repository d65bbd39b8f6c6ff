// The keyboard tutor's arrow overlays; the value indexes its arrows.
public enum OverlayArrow
{
	Left,
	Right,
	Up,
	Down
}
