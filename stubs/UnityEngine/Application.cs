// Stand-in for the Unity engine: Application (paths of this machine, platform, level loads that load nothing, quit).
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	/// <summary>The platforms the game knows.</summary>
	public enum RuntimePlatform
	{
		/// <summary>macOS editor.</summary>
		OSXEditor = 0,
		/// <summary>macOS player.</summary>
		OSXPlayer = 1,
		/// <summary>Windows player.</summary>
		WindowsPlayer = 2,
		/// <summary>Windows editor.</summary>
		WindowsEditor = 7,
		/// <summary>iPhone.</summary>
		IPhonePlayer = 8,
		/// <summary>Android.</summary>
		Android = 11
	}

	/// <summary>Languages of the system.</summary>
	public enum SystemLanguage
	{
		/// <summary>Chinese.</summary>
		Chinese = 6,
		/// <summary>English.</summary>
		English = 10,
		/// <summary>French.</summary>
		French = 14,
		/// <summary>German.</summary>
		German = 15,
		/// <summary>Italian.</summary>
		Italian = 21,
		/// <summary>Japanese.</summary>
		Japanese = 22,
		/// <summary>Korean.</summary>
		Korean = 23,
		/// <summary>Portuguese.</summary>
		Portuguese = 28,
		/// <summary>Russian.</summary>
		Russian = 30,
		/// <summary>Spanish.</summary>
		Spanish = 34,
		/// <summary>Unknown.</summary>
		Unknown = 42
	}

	/// <summary>How the network can be reached.</summary>
	public enum NetworkReachability
	{
		/// <summary>No network.</summary>
		NotReachable,
		/// <summary>Through the mobile carrier.</summary>
		ReachableViaCarrierDataNetwork,
		/// <summary>Through WiFi or cable.</summary>
		ReachableViaLocalAreaNetwork
	}

	/// <summary>
	/// The running application: its paths on this machine, the platform (Android) and level loads.
	/// </summary>
	public static class Application
	{
		internal static string _loadedLevelName = string.Empty;

		/// <summary>The folder for saved data: the env var GAME_DATA_PATH, else a folder under the temp dir; made if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "GolfGameData");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The folder of the program.</summary>
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
		}

		/// <summary>The StreamingAssets folder beside the program.</summary>
		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		/// <summary>A folder for cached files, under the persistent data path.</summary>
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "Cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Android.</summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		/// <summary>False: this is a player, not the editor.</summary>
		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>True: the game is running.</summary>
		public static bool isPlaying
		{
			get { return true; }
		}

		/// <summary>English.</summary>
		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		/// <summary>Reachable through the local network.</summary>
		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>Name of the last level loaded ("" before any).</summary>
		public static string loadedLevelName
		{
			get { return _loadedLevelName; }
		}

		/// <summary>Loads the level at the end of the frame: destroys every object not kept by DontDestroyOnLoad; the level holds nothing.</summary>
		public static void LoadLevel(string name)
		{
			Scene.RequestLoad(name, false);
		}

		/// <summary>LoadLevel, done at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Scene.RequestLoad(levelName, false);
		}

		/// <summary>Adds the level to the scene: nothing, since levels hold nothing here.</summary>
		public static void LoadLevelAdditive(string name)
		{
			Scene.RequestLoad(name, true);
		}

		/// <summary>LoadLevelAdditive, done at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return Scene.RequestLoad(levelName, true);
		}

		/// <summary>Writes the URL to the console (no browser is opened).</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Sends OnApplicationQuit to every behaviour and saves the PlayerPrefs; the process goes on.</summary>
		public static void Quit()
		{
			Scene.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
