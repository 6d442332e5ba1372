using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller
{
	/// <summary>
	/// The fighter the player's controls act on: set when the player's character is spawned, null
	/// when there is none.
	/// </summary>
	public static class TPCStaticActionListner
	{
		public static Human TPCHuman { get; set; }
	}
}
