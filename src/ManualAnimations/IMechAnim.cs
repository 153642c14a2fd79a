/// <summary>
/// A mechanical animation switched on or off through one call.
/// </summary>
public interface IMechAnim
{
	void EnableAnim(bool active);
}
