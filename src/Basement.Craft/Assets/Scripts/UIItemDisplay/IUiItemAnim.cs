/// <summary>
/// UI item animation: visibility, fade rules by click, and a done flag.
/// </summary>
public interface IUiItemAnim
{
    void SetVisibility(float vis);
    bool ClickedCanFade();
    bool NotClickedCanFade();
    bool AnimationDone { get; }
}
