// Stand-in for the Steam client wrapper: SteamInterface records the achievements set and stored,
// and reports a configured game language.
using System.Collections.Generic;

/// <summary>
/// Entry to the Steam client.
/// </summary>
public static class Steamworks
{
	/// <summary>
	/// The Steam client; null when Steam is not running. Stand-in only: assignable.
	/// </summary>
	public static Interface SteamInterface = new Interface();

	/// <summary>
	/// The Steam client's interfaces.
	/// </summary>
	public class Interface
	{
		public StatsInterface Stats = new StatsInterface();

		/// <summary>
		/// Stand-in only: assignable, null to act as a client without the apps interface.
		/// </summary>
		public AppsInterface Apps = new AppsInterface();
	}

	/// <summary>
	/// Achievements of the user.
	/// </summary>
	public class StatsInterface
	{
		/// <summary>
		/// Stand-in only: the achievements set, in order, each once.
		/// </summary>
		public readonly List<string> setAchievements = new List<string>();

		/// <summary>
		/// Stand-in only: the achievements stored to the server, in order, each once.
		/// </summary>
		public readonly List<string> storedAchievements = new List<string>();

		/// <summary>
		/// Sets an achievement; false for an empty name, which names no achievement.
		/// </summary>
		public bool SetAchievement(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			if (!setAchievements.Contains(name))
				setAchievements.Add(name);
			return true;
		}

		/// <summary>
		/// Stores the achievements set so far.
		/// </summary>
		public bool StoreStats()
		{
			foreach (string name in setAchievements)
			{
				if (!storedAchievements.Contains(name))
					storedAchievements.Add(name);
			}
			return true;
		}
	}

	/// <summary>
	/// Facts about the running game.
	/// </summary>
	public class AppsInterface
	{
		/// <summary>
		/// Stand-in only: the language the Steam client reports.
		/// </summary>
		public string language = "english";

		/// <summary>
		/// The language the user chose for the game in Steam.
		/// </summary>
		public string GetCurrentGameLanguage()
		{
			return language;
		}
	}
}
