/*
 * Static access to the platform UserData values (device, country, version and storage information)
 * plus two locally kept values. GenerateId reads and writes a text file under
 * SaveStorageDirectory. DeviceId falls back from the platform device ID to the MAC address to a
 * PlayerPrefs value, and Japanese compares the country code with "jp" after lowercasing.
 */
using UnityEngine;
using Cross;
using Cross.Android;
using System.IO;

public static class Utility
{
	const string DeviceIdKey = "Utility.DeviceIdKey";
    const string GenerateIdFile = "GenerateId.txt";

	public static bool Japanese
	{
		get
		{
			return (CountryCode.ToLower() == "jp");
		}
	}

    /// <summary>
    /// 広告ID
    /// </summary>
    public static string AdvertisingId
    {
        get
        {
            // Reads UserData.DeviceModel, the same value that DeviceModel returns.
            return UserData.DeviceModel;
        }
    }

    /// <summary>
    /// Holds the last text read; the getter rereads the file on each call, and the setter does not
    /// update this field.
    /// </summary>
    static string generateId = string.Empty;
    /// <summary>
    /// 生成済みIDの読み書き
    /// </summary>
    public static string GenerateId
    {
        get
        {
            // Plain concatenation, so SaveStorageDirectory must end with a path separator for the
            // file to land inside it.
            var generateIdPath = SaveStorageDirectory+GenerateIdFile;
            Debug.Log("GenerateId Read : " + generateIdPath);
            if (File.Exists(generateIdPath))
            {
                using (var sr = new StreamReader(generateIdPath))
                {
                    generateId = sr.ReadToEnd();
                    sr.Close();
                }
                // Returns the whole file content, including any trailing newline; with no file,
                // the getter returns null.
                return generateId;
            }
            return null;
        }
        set
        {
            // A null value is written as an empty file.
            if (value == null)
            {
                value = string.Empty;
            }

            var generateIdPath = SaveStorageDirectory+GenerateIdFile;
            Debug.Log("GenerateId Write : " + generateIdPath);
			// When FileCustom.Create returns null, nothing is written.
			var fileStream = FileCustom.Create(generateIdPath);
			if(fileStream != null)
			{
				fileStream.Close();
                // false overwrites the file instead of appending to it.
                using (var sw = new StreamWriter(generateIdPath, false))
                {
					// 1文字ずつ書き出す
					for(int i = 0, charLength = value.Length; charLength > i; i++)
					{
						sw.Write(value[i]);
					}

					sw.Close();
                }
            }
        }
    }

    /// <summary>
    /// Android - UserDataの端末ID取得
    /// </summary>
    public static string DeviceId
    {
        get
        {
			//AndroidIDを返す
			string deviceId = string.Empty;
			// Order of preference: platform device ID, then MAC address, then the stored value;
			// the first non-empty one is returned.
			deviceId = UserData.DeviceId;
			if (!string.IsNullOrEmpty(deviceId))
			{
				return deviceId;
			}

			//MACアドレスを返す
			deviceId = UserData.MacAddress;
			if (!string.IsNullOrEmpty(deviceId))
			{
				return deviceId;
			}

			//PlayerPrefsから取得
			deviceId = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
			// Empty string when nothing has been stored.
			return deviceId;
        }
        set
        {
			// The getter reaches this stored value only when both platform IDs are null or empty.
			PlayerPrefs.SetString(DeviceIdKey, value);
			PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Android - UserDataの端末モデル取得
    /// </summary>
    public static string DeviceModel
    {
        get
        {
			return UserData.DeviceModel;
        }
    }

    /// <summary>
    /// Android - UserDataの国コード取得
    /// </summary>
    public static string CountryCode
    {
        get
        {
            return UserData.CountryCode;
        }
    }

    /// <summary>
    /// Android - UserDataのSIM国コード取得
    /// </summary>
    public static string CountryCodeSim
    {
        get
        {
            return UserData.CountryCodeSim;
        }
    }

    /// <summary>
    /// Android - UserDataのSIM国コードまたは言語コード取得
    /// </summary>
    public static string CountryCodeSimOrLanguage
    {
        get
        {
            return UserData.CountryCodeSimOrLanguage;
        }
    }

    /// <summary>
    /// Android - UserDataのバージョンコード取得
    /// </summary>
    public static int VersionCode
    {
        get
        {
            return UserData.VersionCode;
        }
    }

    /// <summary>
    /// Android - UserDataのバージョン名取得
    /// </summary>
    public static string VersionName
    {
        get
        {
            return UserData.VersionName;
        }
    }

    /// <summary>
    /// Android - UserDataの内部ストレージのパス取得
    /// </summary>
    public static string SaveStorageDirectory
    {
        get
        {
            return UserData.SaveStorageDirectory;
        }
    }

    /// <summary>
    /// Android - UserDataのデータベースディレクトリ名取得
    /// </summary>
    public static string GetDatabasesDirectory(string dbName)
    {
        return UserData.GetDatabasesDirectory(dbName);
    }
}
