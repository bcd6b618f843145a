using System.Collections.Generic;
using System.IO;
using UnityEngine;



/// <summary>
/// Save game manager which can save games to disk under a name so the player
/// can resume later.
/// </summary>
public class RTSaveGameManager : RTBase {
	/// <summary>
	/// Set in Awake; the static helpers assume exactly one manager exists in the scene and was
	/// awakened before they are called.
	/// </summary>
	public static RTSaveGameManager instance;
	
	/// <summary>
	/// Controls whether save files are stored to disk in the persistent data folder
	/// or handled by the LevelSerializer instead.
	/// </summary>
	public bool useFileIO = true;

    public string playerName = string.Empty;
    public string saveGameName = "SaveGame";

	void Awake()
	{
		instance = this;
	}


	/// <summary>
	/// Loads the saved level
	/// </summary>
	public static void LoadSaveGame(string name) {
		instance.LoadGame(name);
	}

	/// <summary>
	/// Saves the level.
	/// </summary>
	public static void SaveSaveGame(string name) {
		instance.SaveGame(name);
	}

	public static void DeleteSaveGame(string name)
	{
		instance.DeleteGame(name);
	}

	public void DeleteGame( string name )
	{
		if ( useFileIO )
			File.Delete( GetSaveGamePath() + "/" + name + ".save" );
		else
			LevelSerializer.SavedGames.Remove( name );
	}

	/// <summary>
	/// Saves the game under the given name.
	/// </summary>
	public void SaveGame( string name ) {
		if ( useFileIO ) {
			// if the directory doesn't exist we should create it
			if ( !Directory.Exists( GetSaveGamePath() ) ) {
				Directory.CreateDirectory( GetSaveGamePath() );
			}

			var dataAsJson = LevelSerializer.SerializeLevel();
			
			// Name is used as the file name unchanged, so "Level1" becomes Savegames/Level1.save
			// and an existing file of that name is overwritten.
			var writer = new StreamWriter( GetSaveGamePath() + "/" + name + ".save" );
			writer.Write( dataAsJson );
			writer.Close();
		}
		else {
			LevelSerializer.SaveGame( name );
		}
	}

	
	/// <summary>
	/// Loads the game saved under the given name.
	/// </summary>
	public void LoadGame( string name ) {
		if ( useFileIO ) {
			// Throws if no file of that name exists; callers should take names from GetSavedGames.
			var reader = new StreamReader( GetSaveGamePath() + "/" + name + ".save" );
			var dataAsJson = reader.ReadToEnd();
			reader.Close();
			
			LevelSerializer.LoadSavedLevel( dataAsJson );
		}
		else {
			LevelSerializer.LoadSavedLevel( LevelSerializer.SavedGames[name] );
		}
	}

    public string GetSaveGamePath()
    {
        return Application.persistentDataPath + "/Savegames";
    }

	/// <returns>The saved games.</returns>
	public string[] GetSavedGames()
	{
		if (!Directory.Exists(GetSaveGamePath()))
		{
			return new string[]{};
		}

		// Only the top folder is searched, and names are returned without the ".save" ending so
		// they can be passed straight back to LoadGame.
		var files = Directory.GetFiles(GetSaveGamePath(), "*.save", SearchOption.TopDirectoryOnly);
		var fileNames = new List<string>();

		foreach(var file in files)
		{
			fileNames.Add(Path.GetFileNameWithoutExtension(file));
		}

		return fileNames.ToArray();
	}

}
