/// <summary>
/// Four directions. GridSelector.UpdateDirection moves its box one cell for each.
/// </summary>
public enum ControlEnum
{
	KEY_UP,
	KEY_DOWN,
	KEY_LEFT,
	KEY_RIGHT
}
