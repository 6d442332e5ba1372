using UnityEngine;

public partial class DMSettings : MonoBehaviour
{
    [SerializeField] private DMScrollViewHelper scroller;

    /// <summary>
    /// Выбранная мясорубка
    /// </summary>
    public static int ChosenArenaIndex;

    /// <summary>
    /// Текущая сложность для выбранной мясорубки
    /// </summary>
    public static int GetDifficult()
    {
        // Keys are prefix + ChosenArenaIndex, so each arena keeps its own difficulty and streaks.
        // Before the first fight of an arena everything reads 0.
        return PlayerPrefs.GetInt(_difficultHash + ChosenArenaIndex.ToString(), 0);
    }

    /// <summary>
    /// Победы для выбранной мясорубки
    /// </summary>
    private static int GetVictorisCount()
    {
        return PlayerPrefs.GetInt(_victorisHash + ChosenArenaIndex.ToString(), 0);
    }

    /// <summary>
    /// Поражения для выбранной мясорубки
    /// </summary>
    private static int GetFailesCount()
    {
        return PlayerPrefs.GetInt(_failesHash + ChosenArenaIndex.ToString(), 0);
    }

    /// <summary>
    /// Установить сложность для выбранной мясорубки
    /// </summary>
    private static void SetDifficult(int count)
    {
        PlayerPrefs.SetInt(_difficultHash + ChosenArenaIndex.ToString(), count);
    }

    /// <summary>
    /// Установить количество побед для выбранной мясорубки
    /// </summary>
    private static void SetVictorisCount(int count)
    {
        PlayerPrefs.SetInt(_victorisHash + ChosenArenaIndex.ToString(), count);
    }

    /// <summary>
    /// Установить количество поражений для выбранной мясорубки
    /// </summary>
    private static void SetFailesCount(int count)
    {
        PlayerPrefs.SetInt(_failesHash + ChosenArenaIndex.ToString(), count);
    }

    /// <summary>
    /// пересчитать сложность для выбранной мясорубки
    /// </summary>
    private static void RecalcDifficult()
    {
        var needFailsForSimle = 3;
        var needVictoriesForHard = 3;

        if (GetDifficult() >= 1)
            needVictoriesForHard = 4;

        // At difficulty 0 the loss count keeps growing. It is reset only by a win.
        if (GetFailesCount() >= needFailsForSimle && GetDifficult() >= 1) //если проиграл 3 раза и сложность не лоу
        {
            SetFailesCount(0);
            SetDifficult(GetDifficult() - 1);
        }

        if ((GetVictorisCount() >= needVictoriesForHard && GetDifficult() < _maxDifficult))
            //если выиграл 3 или 4 раза и сложность не макс
        {
            SetVictorisCount(0);
            SetDifficult(GetDifficult() + 1);
        }
    }


    private const string _difficultHash = "DMCurrentDifficultOnArena";
    private const string _victorisHash = "DMVictorisOnArena";
    private const string _failesHash = "DMFailsOnArena";

    private const int _maxDifficult = 2;

    private static UnityEngine.Events.UnityAction _callback;

    /// <summary>
    /// A loss clears the win streak before recalculating, so streaks never mix.
    /// </summary>
    public static void OnFail()
    {
        SetVictorisCount(0);
        SetFailesCount(GetFailesCount() + 1);
        RecalcDifficult();

        // Clears the bet once the battle result has been recorded.
        CurrentBet = 0;
    }

    public static void OnVictory()
    {
        SetFailesCount(0);
        SetVictorisCount(GetVictorisCount() + 1);
        RecalcDifficult();

        CurrentBet = 0;
    }

    /// <summary>
    /// Static, so the value lasts for the session only and is not saved.
    /// </summary>
    public static bool FirstLaunch = true;

    private void ShowHint()
    {
        _hint.gameObject.SetActive(true);
    }

    private void CloseHint()
    {
        _hint.gameObject.SetActive(false);
    }

    /// <summary>
    /// The card the scroller is on now. Every button handler reads the arena from here.
    /// </summary>
    private DeathmatchCard SelectedArena
    {
        get { return scroller.CurrentDeathMatch; }
    }
}
