/*
 * Turns the server's title data into static state: Load parses the tournament list and the arena
 * season from their keys with JsonUtility, then sets Loaded. A missing key keeps the previous
 * value.
 */
using System;
using System.Collections.Generic;
using PeldaTia.Framework.Data.Models.Arenas;
using PeldaTia.Framework.Data.Models.Items;
using UnityEngine;

namespace PeldaTia.Framework.Systems
{
	/// <summary>
	/// The tournaments and the arena season the server announces in its title data: "Tournaments"
	/// holds {"Tournaments":[AvailableTournamentModel...]} and "Arena" an AvailableArenaModel.
	/// </summary>
	public static class EventsSchedule
	{
		public const string TournamentsKey = "Tournaments";
		public const string ArenaKey = "Arena";

		public static bool Loaded { get; private set; }
		/// <summary>
		/// Starts empty, so readers before Load get no tournaments rather than null; Arena stays
		/// null until an Arena entry arrives.
		/// </summary>
		public static List<AvailableTournamentModel> Tournaments { get; private set; } = new List<AvailableTournamentModel>();
		public static AvailableArenaModel Arena { get; private set; }

		public static void Load(Dictionary<string, string> titleData)
		{
			string json;
			// The list comes wrapped in an object because JsonUtility cannot parse a top-level
			// array.
			if (titleData.TryGetValue(TournamentsKey, out json))
				Tournaments = JsonUtility.FromJson<TournamentList>(json).Tournaments;
			if (titleData.TryGetValue(ArenaKey, out json))
				Arena = JsonUtility.FromJson<AvailableArenaModel>(json);
			// Set even when neither key is present.
			Loaded = true;
		}

		[Serializable]
		private class TournamentList
		{
			public List<AvailableTournamentModel> Tournaments = new List<AvailableTournamentModel>();
		}
	}
}
