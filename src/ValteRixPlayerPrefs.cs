/*
 * Key-value store for ints, floats and strings, kept in three dictionaries and loaded lazily from
 * persistentDataPath/gamedata.sav on first access. Changes stay in memory until Save writes
 * "<int>k:v#...</int><float>...</float><string>...</string>" as text, and Encode then rewrites
 * that file XORed with secret. ReadFile calls Decode first, which turns the file on disk back into
 * plain text unless it already begins with "<int>".
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class ValteRixPlayerPrefs {
	
	//Do not change secret byte array or it will corrupt save files
    static Byte[] secret = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
	static string _saveFilePath = String.Empty;
	
    static string saveFilePath
    {
        get
        {
            // An empty string marks the path as not yet computed, so it is built once and cached.
            if (_saveFilePath == String.Empty) {
                _saveFilePath = Application.persistentDataPath + "/gamedata.sav";
            }
            return _saveFilePath;
        }
    }

    /// <summary>
    /// Null until the first access. PrepareDictionaries tests only integers because every branch of
    /// ReadFile and DeleteAll assigns all three together.
    /// </summary>
    static Dictionary<string, int> integers = null;
    static Dictionary<string, float> floats = null;
    static Dictionary<string, string> strings = null;

    static void PrepareDictionaries() {
        if (integers == null) {
            ReadFile();
        }
    }

    /// <summary>
    /// Returns the text between the first startTag and the next endTag, split on '#'. An empty
    /// section yields one empty element, which the callers skip because it has no ':'.
    /// </summary>
    static String[] ExtractElements(String content, String startTag, String endTag)
    {
        int startPosition = content.IndexOf(startTag) + startTag.Length;
        int endPosition = content.IndexOf(endTag, startPosition);
        String elements = content.Substring(startPosition, endPosition - startPosition);
        String[] array = elements.Split('#');
        return array;
    }

    /// <summary>
    /// Three outcomes: no file and an empty file both give empty dictionaries, and otherwise the
    /// three sections are parsed. Decode must run before the text read, because the reader expects
    /// plain text.
    /// </summary>
    static String ReadFile()
    {
        if (!File.Exists(saveFilePath))
        {
            integers = new Dictionary<string, int>();
            floats = new Dictionary<string, float>();
            strings = new Dictionary<string, string>();
            return String.Empty;
        }

        Decode();

        String content;
        StreamReader reader = File.OpenText(saveFilePath);
        content = reader.ReadToEnd();
        reader.Close();


        if (content.Length == 0)
        {
            integers = new Dictionary<string, int>();
            floats = new Dictionary<string, float>();
            strings = new Dictionary<string, string>();
            return String.Empty;
        }

        integers = new Dictionary<string, int>();

        String[] content2 = ExtractElements(content, "<int>", "</int>");

        foreach (String element in content2)
        {
            String[] elementTokens = element.Split(':');

            if (elementTokens.Length <= 1) continue;

            String key = elementTokens[0];
            // int.Parse throws on a malformed number, and Add throws if the file holds a key
            // twice.
            int value = int.Parse(elementTokens[1]);
            integers.Add(key, value);
        }

        floats = new Dictionary<string, float>();

        content2 = ExtractElements(content, "<float>", "</float>");

        foreach (String element in content2)
        {
            String[] elementTokens = element.Split(':');

            if (elementTokens.Length <= 1) continue;

            String key = elementTokens[0];
            // Parses with the current culture, matching the plain ToString used in Save.
            float value = float.Parse(elementTokens[1]);
            floats.Add(key, value);
        }

        strings = new Dictionary<string, string>();

        content2 = ExtractElements(content, "<string>", "</string>");

        foreach (String element in content2)
        {
            String[] elementTokens = element.Split(':');

            if (elementTokens.Length <= 1) continue;

            String key = elementTokens[0];
            // Only the text between the first and second ':' is kept, so a string containing ':'
            // is truncated there. A '#' inside a string splits it into a separate entry.
            String value = elementTokens[1];
            strings.Add(key, value);
        }

        return content;
    }

    /// <summary>
    /// The Set methods change only memory; nothing reaches disk until Save.
    /// </summary>
    public static void SetInt(string key, int value)
    {
        PrepareDictionaries();
        integers[key] = value;
    }
    public static void SetFloat(string key, float value)
    {
        PrepareDictionaries();
        floats[key] = value;
    }
    public static void SetString(string key, string value)
    {
        PrepareDictionaries();
        strings[key] = value;
    }

    public static int GetInt(string key)
    {
        PrepareDictionaries();
        if (integers.ContainsKey(key))
        {
            return integers[key];
        }
        else
        {
            // A missing key is inserted with the default value, so after this read HasKey reports
            // it and the next Save writes it.
            integers.Add(key, 0);
            return integers[key];
        }
    }
    public static int GetInt(string key, int value)
    {
        PrepareDictionaries();
        if (integers.ContainsKey(key))
        {
            return integers[key];
        }
        else
        {
            integers.Add(key, value);
            return integers[key];
        }
    }

    public static float GetFloat(string key)
    {
        PrepareDictionaries();
        if (floats.ContainsKey(key))
        {
            return floats[key];
        }
        else
        {
            floats.Add(key, 0);
            return floats[key];
        }
    }
    public static float GetFloat(string key, float value)
    {
        PrepareDictionaries();
        if (floats.ContainsKey(key))
        {
            return floats[key];
        }
        else
        {
            floats.Add(key, value);
            return floats[key];
        }
    }

    public static string GetString(string key)
    {
        PrepareDictionaries();
        if (strings.ContainsKey(key))
        {
            return strings[key];
        }
        else
        {
            strings.Add(key, String.Empty);
            return strings[key];
        }
    }
    public static string GetString(string key, string value)
    {
        PrepareDictionaries();
        if (strings.ContainsKey(key))
        {
            return strings[key];
        }
        else
        {
            strings.Add(key, value);
            return strings[key];
        }
    }

    /// <summary>
    /// Searches all three types, so a key stored under any of them counts.
    /// </summary>
    public static bool HasKey(string key)
    {
        PrepareDictionaries();
        return strings.ContainsKey(key) || integers.ContainsKey(key) || floats.ContainsKey(key);
    }

    /// <summary>
    /// Removes the key from the first dictionary holding it, in the order int, float, string. If
    /// none holds it, throws KeyNotFoundException.
    /// </summary>
    public static void DeleteKey(string key)
    {
        PrepareDictionaries();
        if (integers.ContainsKey(key))
        {
            integers.Remove(key);
        }
        else if (floats.ContainsKey(key))
        {
            floats.Remove(key);
        }
        else if (strings.ContainsKey(key))
        {
            strings.Remove(key);
        }
        else
        {
            throw new KeyNotFoundException();
        }
    }

    /// <summary>
    /// Clears memory only. Because integers is then non-null, the file is never read again, and it
    /// is overwritten on the next Save.
    /// </summary>
    public static void DeleteAll()
    {
        integers = new Dictionary<string, int>();
        floats = new Dictionary<string, float>();
        strings = new Dictionary<string, string>();
    }

    /// <summary>
    /// Must follow some other call that loaded the dictionaries, since it enumerates integers,
    /// floats and strings directly. The text is written plain and then encoded in a second pass.
    /// </summary>
    public static void Save()
    {
        StreamWriter file = new StreamWriter(saveFilePath);
        file.Write("<int>");
        int elementsLeft = 0;

        elementsLeft = 0;

        foreach (KeyValuePair<string, int> x in integers)
        {

            file.Write(x.Key + ":" + x.Value.ToString());
            elementsLeft++;

            // A '#' is written between entries but not after the last one. For example, a = 1 and
            // b = 2 give "<int>a:1#b:2</int>".
            if (elementsLeft < integers.Count)
            {
                file.Write("#");
            }

        }
        file.Write("</int>");

        file.Write("<float>");

        elementsLeft = 0;

        foreach (KeyValuePair<string, float> x in floats)
        {
            file.Write(x.Key + ":" + x.Value.ToString());
            elementsLeft++;

            if (elementsLeft < floats.Count)
            {
                file.Write("#");
            }
        }
        file.Write("</float>");

        file.Write("<string>");
        elementsLeft = 0;
        foreach (KeyValuePair<string, string> x in strings)
        {
            file.Write(x.Key + ":" + x.Value);
            elementsLeft++;
            if (elementsLeft < strings.Count)
            {
                file.Write("#");
            }
        }
        file.Write("</string>");

        file.Close();

        Encode();
    }

    /// <summary>
    /// Reads back the plain text Save just wrote and converts it to ASCII bytes, so non-ASCII
    /// characters become '?'. It XORs each byte with the cycled secret and overwrites the file. XOR
    /// with the same key reverses itself, which is why Decode repeats this loop.
    /// </summary>
    public static void Encode()
    {
        StreamReader reader = File.OpenText(saveFilePath);
        String content = reader.ReadToEnd();
        reader.Close();

        byte[] contentBytes = Encoding.ASCII.GetBytes(content);

        for (int i = 0; i < contentBytes.Length; ++i)
        {
            contentBytes[i] = (byte)(contentBytes[i] ^ secret[i % secret.Length]);
        }

        //This will always write out the file, whether or not it exists
        FileStream binaryFile = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write);
        binaryFile.Write(contentBytes, 0, contentBytes.Length);
        binaryFile.Close();
    }

    /// <summary>
    /// Reads the raw file. An empty file or one already starting with "&lt;int&gt;" is left as it
    /// is. Otherwise it XORs the bytes back and rewrites the file as plain text, which stays on
    /// disk until the next Save encodes it.
    /// </summary>
    public static void Decode()
    {

        FileStream binaryFile = new FileStream(saveFilePath, FileMode.Open);
        byte[] contentBytes = new byte[binaryFile.Length];

        binaryFile.Read(contentBytes, 0, (int)binaryFile.Length);
        binaryFile.Close();

        if (contentBytes.Length == 0)
        {
            return;
        }

        if (contentBytes[0] == '<' &&
            contentBytes[1] == 'i' &&
            contentBytes[2] == 'n' &&
            contentBytes[3] == 't' &&
            contentBytes[4] == '>')
        {
            return;
        }
        for (int i = 0; i < contentBytes.Length; ++i)
        {
            contentBytes[i] = (byte)(contentBytes[i] ^ secret[i % secret.Length]);
        }

        ASCIIEncoding encoding = new ASCIIEncoding();

        //This will always write out the file, whether or not it exists
        String decodedString = encoding.GetString(contentBytes);
        StreamWriter resultFile = new StreamWriter(saveFilePath);
        resultFile.Write(decodedString);
        resultFile.Close();
    }
}
