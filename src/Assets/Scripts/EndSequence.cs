/*
 * On enable, shows End_Text1 and then a second text chosen by SisterSet.Amalie. When that
 * finishes, it plays the zoom sound, starts the clock fall and changes room from EndText to
 * ExitToIntro.
 */
using SceneLoader.From;
using UnityEngine;
using UnityEngine.UI;

public class EndSequence : MonoBehaviour
{
	private void OnEnable()
	{
		ChapterTextAnim.ShowText("End_Text1", () =>
			{
				ChapterTextAnim.ShowText(SisterSet.Amalie ? "End_Text_Amalie1" : "End_Text_Laerke1", GoToIntro);
			});
	}

	private void GoToIntro()
	{
		Singleton<AudioManager>.Instance.TriggerEvent("world_zoom_movement", gameObject);
		ThemeAndAmbience.FallIntoClock();
		RoomManager.ChangeRoom(Room.Name.EndText, Room.Name.ExitToIntro);
	}
}
