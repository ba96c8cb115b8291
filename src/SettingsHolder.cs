/*
 * Player settings persisted as UTF-16 XML in settings.xml under Application.persistentDataPath.
 * When the file is absent, Load returns the constructor defaults: full volume and 1920x1080
 * fullscreen. Otherwise XmlSerializer fills a new instance, so elements missing from the file keep
 * those defaults.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public class SettingsHolder
{
    public float Master;
    public float Music;
    public float SFX;
    public float Voice;

    public int resWidth;
    public int resHeight;

    public bool fullscreen;

    public bool lowerParticles;
    public bool subs;

    public SettingsHolder()
    {
        Master = 1;
        Music = 1;
        SFX = 1;
        Voice = 1;
        resWidth = 1920;
        resHeight = 1080;
        fullscreen = true;
        lowerParticles = false;
        subs = false;
    }

    public void Save()
    {
        Save(Path.Combine(Application.persistentDataPath, "settings.xml"));
    }

    private void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(SettingsHolder));
        var encoding = Encoding.GetEncoding("UTF-16");
        // FileMode.Create replaces any existing file.
        using (var stream = new StreamWriter(new FileStream(path, FileMode.Create), encoding))
        {
            serializer.Serialize(stream,this);
        }
    }

    public static SettingsHolder Load()
    {
        string path = Path.Combine(Application.persistentDataPath, "settings.xml");

        if (File.Exists(path))
        {
            var serializer = new XmlSerializer(typeof(SettingsHolder));
            var readerSettings = new XmlReaderSettings();
            // DTDs are ignored and no resolver is set, so external entities in the file are not
            // fetched; a malformed file makes Deserialize throw, and Load does not catch it.
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;
            using (var stream = new FileStream(path, FileMode.Open))
            using (var reader = XmlReader.Create(stream, readerSettings))
            {
                return serializer.Deserialize(reader) as SettingsHolder;
            }
        }
        else
        {
            return new SettingsHolder();
        }
    }
}
