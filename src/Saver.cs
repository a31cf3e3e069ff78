/*
 * Holds saved values in two maps, one for ints and one for strings. They are read lazily from
 * Saves.json under Application.persistentDataPath, and the whole file is written back after each
 * change.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// The saved keys, kept in a file so that a save outlives the program.
public static class Saver
{
	public class Store
	{
		public Dictionary<string, int> I { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, string> S { get; set; } = new Dictionary<string, string>();
	}

	static Store store;
	static string loadedPath;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Saves.json"); } }

	static Store Data
	{
		get
		{
			// Reloads when the path differs from the one last read, so a changed data path reads
			// that file.
			if (store == null || loadedPath != FilePath)
			{
				loadedPath = FilePath;
				store = File.Exists(loadedPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedPath)) : new Store();
			}
			return store;
		}
	}

	static void Write()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
		File.WriteAllText(loadedPath, JsonSerializer.Serialize(store));
	}

	/// <summary>
	/// A key lives in one map only: setting it as one type removes it from the other.
	/// </summary>
	public static void SetInt(string key, int value) { Data.I[key] = value; Data.S.Remove(key); Write(); }
	public static void SetString(string key, string value) { Data.S[key] = value; Data.I.Remove(key); Write(); }
	/// <summary>
	/// Missing keys give 0 or an empty string.
	/// </summary>
	public static int GetInt(string key) { int v; return Data.I.TryGetValue(key, out v) ? v : 0; }
	public static string GetString(string key) { string v; return Data.S.TryGetValue(key, out v) ? v : string.Empty; }
	public static bool HasKey(string key) { return Data.I.ContainsKey(key) || Data.S.ContainsKey(key); }
	/// <summary>
	/// The single | runs both removes; the file is rewritten only if either one found the key.
	/// </summary>
	public static void DeleteKey(string key) { if (Data.I.Remove(key) | Data.S.Remove(key)) Write(); }
}
