using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

/// <summary>
/// Keeps one object of type T in a file of its own under Application.persistentDataPath, named
/// after the type. The file is encrypted unless OverrideEncryptPersistentData(false) says
/// otherwise, and it carries a version: a file written under another version is not read back.
/// </summary>
public class FileHandler<T> where T : class, new()
{
	private const string kDefaultPersistentVersion = "1.0.0";

	private string _persistentVersion = kDefaultPersistentVersion;
	private bool _encryptPersistentData = true;

	/// <summary>
	/// The data: what Load read, or a new T when there was nothing to read.
	/// </summary>
	public T Data
	{
		get;
		private set;
	}

	/// <summary>
	/// Sets the version written into the file and expected from it when loading.
	/// </summary>
	public void OverridePersistentVersion(string version)
	{
		_persistentVersion = version;
	}

	/// <summary>
	/// Sets whether the file is written encrypted (the default) or as plain text.
	/// </summary>
	public void OverrideEncryptPersistentData(bool encrypt)
	{
		_encryptPersistentData = encrypt;
	}

	/// <summary>
	/// Reads the file into Data. A missing file, another version or unreadable content gives a
	/// new T; errors of the file system itself are thrown.
	/// </summary>
	public void Load()
	{
		Data = (T)PersistentFile.Read(PersistentFile.GetPath(string.Empty, typeof(T)), typeof(T), _persistentVersion, _encryptPersistentData) ?? new T();
	}

	/// <summary>
	/// Writes Data to the file, creating its folder when needed.
	/// </summary>
	public void Save()
	{
		PersistentFile.Write(PersistentFile.GetPath(string.Empty, typeof(T)), Data, typeof(T), _persistentVersion, _encryptPersistentData);
	}
}

/// <summary>
/// The file format shared by FileHandler and the persistent handlers: a JSON object
/// {"Version": ..., "Data": ...} of the public fields and settable properties, written as UTF-8
/// text, or encrypted with AES (a random IV before the cipher text).
/// </summary>
internal static class PersistentFile
{
	private const string kKeySeed = "GolfPersistentData";

	private static readonly byte[] _key = SHA256.HashData(Encoding.UTF8.GetBytes(kKeySeed));

	/// <summary>
	/// The serializer settings of every persistent file.
	/// </summary>
	public static readonly JsonSerializerOptions Options = CreateOptions();

	/// <summary>
	/// The path of the file that holds a type, in a sub folder of the persistent data path.
	/// </summary>
	public static string GetPath(string subFolder, Type type)
	{
		return Path.Combine(Application.persistentDataPath, subFolder ?? string.Empty, type.Name);
	}

	/// <summary>
	/// Reads the file at path; null when there is no file, when it was written under another
	/// version or when it can't be read as the asked type.
	/// </summary>
	public static object Read(string path, Type type, string version, bool encrypted)
	{
		if (!File.Exists(path))
		{
			return null;
		}

		byte[] bytes = File.ReadAllBytes(path);
		try
		{
			string text = Encoding.UTF8.GetString(encrypted ? Decrypt(bytes) : bytes);
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				JsonElement root = document.RootElement;
				JsonElement fileVersion;
				JsonElement data;
				if (!root.TryGetProperty("Version", out fileVersion) || fileVersion.GetString() != version
					|| !root.TryGetProperty("Data", out data))
				{
					Debug.LogWarning("Persistent file " + path + " has another version than " + version + ", not loaded.");
					return null;
				}
				return data.Deserialize(type, Options);
			}
		}
		catch (Exception e) when (e is CryptographicException || e is JsonException || e is NotSupportedException)
		{
			Debug.LogWarning("Persistent file " + path + " can't be read: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Writes data to the file at path, creating its folder when needed.
	/// </summary>
	public static void Write(string path, object data, Type type, string version, bool encrypt)
	{
		string text = "{\"Version\":" + JsonSerializer.Serialize(version, Options)
			+ ",\"Data\":" + JsonSerializer.Serialize(data, type, Options) + "}";
		byte[] bytes = Encoding.UTF8.GetBytes(text);

		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, encrypt ? Encrypt(bytes) : bytes);
	}

	private static byte[] Encrypt(byte[] plain)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = _key;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
			return result;
		}
	}

	private static byte[] Decrypt(byte[] stored)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = _key;
			int ivLength = aes.BlockSize / 8;
			if (stored.Length < ivLength)
			{
				throw new CryptographicException("The file is shorter than its IV.");
			}
			byte[] iv = new byte[ivLength];
			Buffer.BlockCopy(stored, 0, iv, 0, ivLength);
			return aes.DecryptCbc(new ReadOnlySpan<byte>(stored, ivLength, stored.Length - ivLength), iv);
		}
	}

	private static JsonSerializerOptions CreateOptions()
	{
		DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
		resolver.Modifiers.Add(KeepStoredMembers);
		return new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = resolver,
		};
	}

	/// <summary>
	/// Keeps what an object stores: fields and read-write properties. A get-only collection is
	/// filled in place when loading; other get-only properties are computed and left out.
	/// </summary>
	private static void KeepStoredMembers(JsonTypeInfo typeInfo)
	{
		if (typeInfo.Kind != JsonTypeInfoKind.Object)
		{
			return;
		}

		for (int i = typeInfo.Properties.Count - 1; i >= 0; --i)
		{
			JsonPropertyInfo property = typeInfo.Properties[i];
			if (property.Set != null)
			{
				continue;
			}

			if (typeof(IList).IsAssignableFrom(property.PropertyType) && !property.PropertyType.IsArray)
			{
				property.ObjectCreationHandling = JsonObjectCreationHandling.Populate;
			}
			else
			{
				typeInfo.Properties.RemoveAt(i);
			}
		}
	}
}
