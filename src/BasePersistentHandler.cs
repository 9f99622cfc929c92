using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the handlers that keep data in files under Application.persistentDataPath. It holds
/// the state of the local load and save (flags set by the subclass) and reads, writes and moves
/// the files: each type in a file named after it, in the handler's data folder (a sub folder of
/// the persistent data path, the path itself when empty).
/// </summary>
public class BasePersistentHandler
{
	private const string kPersistentVersion = "1.0.0";

	private bool _flagToLocalSave;
	private bool _localSaving;
	private bool _localLoaded;

	/// <summary>
	/// The folder of this handler's files, relative to the persistent data path.
	/// </summary>
	protected string DataFolder
	{
		get;
		set;
	}

	public BasePersistentHandler()
	{
		DataFolder = string.Empty;
	}

	#region Update/Load/Reset
	/// <summary>
	/// Called every frame by the owner.
	/// </summary>
	public virtual void Update()
	{
	}

	/// <summary>
	/// Loads the handler's data from its files.
	/// </summary>
	public virtual void LoadLocally()
	{
	}

	/// <summary>
	/// Forgets the load and save state, so the data must be loaded again.
	/// </summary>
	public virtual void Reset()
	{
		_flagToLocalSave = false;
		_localSaving = false;
		_localLoaded = false;
	}

	/// <summary>
	/// True once a local load has finished well.
	/// </summary>
	public bool IsLocalLoaded()
	{
		return _localLoaded;
	}
	#endregion

	#region Flags
	protected void FlagForLocalSave()
	{
		_flagToLocalSave = true;
	}

	protected bool IsFlagToLocalSave()
	{
		return _flagToLocalSave;
	}

	protected void FlagLocalSaving()
	{
		_localSaving = true;
		_flagToLocalSave = false;
	}

	protected void FlagLocalSaved(bool success)
	{
		_localSaving = false;
		if (!success)
		{
			Debug.LogError(GetType().Name + ": local save failed.");
		}
	}

	protected bool IsLocalSaving()
	{
		return _localSaving;
	}

	protected void FlagLocalLoading()
	{
		_localLoaded = false;
	}

	protected void FlagLocalLoaded(bool success)
	{
		_localLoaded = success;
	}
	#endregion

	#region Files
	/// <summary>
	/// Reads the file of T from the data folder, or gives a new T when there is none.
	/// </summary>
	protected T LoadFromFile<T>() where T : class, new()
	{
		return (T)LoadFromFile(typeof(T)) ?? new T();
	}

	/// <summary>
	/// Reads the file of a type from the data folder; null when there is none.
	/// </summary>
	protected object LoadFromFile(Type type)
	{
		return PersistentFile.Read(PersistentFile.GetPath(DataFolder, type), type, kPersistentVersion, true);
	}

	/// <summary>
	/// Writes data, encrypted, to the file of its type in the data folder.
	/// </summary>
	protected void SaveToFile(object data)
	{
		PersistentFile.Write(PersistentFile.GetPath(DataFolder, data.GetType()), data, data.GetType(), kPersistentVersion, true);
	}

	/// <summary>
	/// Deletes the file of T from the data folder.
	/// </summary>
	protected void DeleteFile<T>()
	{
		string path = PersistentFile.GetPath(DataFolder, typeof(T));
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// Whether a sub folder of the persistent data path exists.
	/// </summary>
	protected bool IsFolderExist(string subFolder)
	{
		return !string.IsNullOrEmpty(subFolder) && Directory.Exists(GetFolderPath(subFolder));
	}

	/// <summary>
	/// Deletes a sub folder of the persistent data path with its files.
	/// </summary>
	protected void DeleteFolder(string subFolder)
	{
		if (IsFolderExist(subFolder))
		{
			Directory.Delete(GetFolderPath(subFolder), true);
		}
	}

	/// <summary>
	/// Moves the sub folder fromSubFolder to toSubFolder, replacing what toSubFolder held.
	/// False when there is nothing to move or the move fails.
	/// </summary>
	protected bool ReplaceFolder(string fromSubFolder, string toSubFolder)
	{
		if (!IsFolderExist(fromSubFolder) || string.IsNullOrEmpty(toSubFolder) || fromSubFolder == toSubFolder)
		{
			return false;
		}

		try
		{
			DeleteFolder(toSubFolder);
			Directory.Move(GetFolderPath(fromSubFolder), GetFolderPath(toSubFolder));
			return true;
		}
		catch (IOException e)
		{
			Debug.LogError("Can't move " + fromSubFolder + " to " + toSubFolder + ": " + e.Message);
			return false;
		}
	}

	private static string GetFolderPath(string subFolder)
	{
		return Path.Combine(Application.persistentDataPath, subFolder);
	}
	#endregion
}
