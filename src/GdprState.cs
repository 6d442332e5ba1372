/// <summary>
/// The player's GDPR consent as stored in PlayerPrefs "GdprState"; a first run reads NotChecked.
/// </summary>
public enum GdprState
{
	NotChecked,
	Accepted,
	Rejected,
	NotEuCountry
}
