/*
 * Reads, writes and deletes typed values in four stores: Unity PlayerPrefs, iCloudPrefsWrapper,
 * and encrypted layers over each (SecurePrefs and SecurePrefsiCloud). The encrypted layers turn
 * every key and every value into text. They XOR its UTF-16 bytes with m_tByteKey through
 * EncryptDecrypt and store the result as hyphenated hex through the plain string setters. A secure
 * entry therefore lives under a different stored key than a plain entry of the same name. Reads
 * encrypt the name again to find the entry, then Decrypt restores the text and the typed getters
 * parse it. Migration methods move single values between the plain and encrypted forms.
 */
using System.Text;
using System;
using System.Globalization;
using UnityEngine;

 namespace TemplateValsanix
{

    public static class PlayerPrefsWrapper
    {
        /// <summary>
        /// Key that EncryptDecrypt repeats over the data for both names and values. Changing it
        /// makes existing secure entries unreachable, because the re-encrypted names no longer
        /// match the stored ones.
        /// </summary>
        private static byte[] m_tByteKey = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };

        public static bool HasKey(string strKey)
        {
            return PlayerPrefs.HasKey(strKey);
        }

        /// <summary>
        /// Looks only for the encrypted form of the name, because SecurePrefs.HasKey with one
        /// argument does not check the plain key.
        /// </summary>
        public static bool HasKeySecure(string strKey)
        {
            return SecurePrefs.HasKey(strKey);
        }

        public static void DeleteKey(string strKey)
        {
            PlayerPrefs.DeleteKey(strKey);
        }

        public static void DeleteKeySecure(string strKey)
        {
            TemplateValsanix.PlayerPrefsWrapper.SecurePrefs.DeleteKey(strKey);
        }

        public static void DeleteKeySecureCloud(string strKey)
        {
            // Removes both the encrypted and the plain cloud entry, because the one-argument
            // DeleteKey passes allowUncrypted as true.
            TemplateValsanix.PlayerPrefsWrapper.SecurePrefsiCloud.DeleteKey(strKey);
        }

        public static void LoadRepository(string repository_name)
        {
        }

        public static void SaveRepository(string repository_name)
        {
        }

        public static void SaveRepositoryCloud(string repository_name)
        {
        }

        /// <summary>
        /// Treats repository_name as a single plain PlayerPrefs key and removes it only if it
        /// exists.
        /// </summary>
        public static void DeleteRepository(string repository_name)
        {
            if (PlayerPrefs.HasKey(repository_name))
            {
                PlayerPrefs.DeleteKey(repository_name);
            }
        }

        /// <summary>
        /// Each value type comes in up to four variants: plain local (PlayerPrefs), Cloud
        /// (iCloudPrefsWrapper), Secure (encrypted local) and SecureCloud (encrypted cloud). A
        /// value written through one variant is read back only through the same one.
        /// </summary>
        public static void SetInt(string strKey, int nValue)
        {
            PlayerPrefs.SetInt(strKey, nValue);
        }

        public static void SetIntCloud(string strKey, int nValue)
        {
            iCloudPrefsWrapper.setInt(strKey, nValue);
        }

        public static void SetIntSecure(string strKey, int nValue)
        {
            PlayerPrefsWrapper.SecurePrefs.SetInt(strKey, nValue);
        }

        public static void SetIntSecureCloud(string strKey, int nValue)
        {
            PlayerPrefsWrapper.SecurePrefsiCloud.SetInt(strKey, nValue);
        }

        public static int GetInt(string strKey, int nDefaultValue = 0)
        {
            return PlayerPrefs.GetInt(strKey, nDefaultValue);
        }

        public static int GetIntCloud(string strKey, int nDefaultValue = 0)
        {
            return iCloudPrefsWrapper.getInt(strKey, nDefaultValue);
        }

        public static int GetIntSecure(string strKey, int nDefaultValue = 0)
        {
            return PlayerPrefsWrapper.SecurePrefs.GetInt(strKey, nDefaultValue);
        }

        public static int GetIntSecureCloud(string strKey, int nDefaultValue = 0)
        {
            return PlayerPrefsWrapper.SecurePrefsiCloud.GetInt(strKey, nDefaultValue);
        }

        public static void SetFloat(string strKey, float fValue)
        {
            PlayerPrefs.SetFloat(strKey, fValue);
        }

        public static void SetFloatCloud(string strKey, float fValue)
        {
            iCloudPrefsWrapper.setFloat(strKey, fValue);
        }

        public static void SetFloatSecure(string strKey, float fValue)
        {
            PlayerPrefsWrapper.SecurePrefs.SetFloat(strKey, fValue);
        }

        public static void SetFloatSecureCloud(string strKey, float fValue)
        {
            PlayerPrefsWrapper.SecurePrefsiCloud.SetFloat(strKey, fValue);
        }

        public static float GetFloat(string strKey, float fDefaultValue = 0.0f)
        {
            return PlayerPrefs.GetFloat(strKey, fDefaultValue);
        }

        public static float GetFloatCloud(string strKey, float fDefaultValue = 0.0f)
        {
            return iCloudPrefsWrapper.getFloat(strKey, fDefaultValue);
        }

        public static float GetFloatSecure(string strKey, float fDefaultValue = 0.0f)
        {
            return PlayerPrefsWrapper.SecurePrefs.GetFloat(strKey, fDefaultValue);
        }

        public static float GetFloatSecureCloud(string strKey, float fDefaultValue = 0.0f)
        {
            return PlayerPrefsWrapper.SecurePrefsiCloud.GetFloat(strKey, fDefaultValue);
        }

        public static void SetString(string strKey, string strValue)
        {
            PlayerPrefs.SetString(strKey, strValue);
        }

        public static void SetStringSecure(string strKey, string strValue)
        {
            PlayerPrefsWrapper.SecurePrefs.SetString(strKey, strValue);
        }

        public static void SetStringSecureCloud(string strKey, string strValue)
        {
            PlayerPrefsWrapper.SecurePrefsiCloud.SetString(strKey, strValue);
        }

        public static string GetString(string strKey, string strDefaultValue = "")
        {
            return PlayerPrefs.GetString(strKey, strDefaultValue);
        }

        public static string GetStringCloud(string strKey, string strDefaultValue = "")
        {
            return iCloudPrefsWrapper.getString(strKey, strDefaultValue);
        }

        public static string GetStringSecure(string strKey, string strDefaultValue = "")
        {
            return PlayerPrefsWrapper.SecurePrefs.GetString(strKey, strDefaultValue);
        }

        public static string GetStringSecureCloud(string strKey, string strDefaultValue = "")
        {
            return PlayerPrefsWrapper.SecurePrefsiCloud.GetString(strKey, strDefaultValue);
        }

        /// <summary>
        /// Converts text to UTF-16 bytes, so each character gives two bytes. It XORs them in place
        /// and returns BitConverter hex pairs joined by hyphens. For example, a one-character
        /// string gives 2 bytes and a 5-character result of the form "XX-XX".
        /// </summary>
        public static string Encrypt(string strDecrypted)
        {
            // The empty string maps to the empty string without touching the key. A null argument
            // passes this check and reaches Encoding.Unicode.GetBytes, which throws
            // ArgumentNullException.
            if (strDecrypted != string.Empty)
            {
                byte[] bytes = Encoding.Unicode.GetBytes(strDecrypted);
                EncryptDecrypt(bytes, m_tByteKey);
                return BitConverter.ToString(bytes);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reverses Encrypt. It reads every third position as the start of a two-digit hex byte,
        /// XORs the bytes again with the same key, and decodes them as UTF-16.
        /// </summary>
        public static string Decrypt(string strEncrypted)
        {
            if (strEncrypted != string.Empty)
            {
                // Each byte takes three characters ("XX-") except the last, which takes two.
                // Adding 1 before dividing by 3 gives the byte count: "XX-XX" has length 5, and (5
                // + 1) / 3 = 2 bytes.
                int dataLength = (strEncrypted.Length + 1) / 3;
                byte[] data = new byte[dataLength];
                for (int i = 0; i < dataLength; ++i)
                {
                    // Input that is not hyphenated hex makes Convert.ToByte throw FormatException,
                    // or makes Substring run past the end. Callers in the secure getters catch
                    // this only for int and float values.
                    data[i] = Convert.ToByte(strEncrypted.Substring(3 * i, 2), 16);
                }
                EncryptDecrypt(data, m_tByteKey);
                return Encoding.Unicode.GetString(data);
            }
            return string.Empty;
        }

        /// <summary>
        /// XOR with a key that repeats over the data, changing the array in place. Applying it
        /// twice with the same key restores the original bytes, which is why Encrypt and Decrypt
        /// share it.
        /// </summary>
        public static void EncryptDecrypt(byte[] data, byte[] key)
        {
            if (data == null) throw new System.ArgumentNullException("data");
            if (key == null) throw new System.ArgumentNullException("key");
            if (key.Length == 0) throw new System.ArgumentOutOfRangeException("key cannot be empty");

            int keyIdx = 0;
            for (int ii = 0; ii < data.Length; ++ii)
            {
                // The key index wraps after the last key byte. With the six-byte key, data index 6
                // uses key[0] again, index 7 uses key[1], and so on.
                data[ii] = (byte)(data[ii] ^ key[keyIdx++]);
                if (keyIdx >= key.Length)
                    keyIdx = 0;
            }
        }

        /// <summary>
        /// Encrypted layer over PlayerPrefs. Every value, whatever its KeyType, is stored as an
        /// encrypted string under an encrypted name. KeyType only matters for the delegate tables
        /// used during migration.
        /// </summary>
        public static class SecurePrefs
        {
            /// <summary>
            /// The numeric order Float = 0, Int = 1, String = 2 indexes s_GetPrefs and s_SetPrefs,
            /// so the enum and both tables must keep the same order.
            /// </summary>
            public enum KeyType { Float, Int, String }
            delegate object GetKeyDelegate(string name, string defaultValue);
            delegate object SetKeyDelegate(string name, string value);

            /// <summary>
            /// Readers of plain typed PlayerPrefs values. An empty defaultValue means zero for
            /// numbers. The float reader parses a non-empty default with the current culture.
            /// </summary>
            static GetKeyDelegate[] s_GetPrefs = new GetKeyDelegate[]
            {
            (string name, string defaultValue) => { return defaultValue != string.Empty ? PlayerPrefsWrapper.GetFloat(name, float.Parse(defaultValue)) : PlayerPrefsWrapper.GetFloat(name, 0.0f); },
            (string name, string defaultValue) => { return defaultValue != string.Empty ? PlayerPrefsWrapper.GetInt(name, int.Parse(defaultValue)) : PlayerPrefsWrapper.GetInt(name, 0); },
            (string name, string defaultValue) => { return PlayerPrefsWrapper.GetString(name, defaultValue); }
            };

            /// <summary>
            /// Writers of plain typed PlayerPrefs values from invariant-culture text. Each returns
            /// the boxed value it wrote, and int.Parse or float.Parse throws on text that does not
            /// match the type.
            /// </summary>
            static SetKeyDelegate[] s_SetPrefs = new SetKeyDelegate[]
            {
            (string name, string value) => { float v = float.Parse(value, CultureInfo.InvariantCulture); PlayerPrefsWrapper.SetFloat(name, float.Parse(value, CultureInfo.InvariantCulture)); return v; },
            (string name, string value) => { int v = int.Parse(value); PlayerPrefsWrapper.SetInt(name, v); return v; },
            (string name, string value) => { PlayerPrefsWrapper.SetString(name, value); return value; },
            };

            /// <summary>
            /// Checks only the encrypted form of the name. A plain key with the same name is not
            /// counted here.
            /// </summary>
            public static bool HasKey(string name)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                return PlayerPrefsWrapper.HasKey(encryptedName);
            }

            /// <summary>
            /// With allowUncrypted true, a plain PlayerPrefs key of the same name also counts as
            /// present.
            /// </summary>
            public static bool HasKey(string name, bool allowUncrypted)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                if (PlayerPrefsWrapper.HasKey(encryptedName))
                    return true;

                if (allowUncrypted && PlayerPrefsWrapper.HasKey(name))
                    return true;

                return false;
            }

            public static void DeleteKey(string name)
            {
                DeleteKey(name, true);
            }

            /// <summary>
            /// Deletes the encrypted entry and, if allowUncrypted is true, the plain entry with the
            /// same name. A missing entry is skipped silently.
            /// </summary>
            public static void DeleteKey(string name, bool allowUncrypted)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                if (PlayerPrefsWrapper.HasKey(encryptedName))
                    PlayerPrefsWrapper.DeleteKey(encryptedName);

                if (allowUncrypted && PlayerPrefsWrapper.HasKey(name))
                    PlayerPrefsWrapper.DeleteKey(name);
            }

            public static void SetInt(string name, int value)
            {
                SetString(name, value.ToString(), KeyType.Int);
            }

            /// <summary>
            /// A missing key returns defaultValue after a round trip through its string form.
            /// Stored text that fails to decrypt or parse as an int is logged, and defaultValue is
            /// returned.
            /// </summary>
            public static int GetInt(string name, int defaultValue)
            {
                try
                {
                    return int.Parse(GetString(name, defaultValue.ToString(), KeyType.Int));
                }
                catch (Exception exception)
                {
                    Debug.LogError("PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + exception.Message);
                    return defaultValue;
                }
            }

            public static void SetFloat(string name, float value)
            {
                SetString(name, value.ToString(CultureInfo.InvariantCulture), KeyType.Float);
            }

            /// <summary>
            /// Uses the invariant culture both ways, so "1.5" is written and read the same way
            /// regardless of the device locale.
            /// </summary>
            public static float GetFloat(string name, float defaultValue)
            {
                try
                {
                    return float.Parse(GetString(name, defaultValue.ToString(CultureInfo.InvariantCulture), KeyType.Float), CultureInfo.InvariantCulture);
                }
                catch (Exception exception)
                {
                    Debug.LogError("PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + exception.Message);
                    return defaultValue;
                }
            }

            public static void SetString(string name, string value)
            {
                SetString(name, value, KeyType.String);
            }

            public static string GetString(string name, string defaultValue)
            {
                return GetString(name, defaultValue, KeyType.String);
            }

            /// <summary>
            /// Decrypts an encrypted entry and rewrites it as a plain typed PlayerPrefs value under
            /// the plain name. It then removes only the encrypted copy and returns the written
            /// value, or null if no encrypted entry exists.
            /// </summary>
            public static object FromEncryptedToUnencrypted(string name, KeyType type)
            {
                if (HasKey(name))
                {
                    // The decrypted text goes straight to the typed writer, so an Int or Float
                    // entry holding non-numeric text throws here before anything is deleted.
                    string value = GetString(name, string.Empty, type);
                    object o = s_SetPrefs[(int)type](name, value);

                    DeleteKey(name, false);
                    return o;
                }

                return null;
            }

            /// <summary>
            /// Reverse migration: reads the plain typed value, deletes it, and stores it encrypted
            /// as invariant-culture text. It returns the boxed value, or null when no plain key
            /// exists.
            /// </summary>
            public static object FromUnencrypredToEncrypted(string name, KeyType type)
            {
                if (PlayerPrefsWrapper.HasKey(name))
                {
                    object o = s_GetPrefs[(int)type](name, string.Empty);

                    // The plain key is deleted before the encrypted copy is written, so both forms
                    // never exist at the same time after this call.
                    PlayerPrefsWrapper.DeleteKey(name);
                    SetString(name, Convert.ToString(o, CultureInfo.InvariantCulture), type);

                    return o;
                }

                return null;
            }

            /// <summary>
            /// The value is encrypted independently of the name. Empty text stays empty, so an
            /// empty string is stored as an empty string under the encrypted name.
            /// </summary>
            static void SetString(string name, string value, KeyType type)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                string encryptedValue = PlayerPrefsWrapper.Encrypt(value);

                PlayerPrefsWrapper.SetString(encryptedName, encryptedValue);
            }

            /// <summary>
            /// The presence check uses the encrypted name, so defaultValue is returned unchanged
            /// whenever no encrypted entry exists, even if a plain key exists.
            /// </summary>
            static string GetString(string name, string defaultValue, KeyType type)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);

                if (PlayerPrefsWrapper.HasKey(encryptedName))
                {
                    string encryptedValue = PlayerPrefsWrapper.GetString(encryptedName, string.Empty);
                    string value = PlayerPrefsWrapper.Decrypt(encryptedValue);

                    return value;
                }

                return defaultValue;
            }
        }

        /// <summary>
        /// Same scheme as SecurePrefs, but stored through iCloudPrefsWrapper and deleted with
        /// removeObjectForKey.
        /// </summary>
        public static class SecurePrefsiCloud
        {
            public enum KeyType { Float, Int, String }
            delegate object GetKeyDelegate(string name, string defaultValue);
            delegate object SetKeyDelegate(string name, string value);

            /// <summary>
            /// Each reader returns the stored typed value if the plain key exists. Otherwise it
            /// parses defaultValue, where empty means zero for numbers.
            /// </summary>
            static GetKeyDelegate[] s_GetPrefs = new GetKeyDelegate[]
            {
            (string name, string defaultValue) =>
            {
                if (iCloudPrefsWrapper.hasKey(name))
                    return iCloudPrefsWrapper.getFloat(name, 0.0f);

                return defaultValue != string.Empty ? float.Parse(defaultValue) : 0.0f;
            },
            (string name, string defaultValue) =>
            {
                if (iCloudPrefsWrapper.hasKey(name))
                    return iCloudPrefsWrapper.getInt(name, 0);

                return defaultValue != string.Empty ? int.Parse(defaultValue) : 0;
            },
            (string name, string defaultValue)  =>
            {
                if (iCloudPrefsWrapper.hasKey(name))
                    return iCloudPrefsWrapper.getString(name, string.Empty);

                return defaultValue;
            }
            };

            /// <summary>
            /// Each writer parses invariant-culture text, stores the typed value in the cloud, and
            /// returns the boxed value.
            /// </summary>
            static SetKeyDelegate[] s_SetPrefs = new SetKeyDelegate[]
            {
            (string name, string value) =>
            {
                float floatValue = float.Parse(value, CultureInfo.InvariantCulture);
                iCloudPrefsWrapper.setFloat(name, float.Parse(value, CultureInfo.InvariantCulture));

                return floatValue;
            },
            (string name, string value) =>
            {
                int intValue = int.Parse(value);
                iCloudPrefsWrapper.setInt(name, intValue);

                return intValue;
            },
            (string name, string value) =>
            {
                iCloudPrefsWrapper.setString(name, value);

                return value;
            },
            };

            /// <summary>
            /// Unlike SecurePrefs.HasKey, the one-argument form here also counts a plain cloud key
            /// with the same name.
            /// </summary>
            public static bool HasKey(string name)
            {
                return HasKey(name, true);
            }

            public static bool HasKey(string name, bool allowUncrypted)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                if (iCloudPrefsWrapper.hasKey(encryptedName))
                    return true;

                if (allowUncrypted && iCloudPrefsWrapper.hasKey(name))
                    return true;

                return false;
            }

            public static void DeleteKey(string name)
            {
                DeleteKey(name, true);
            }

            public static void DeleteKey(string name, bool allowUncrypted)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                if (iCloudPrefsWrapper.hasKey(encryptedName))
                    iCloudPrefsWrapper.removeObjectForKey(encryptedName);

                if (allowUncrypted && iCloudPrefsWrapper.hasKey(name))
                    iCloudPrefsWrapper.removeObjectForKey(name);
            }

            public static void SetInt(string name, int value)
            {
                SetString(name, value.ToString(), KeyType.Int);
            }

            public static int GetInt(string name, int defaultValue)
            {
                try
                {
                    return int.Parse(GetString(name, defaultValue.ToString(), KeyType.Int));
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception + " -> PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name);
                    return defaultValue;
                }
            }

            public static void SetFloat(string name, float value)
            {
                SetString(name, value.ToString(CultureInfo.InvariantCulture), KeyType.Float);
            }

            public static float GetFloat(string name, float defaultValue)
            {
                try
                {
                    return float.Parse(GetString(name, defaultValue.ToString(CultureInfo.InvariantCulture), KeyType.Float), CultureInfo.InvariantCulture);
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception + " -> PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name);
                    return defaultValue;
                }
            }

            public static void SetString(string name, string value)
            {
                SetString(name, value, KeyType.String);
            }

            public static string GetString(string name, string defaultValue)
            {
                return GetString(name, defaultValue, KeyType.String);
            }

            public static object FromEncryptedToUnencrypted(string name, KeyType type)
            {
                // Passes false so that only an encrypted entry starts the migration. A plain key
                // alone returns null.
                if (HasKey(name, false))
                {
                    string value = GetString(name, string.Empty, type);
                    object o = s_SetPrefs[(int)type](name, value);

                    DeleteKey(name, false);
                    return o;
                }

                return null;
            }

            /// <summary>
            /// Reads the plain cloud value, removes it, and writes it back encrypted. It returns
            /// the boxed value, or null when the plain cloud key is absent.
            /// </summary>
            public static object FromUnencrypredToEncrypted(string name, KeyType type)
            {
                if (iCloudPrefsWrapper.hasKey(name))
                {
                    object o = s_GetPrefs[(int)type](name, string.Empty);

                    iCloudPrefsWrapper.removeObjectForKey(name);
                    SetString(name, Convert.ToString(o, CultureInfo.InvariantCulture), type);

                    return o;
                }

                return null;
            }

            static void SetString(string name, string value, KeyType type)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);
                string encryptedValue = PlayerPrefsWrapper.Encrypt(value);

                iCloudPrefsWrapper.setString(encryptedName, encryptedValue);
            }

            /// <summary>
            /// As in the local version, a missing encrypted cloud entry returns defaultValue
            /// without checking the plain key.
            /// </summary>
            static string GetString(string name, string defaultValue, KeyType type)
            {
                string encryptedName = PlayerPrefsWrapper.Encrypt(name);

                if (iCloudPrefsWrapper.hasKey(encryptedName))
                {
                    string encryptedValue = iCloudPrefsWrapper.getString(encryptedName, string.Empty);
                    string value = PlayerPrefsWrapper.Decrypt(encryptedValue);

                    return value;
                }

                return defaultValue;
            }
        }
    }
}
