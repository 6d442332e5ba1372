/*
 * Opens the settings window from the main menu and checks that sensitivity, camera angle, music
 * muting and quality are written to PlayerPrefs and reach the live components at once. A last
 * check covers GraphicOptimizator, which pauses scene rendering while its panel is active and
 * restores it when the panel closes.
 */
using System.Linq;
using TPC_Controller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
	/// <summary>
	/// Returns the GladiatorMenuSetting on the window opened by the settings button, one frame
	/// after the click.
	/// </summary>
	private static GladiatorMenuSetting OpenSettings(MainMenuScene menu)
	{
		EngineHost.Click(menu.SettingsButton);
		EngineHost.RunFrame();
		return menu.ActiveWindow.GetComponent<GladiatorMenuSetting>();
	}

	[Fact]
	public void SensitivityAndCameraAngleAreSavedAndAppliedToTheFightCamera()
	{
		var camera = Build<Camera>("Camera");
		var offseter = camera.gameObject.AddComponent<CameraAutoOffseter>();
		var turner = camera.gameObject.AddComponent<CameraTurner>();
		var menu = Menu();
		var settings = OpenSettings(menu);
		// The offset is read before the slider moves, as the baseline for the lower angle.
		var steep = offseter.Offset;

		settings.SensitivitySlider.value = 0.4f;
		settings.CameraAngleSlider.value = 0f;

		// Setting the sliders saves at once and reaches the camera components built before the
		// menu.
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("_sensitivity"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("_cameraAngle"));
		Assert.Equal(0.4f, turner.Sensitivity);
		Assert.True(offseter.Offset.y < steep.y);
	}

	[Fact]
	public void MutingIsSavedAppliedToTheMixerAndRestoredOnTheNextStart()
	{
		var menu = Menu();
		var settings = OpenSettings(menu);

		// isOn true means muted: the music group drops to −80 dB, 0 is saved, and the toggle's
		// image is hidden.
		settings.MusicToggle.isOn = true;

		float volume;
		menu.Music.audioMixer.GetFloat("musicVolume", out volume);
		Assert.Equal(-80f, volume);
		Assert.Equal(0f, PlayerPrefs.GetFloat("_musicSaveString"));
		Assert.False(settings.MusicToggle.GetComponent<Image>().enabled);

		Restart();
		menu = Menu();
		menu.Music.audioMixer.GetFloat("musicVolume", out volume);
		Assert.Equal(-80f, volume);
		menu.Effects.audioMixer.GetFloat("effectVolume", out volume);
		// Only music was muted, so after the restart the effects group is still at 0 dB.
		Assert.Equal(0f, volume);
	}

	[Fact]
	public void TheQualityListIsLocalisedAndAChosenLevelIsSavedAndApplied()
	{
		var menu = Menu();
		var dropdown = OpenSettings(menu).GetComponentInChildren<Dropdown>();
		// An extra frame lets the dropdown fill its localised labels before they are read.
		EngineHost.RunFrame();
		Assert.Equal(new[] { "Low", "Medium", "High", "Ultra" }, dropdown.options.Select(o => o.text));

		dropdown.value = 1;

		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1, PlayerPrefs.GetInt("QualitySettings"));
	}

	[Fact]
	public void AFullScreenPanelStopsTheSceneRenderingUntilItCloses()
	{
		var camera = Build<Camera>("Camera");
		var sun = Build<Light>("Sun", l => { l.type = LightType.Directional; l.shadows = LightShadows.Soft; });
		Build<Transform>("World");
		// The panel gets "World" as the name of an object to hide, and its being active at build
		// time triggers the hiding.
		var panel = Build<GraphicOptimizator>("Panel", p => SetField(p, "_hideObjects", new[] { "World" }));

		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(camera.enabled);
		Assert.Equal(CameraClearFlags.SolidColor, camera.clearFlags);
		Assert.Equal(LightShadows.None, sun.shadows);
		// GameObject.Find skips inactive objects, so null shows "World" was deactivated.
		Assert.Null(GameObject.Find("World"));

		// Deactivating the panel restores the camera, the shadows and the hidden object.
		panel.gameObject.SetActive(false);

		Assert.True(camera.enabled);
		Assert.Equal(LightShadows.Soft, sun.shadows);
		Assert.NotNull(GameObject.Find("World"));
	}
}
