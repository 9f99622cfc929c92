/*
 * Abstracts the file operations the bundle library uses behind an abstract class, reached through
 * a lazily created static instance that is always the System.IO-based BundleToolsDefault. The
 * default implementation maps each operation onto File and Directory calls and lists files
 * recursively, and CalculateFolderSize and GetDirectorySize build on that listing. Two static
 * helpers compare collections or enumerables element by element, in order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public abstract class BundleTools
{
	public abstract void DeleteFile(string filePath);
	public abstract long GetFileLength(string filePath);
	public abstract bool CheckFileExist(string filePath);
	public abstract bool CheckDirectoryExist(string directoryPath);
	public abstract void CreateDirectory(string directoryPath);
	public abstract Stream CreateFile(string filePath);
	public abstract void WriteBufferInFile(string filePath, byte[] buffer);
	public abstract Stream OpenFile(string filePath);
	public abstract long CalculateFolderSize(string folderPath);
	public abstract IEnumerable<string> GetFiles(string directoryPath, string pattern);

	private static BundleTools _instance = null;
	/// <summary>
	/// The first access creates the instance, and every later access returns that same object.
	/// </summary>
	public static BundleTools Instance
	{
		get
		{
			if (_instance == null)
			{
				// Here we can instanciate a specific tools manager depending on the platform.
				_instance = new BundleToolsDefault();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Gives the parent of Application.dataPath as a full path; BundleToolsDefault overrides it
	/// with the same result.
	/// </summary>
	public virtual string GetBundleDirectoryFullName()
	{
		string userDirectoryPath = string.Empty;
		DirectoryInfo directory = null;
		
		directory = new DirectoryInfo(Application.dataPath).Parent;
		userDirectoryPath = directory.FullName;
		return userDirectoryPath;
	}


	/// <summary>
	/// Order matters: equal counts are checked first, then elements are compared pairwise with
	/// Equals, so {1,2} and {2,1} are not equivalent.
	/// </summary>
	public static bool AreCollectionsEquivalent(ICollection collection1, ICollection collection2)
	{
		if (collection1.Count != collection2.Count)
			return false;
		IEnumerator collection1Iterator = collection1.GetEnumerator();
		IEnumerator collection2Iterator = collection2.GetEnumerator();
		for (int i = 0; i < collection1.Count; ++i)
		{
			collection1Iterator.MoveNext();
			collection2Iterator.MoveNext();
			if (!collection1Iterator.Current.Equals(collection2Iterator.Current))
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Both sequences are walked together and differ as soon as one ends first; for example, [1,2]
	/// against [1,2,3] returns false at the third step.
	/// </summary>
	public static bool AreEnumerablesEquivalent(IEnumerable enumerable1, IEnumerable enumerable2)
	{
		IEnumerator enumerable1Iterator = enumerable1.GetEnumerator();
		IEnumerator enumerable2Iterator = enumerable2.GetEnumerator();
		while (true)
		{
			bool enumerable1HasNext = enumerable1Iterator.MoveNext();
			bool enumerable2HasNext = enumerable2Iterator.MoveNext();
			if (enumerable1HasNext != enumerable2HasNext)
				return false;
			if (!enumerable1HasNext)
				return true;
			if (!enumerable1Iterator.Current.Equals(enumerable2Iterator.Current))
				return false;
		}
	}
	
	public long GetDirectorySize(string directory)
	{
		long size = 0;
		// A missing directory gives 0 rather than an exception from the enumeration.
		if (CheckDirectoryExist(directory))
		{
			size = CalculateFolderSize(directory);
		}
		return size;
	}
}

public class BundleToolsDefault
	: BundleTools
{
	public override string GetBundleDirectoryFullName()
	{
		return new DirectoryInfo(Application.dataPath).Parent.FullName;
	}
	public override void DeleteFile(string filePath)
	{
		File.Delete(filePath);
	}
	public override long GetFileLength(string filePath)
	{
		return new FileInfo(filePath).Length;
	}
	public override bool CheckFileExist(string filePath)
	{
		return File.Exists(filePath);
	}
	public override bool CheckDirectoryExist(string directoryPath)
	{
		return Directory.Exists(directoryPath);
	}
	public override void CreateDirectory(string directoryPath)
	{
		Directory.CreateDirectory(directoryPath);
	}
	public override Stream CreateFile(string filePath)
	{
		// File.Create overwrites an existing file, and the caller must dispose the returned
		// stream.
		return File.Create(filePath);
	}
	public override void WriteBufferInFile(string filePath, byte[] buffer)
	{
		File.WriteAllBytes(filePath, buffer);
	}
	public override Stream OpenFile(string filePath)
	{
		// FileMode.Open throws if the file does not exist.
		return File.Open(filePath, FileMode.Open);
	}
	public override long CalculateFolderSize(string folderPath)
	{
		long folderSize = 0;
		
		// Sums every file in the folder and in all its subfolders.
		foreach (string file in GetFiles(folderPath, "*.*"))
		{
			FileInfo fileInfo = new FileInfo(file);
			folderSize += fileInfo.Length;
		}
		return folderSize;
	}
	/// <summary>
	/// Walks directories with a stack, yielding a directory's matching files before pushing its
	/// subdirectories. The walk is lazy, so file system errors surface while the caller enumerates.
	/// </summary>
	public override IEnumerable<string> GetFiles(string directoryPath, string pattern)
	{
		Stack<string> directoryStack = new Stack<string>();
		directoryStack.Push(directoryPath);
		
		while (directoryStack.Count != 0)
		{
			var directory = directoryStack.Pop();
			
			foreach (var file in Directory.GetFiles(directory, pattern))
			{
				yield return file;
			}
			
			foreach (var childDirectory in Directory.GetDirectories(directory))
			{
				directoryStack.Push(childDirectory);
			}
		}
	}
}
