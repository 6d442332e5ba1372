/*
 * Checks how QualityAutoSetter picks the quality level. On a first start it chooses from the
 * reported memory and core count, and on iPhone it takes the top level whatever the memory. When a
 * "QualitySettings" preference exists, that saved level is used instead. A level written through
 * QualitySettingsParam.SavedQualitySetting is applied and stored at once, without another frame.
 */
using UnityEngine;
using Xunit;

public class QualityTests : GameTest
{
	[Fact]
	public void FirstStartPicksTheLevelFromTheDeviceAndSavesIt()
	{
		// With 3072 MB and four cores the setter lands on level 2, and one frame is enough to both
		// apply and save it.
		SystemInfo.systemMemorySize = 3072;
		SystemInfo.processorCount = 4;
		Build<QualityAutoSetter>("Quality");
		EngineHost.RunFrame();

		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(2, PlayerPrefs.GetInt("QualitySettings"));
	}

	[Fact]
	public void OnIPhoneTheHighestLevelIsUsed()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		SystemInfo.systemMemorySize = 512;
		Build<QualityAutoSetter>("Quality");
		EngineHost.RunFrame();

		Assert.Equal(QualitySettings.names.Length - 1, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void ASavedLevelIsAppliedAndAChosenOneAtOnce()
	{
		PlayerPrefs.SetInt("QualitySettings", 1);
		Build<QualityAutoSetter>("Quality");
		EngineHost.RunFrame();
		Assert.Equal(1, QualitySettings.GetQualityLevel());

		// The setter alone changes both the live level and the preference; no frame runs before
		// the asserts.
		QualitySettingsParam.SavedQualitySetting = 3;
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal(3, PlayerPrefs.GetInt("QualitySettings"));
	}
}
