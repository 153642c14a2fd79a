using UnityEngine;

/// <summary>
/// Tapping the title image moves it out of the way, tapping again brings it back
/// </summary>
public class TouchHideImage : TapUpCollider
{
	private bool busy;

	protected override void TapReaction()
	{
		if (busy)
			return;

		busy = true;

		if (!ExperienceAnim.AnimatedOut)
		{
			MainMenu.Inst.SetActive(false);
			ExperienceAnim.HideImage(() => busy = false);
		}
		else
		{
			ExperienceAnim.ShowImage(() =>
			{
				busy = false;
				MainMenu.Inst.SetActive(true);
			});
		}
	}
}
