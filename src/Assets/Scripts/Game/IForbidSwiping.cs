/// <summary>
/// Lets an implementing object report whether swiping is currently refused.
/// </summary>
public interface IForbidSwiping
{
    bool SwipingIsForbidden { get; }
}
