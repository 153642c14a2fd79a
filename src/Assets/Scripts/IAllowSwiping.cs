/// <summary>
/// Something that answers, on each call, whether a swipe is allowed.
/// </summary>
public interface IAllowSwiping
{
    bool CanSwipe();
}
