/*
 * Defines the on-disk save format. SaveContainer is the XML root and holds an array of XmlSaveData
 * entries, and it is written and read with XmlSerializer. The wave types are turned to JSON with
 * JsonUtility elsewhere and kept in XmlSaveData.waves as text.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[Serializable]
public class XmlSaveData
{
    [XmlAttribute("Level name")]
    public string levelName;
    [XmlAttribute("Game mode")]
    public string spGameMode;
    [XmlAttribute("Enemy type")]
    public string enemyType;
    [XmlAttribute("Save time")]
    public DateTime saveTime;
    [XmlAttribute("Span time")]
    public double spanTime;
    [XmlAttribute("Max ai")]
    public int maxAi;
    [XmlAttribute("Kills")]
    public int kills;
    [XmlAttribute("Loadout")]
    public int[] loadout;
    [XmlAttribute("Nade count")]
    public int nadeCount;
    [XmlAttribute("Gun one bullets")]
    public int gunOneBullets;
    [XmlAttribute("Gun one clips")]
    public int gunOneClips;
    [XmlAttribute("Gun two bullets")]
    public int gunTwoBullets;
    [XmlAttribute("Gun two clips")]
    public int gunTwoClips;
    [XmlAttribute("Player pos")]
    public float[] pos;
    public Vector3 playerPos;
    [XmlAttribute("Player health")]
    public int playerHealth;
    [XmlAttribute("Upgrade points")]
    public int upgradePoints;
    [XmlAttribute("Current wave")]
    public int currentWave;
    [XmlAttribute("Waves")]
    public string waves;
    [XmlAttribute("Number of collectible objects to spawn")]
    public int numberOfCollectibleObjectsToSpawn;
    [XmlAttribute("Remaining objects")]
    public int remainingObjects;
    [XmlAttribute("Match time in seconds")]
    public int matchTimeInSeconds;
    [XmlAttribute("Ai to kill")]
    public int aiToKill;
    [XmlAttribute("Kills remaining")]
    public int killRemain;
}

[Serializable]
public class XmlSaveWavesContainer
{
    public XmlSaveWaves[] xsw;

    public XmlSaveWavesContainer()
    {

    }

    public XmlSaveWavesContainer(XmlSaveWaves[] xsw)
    {
        this.xsw = xsw;
    }
}

[Serializable]
public class XmlSaveWaves
{
    public string msg;
    /// <summary>
    /// Each string is a JSON-encoded XmlWaveAi rather than an object.
    /// </summary>
    public string[] Ai;

    public XmlSaveWaves()
    {

    }

    public XmlSaveWaves(string msg, string[] ai)
    {
        this.msg = msg;
        this.Ai = ai;
    }
}

[Serializable]
public class XmlWaveAi
{
    public string prefab;
    /// <summary>
    /// In the first wave this count includes the AI alive when the game was saved.
    /// </summary>
    public int numberToSpawn;

    public XmlWaveAi()
    {

    }

    public XmlWaveAi(string prefab, int numberToSpawn)
    {
        this.prefab = prefab;
        this.numberToSpawn = numberToSpawn;
    }
}

[Serializable]
[XmlRoot("SaveCollections")]
public class SaveContainer
{
    [XmlArray("Saves")]
    [XmlArrayItem("Save")]
    public XmlSaveData[] XmlSaveDatas;

    /// <summary>
    /// Starts with an empty array so that a new container has a valid Length of 0.
    /// </summary>
    public SaveContainer()
    {
        XmlSaveDatas = new XmlSaveData[0];
    }

    public void Awake()
    {
        XmlSaveDatas.Initialize();
    }

    /// <summary>
    /// FileMode.Create replaces any existing file, so each save rewrites the whole list.
    /// </summary>
    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(SaveContainer));
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    /// <summary>
    /// FileMode.Open throws if the file does not exist. With XmlResolver set to null, the reader
    /// does not fetch external resources named in the document.
    /// </summary>
    public static SaveContainer Load(string path)
    {
        var serializer = new XmlSerializer(typeof(SaveContainer));
        using (var stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null })) as SaveContainer;
        }
    }

    /// <summary>
    /// Same as Load, but it parses XML held in a string instead of a file.
    /// </summary>
    public static SaveContainer LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(SaveContainer));
        return serializer.Deserialize(XmlReader.Create(new StringReader(text), new XmlReaderSettings { XmlResolver = null })) as SaveContainer;
    }
}
