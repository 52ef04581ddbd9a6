/*
 * Typed getters and setters convert values to invariant-culture text, and Read and Write move that
 * text between a hashed PlayerPrefs name and its stored form. A read falls back to the shipped
 * defaults file only when the hashed name is missing locally. A stored value that cannot be
 * decoded reads as null, and each getter turns null into its default. Deleting a key therefore
 * brings back the shipped default, if the file has one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// Values kept encrypted in PlayerPrefs: the key is hashed, the value XORed with a key stream and base64 encoded.
public static class RCPrefs
{
	private const string Secret = "gt2_rcprefs_v1";
	private static Dictionary<string, string> defaults;

	public static int GetEncryptedInt(string key, int defaultValue = 0)
	{
		int value;
		string s = Read(key);
		// Parsing uses the invariant culture, the same one used for writing, so the device's
		// locale cannot change what is read back.
		return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetEncryptedInt(string key, int value)
	{
		Write(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static float GetEncryptedFloat(string key, float defaultValue = 0f)
	{
		float value;
		string s = Read(key);
		return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetEncryptedFloat(string key, float value)
	{
		// The round-trip "R" format writes enough digits that parsing returns exactly the same
		// float.
		Write(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static string GetEncryptedString(string key, string defaultValue)
	{
		string s = Read(key);
		return s ?? defaultValue;
	}

	public static void SetEncryptedString(string key, string value)
	{
		// Null is stored as an empty string, so a later read returns "" rather than the caller's
		// default.
		Write(key, value ?? string.Empty);
	}

	/// <summary>
	/// This checks only the local PlayerPrefs, so it can be false while a getter still returns a
	/// shipped default for the key.
	/// </summary>
	public static bool HasEncryptedKey(string key)
	{
		return PlayerPrefs.HasKey(HashKey(key));
	}

	public static void DeleteEncryptedKey(string key)
	{
		PlayerPrefs.DeleteKey(HashKey(key));
	}

	private static string HashKey(string key)
	{
		using (SHA256 sha = SHA256.Create())
		{
			// The secret and the key are hashed with SHA-256 and only the first 12 bytes are kept.
			// BitConverter writes them as dashed hex, and removing the dashes leaves 24
			// characters, so every stored name is "rc_" plus 24 characters.
			return "rc_" + BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Secret + key)), 0, 12).Replace("-", string.Empty);
		}
	}

	// XOR is its own inverse: the same call encrypts and decrypts.
	private static byte[] Crypt(string key, byte[] data)
	{
		using (SHA256 sha = SHA256.Create())
		{
			// The key stream is 32 bytes and depends on the key, so equal values under different
			// keys are stored differently. The extra i * 31 term is cut to its low byte: for i =
			// 9, 279 becomes 23.
			byte[] stream = sha.ComputeHash(Encoding.UTF8.GetBytes(key + Secret));
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
				result[i] = (byte)(data[i] ^ stream[i % stream.Length] ^ (i * 31));
			return result;
		}
	}

	private static void Write(string key, string value)
	{
		PlayerPrefs.SetString(HashKey(key), Convert.ToBase64String(Crypt(key, Encoding.UTF8.GetBytes(value))));
	}

	// The remote-config values shipped with the game (StreamingAssets/RCPrefs.txt, key=value lines), for a key not set locally.
	private static string Default(string key)
	{
		// The file is read once and cached. Lines with no '=' or with '=' first are skipped, and a
		// later duplicate key overwrites an earlier one. The value is everything after the first
		// '=', so "a=b=c" gives "b=c".
		if (defaults == null)
		{
			defaults = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Application.streamingAssetsPath + "/RCPrefs.txt"))
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
					defaults[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
		string value;
		return defaults.TryGetValue(key, out value) ? value : null;
	}

	private static string Read(string key)
	{
		string hashed = HashKey(key);
		if (!PlayerPrefs.HasKey(hashed))
			return Default(key);
		try
		{
			// Bad base64 throws FormatException and gives null. Valid base64 that decodes to
			// garbled text still comes back as text, which the numeric getters then fail to parse,
			// so they return their defaults.
			return Encoding.UTF8.GetString(Crypt(key, Convert.FromBase64String(PlayerPrefs.GetString(hashed))));
		}
		catch (FormatException)
		{
			return null;
		}
	}
}
