using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseTests : BattleTest
{
	[Fact]
	public void PauseStopsTheFightUntilResumed()
	{
		StartArenaFight();
		EngineHost.RunFrames(2);

		EngineHost.Click(Arena.PauseButton);
		EngineHost.RunFrame();
		Assert.Equal(0f, Time.timeScale);
		var fought = Time.time;
		EngineHost.RunSeconds(1f);
		Assert.Equal(fought, Time.time);

		EngineHost.Click(ArenaScene.Button(Arena.Panel("PausePanel"), "Resume"));
		EngineHost.RunFrame();
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Arena.Panel("PausePanel"));
	}

	[Fact]
	public void LeavingADeathmatchAsksFirstThenCostsItsGlory()
	{
		Glory = 10;
		StartArenaFight();
		EngineHost.RunFrames(2);
		EngineHost.Click(Arena.PauseButton);
		var pause = Arena.Panel("PausePanel");

		EngineHost.Click(ArenaScene.Button(pause, "Leave"));
		Assert.True(pause.Find("ConfirmLeave").gameObject.activeSelf);
		Assert.Equal("Arena1", SceneManager.GetActiveScene().name);

		EngineHost.Click(ArenaScene.Button(pause, "ConfirmLeave"));
		EngineHost.RunFrame();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(8, Glory);
	}

	[Fact]
	public void LeavingAStoryFightGoesStraightToTheMenu()
	{
		StoryFight(0);
		EngineHost.Click(Arena.PauseButton);

		EngineHost.Click(ArenaScene.Button(Arena.Panel("PausePanel"), "Leave"));
		EngineHost.RunFrame();

		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(0, PlayerDataManager.GetCurrentProgressStory());
	}
}
