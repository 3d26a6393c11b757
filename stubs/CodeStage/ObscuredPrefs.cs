// Stand-in of CodeStage Anti-Cheat's ObscuredPrefs: ints kept in a plain file, so progress survives a
// restart. The file is OBSCURED_PREFS_FILE, or prefs.txt in the user's local data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		private static string filePath = Environment.GetEnvironmentVariable("OBSCURED_PREFS_FILE")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObscuredPrefs", "prefs.txt");
		private static Dictionary<string, int> values;

		/// <summary>The file; setting it reads the values again, as a new start of the program would.</summary>
		public static string FilePath { get => filePath; set { filePath = value; values = null; } }

		private static Dictionary<string, int> Values => values ?? (values = File.Exists(filePath)
			? File.ReadAllLines(filePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>());

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
		public static void SetInt(string key, int value) => Values[key] = value;

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
			File.WriteAllLines(filePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}
}
