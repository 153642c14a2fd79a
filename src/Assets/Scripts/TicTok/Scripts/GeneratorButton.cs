/// <summary>
/// Forwards each press and release of this tap collider to the Generator as its configured button.
/// </summary>
public class GeneratorButton : TapCollider
{
    public Generator.Button button;
    public Generator game;

    protected override void TapReaction(bool up)
    {
        game.ButtonPress(button, up);
    }
}
