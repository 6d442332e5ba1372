/*
 * Decides the tournament unlock state once and reports whether the arena and tournament modes are
 * available. The unlock state lives in the saved game data. It is set only while it is still zero
 * or below, so later calls keep the stored value.
 */
using PeldaTia.Framework.Data.Models.Arenas;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;

public class ManagerModeLocker : MonoBehaviour
{
    private const int IndexStoryFight = 5;
    private const int CountArenaGlory = 40;

    [SerializeField] private RectTransform arenaPanel;
    [SerializeField] private RectTransform tournamentPanel;

    private void Start()
    {
    }

    /// <summary>
    /// Stores 2 if the current tournament user already has points and 1 otherwise, then saves. Once
    /// either value is stored, later calls change nothing.
    /// </summary>
    public static void CheckUnlockTournament()
    {
        if (GameData.GetGameData().UnlockTournamentMode <= 0)
        {
            if (Game.Framework.Systems.PlayerDataManager.GetCurrentTournamentUser().CountPoint > 0)
            {
                GameData.GetGameData().UnlockTournamentMode = 2;
            }
            else
            {
                GameData.GetGameData().UnlockTournamentMode = 1;
            }

            GameData.GetGameData().Save();
        }
    }

    public static bool IsAvailableArenaMode()
    {
        return true;
    }

    public static bool IsAvailableTournamentMode()
    {
        return true;
    }
}
