using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Keeps AppData as JSON in save.json under Application.persistentDataPath. Fields marked
/// NonSerialized stay out; a missing save loads as a new AppData.
/// </summary>
public static class SaveLoadManager {

	#region Fields
	/// <summary>
	/// Replace, so that lists built by the constructors are swapped for the saved ones, not added to.
	/// </summary>
	static JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
	#endregion

	#region Methods
	static string GetPath() {
		return Path.Combine(Application.persistentDataPath, "save.json");
	}

	/// <summary>
	/// Writes at once; isAsync has no other way to go here and is ignored.
	/// </summary>
	public static void Save(datas.AppData appData, bool isAsync) {
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(GetPath(), JsonConvert.SerializeObject(appData, settings));
	}

	public static datas.AppData Load() {
		datas.AppData appData = null;
		if (File.Exists(GetPath())) {
			appData = JsonConvert.DeserializeObject<datas.AppData>(File.ReadAllText(GetPath()), settings);
		}
		return appData ?? new datas.AppData();
	}
	#endregion

}
