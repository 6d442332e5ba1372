/*
 * Polls every second, starting one second after Start, and pops at most one pending reward per
 * tick. Only Season and Battle rewards are shown in the tournament reward window, with the custom
 * place copied into Entity.Info.Second first; other rewards are popped without being shown.
 */
using GladiatorMainMenu;
using PeldaTia;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Scene = PeldaTia.Overseer.Scene;

public class ShowRewardManager : MonoBehaviour {

    private void Start()
    {
    InvokeRepeating("CheckReward", 1, 1);
    }
    
    private void CheckReward()
    {
    if (PlayerDataManagerExtended.stackReward.Count > 0)
		{
			RewardPlayFab rewardPf = PlayerDataManagerExtended.stackReward.Pop();
			if (rewardPf != null && rewardPf.RewardProfile)
			{
				if (rewardPf.RewardProfile.RewardModel.RewardSource == RewardSource.Season || rewardPf.RewardProfile.RewardModel.RewardSource == RewardSource.Battle)
				{
					rewardPf.RewardProfile.Entity.Info.Second = rewardPf.CustomPlace.ToString();
					TournamentRewardWindow.ShowRewardWindow(rewardPf.RewardProfile);
				}
			}
		}
    }


}
