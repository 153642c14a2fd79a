using UnityEngine;

/// <summary>
/// A button of the title menu: starts a new game, or resumes the saved one
/// </summary>
public class OptionsButton : TapUpCollider
{
	/// <summary>
	/// Start a new game (start game, new game) or resume the saved one
	/// </summary>
	public bool newGame;

	protected override void TapReaction()
	{
		MainMenu.Inst.SetActive(false);
		MainMenu.LoadGame(newGame);
	}
}
