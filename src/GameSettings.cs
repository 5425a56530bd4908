using UnityEngine;

public class GameSettings
{
	public const float MUSIC_VOLUME = 0.8f;

	/// <summary>
	/// Music on or off, kept in PlayerPrefs as "true" or "false".
	/// </summary>
	public static bool musicSetting
	{
		get { return PlayerPrefs.GetString("musicSetting", "true") == "true"; }
		set { PlayerPrefs.SetString("musicSetting", value ? "true" : "false"); }
	}

	/// <summary>
	/// The build flavour, chosen at build time (dotnet build --property:Build=AMAZON or A10).
	/// </summary>
	public class HWRBuildSettings
	{
#if AMAZON
		public static string build = "AMAZON";
#elif A10
		public static string build = "A10";
#else
		public static string build = "STANDARD";
#endif

		public static bool IsAmazon()
		{
			return build == "AMAZON";
		}

		public static bool IsA10WithSPILAPI()
		{
			return build == "A10";
		}
	}
}
