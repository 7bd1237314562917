/*
 * Persists player settings as XML of SettingsData in a file under Application.persistentDataPath.
 * When Load yields data, Awake stores it, sets DataLoaded and raises dataLoadedEvent once.
 * Handlers subscribed after that miss the event. If the file is missing or can't be read, defaults
 * are created, written back through Save and returned.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;



[Serializable]
public class SettingsData
{
    public int Version;
    public int languageValue = 0;
    public float mouseSensitivity = 1;
    public int graphicsPreset = 5;
    public float FovModifier = 6.0f;
    public bool vsync = true;
    public int targetFPS = 90;
    public float MasterVolume = 0.7f;
}

public class Settings : MonoBehaviour
{
    private bool _dataLoaded = false;
    public bool DataLoaded
    {
        get
        {
            return _dataLoaded;
        }
        protected set
        {
            _dataLoaded = value;
        }
    }

    public SettingsData data;

    public delegate void DataLoadedHandler(SettingsData sd);
    public event DataLoadedHandler dataLoadedEvent;

    const string FILENAME = "/SteamCloud_Lotus.config";

    void Awake()
    {
        // Load runs twice here, so the file is read again to get the stored value.
        if (Load() != null)
        {
            data = Load();
            DataLoaded = true;
            dataLoadedEvent?.Invoke(data);
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    #region Saving & Loading

    // Settings
    public void Save()
    {
        XmlSerializer xml = new XmlSerializer(typeof(SettingsData));

        // FileMode.Create truncates an existing file, so each Save rewrites the whole document
        // from data.
        using (FileStream stream = new FileStream(Application.persistentDataPath + FILENAME, FileMode.Create))
        {
            xml.Serialize(stream, data);
            stream.Close();
        }
    }
    public SettingsData Load()
    {
        if (File.Exists(Application.persistentDataPath + FILENAME))
        {
            XmlSerializer xml = new XmlSerializer(typeof(SettingsData));

            using (FileStream stream = new FileStream(Application.persistentDataPath + FILENAME, FileMode.Open))
            {
                try
                {
                    // With DTD processing prohibited and no resolver, a DTD in the file makes the
                    // read throw, and the catch below falls back to defaults.
                    XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    var deser = xml.Deserialize(XmlReader.Create(stream, readerSettings)) as SettingsData;
                    stream.Close();
                    return deser;
                }
                catch (Exception)
                {
                    stream.Close();
                    // This also replaces the shared data field, so any in-memory values are
                    // overwritten by defaults before they are saved.
                    data = new SettingsData();
                    Save();
                    return data;
                }
            }
        }
        else
        {
            data = new SettingsData();
            Save();
            return data;
        }
    }

    #endregion
}
