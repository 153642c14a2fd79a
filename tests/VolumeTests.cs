using UnityEngine;
using Xunit;

public class VolumeTests : GameTest
{
    [Fact]
    public void J006_DraggingTheEffectsHandleSetsAndKeepsTheEffectsVolume()
    {
        CutScene.IsPlaying = false;
        var scene = new SettingsScene();
        UnityHost.Frame();
        UnityHost.PressKey(KeyCode.Escape);
        UnityHost.Seconds(1);
        UnityHost.Tap(scene.ScreenOf(scene.volume));
        Assert.True(scene.settings.volumePanel.activeSelf);

        // from the full volume at the right end of the bar a quarter of its length to the left
        var handle = scene.ScreenOf(scene.slider.sfxHandle);
        // Halfway from the bar's screen point, its centre, to the handle at the right end is a
        // quarter of the bar, so the volume becomes 1 - 0.25 = 0.75.
        var quarterLeft = scene.ScreenOf(scene.slider.sfxBar) + (handle - scene.ScreenOf(scene.slider.sfxBar)) * 0.5f;
        UnityHost.Drag(handle, quarterLeft);

        Assert.Equal(0.75f, PlayerPrefs.GetFloat("mixer_volume_sfx"), 2);
        Assert.Equal(0.75f, AkSoundEngine.GlobalRTPCs["rtpc_sfx_vol"], 2);
        // Music staying at full shows the drag changed only the effects channel.
        Assert.Equal(1f, PlayerPrefs.GetFloat("mixer_volume_music"), 2);
    }
}
