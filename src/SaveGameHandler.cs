/*
 * Start loads Saves.data from the persistent data folder into saves and builds one SaveSlot per
 * entry under the scroll content. OnLevelWasLoaded rebuilds that list from the in-memory saves
 * whenever LOGIN loads, so entries appended by GameSaver show up without reading the file again.
 */
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;

/// <summary>
/// Loads the save file and lists the saves from newest to oldest.
/// </summary>
public class SaveGameHandler : Singleton<SaveGameHandler>
{
    /// <summary>
    /// GameSaver.SaveGame appends entries to this container and writes it back to the same file.
    /// </summary>
    public SaveContainer saves;
    public Transform RankingScrollRectContent;
    public GameObject saveSlot;

    void Start()
    {
        try
        {
            saves = SaveContainer.Load(System.IO.Path.Combine(Application.persistentDataPath, "Saves.data"));
        }
        catch
        {
            // A missing or unreadable file yields an empty container instead of stopping Start.
            saves = new SaveContainer();
        }
        // Any exception while building slots is swallowed, leaving whatever slots were already
        // made.
        try
        {
            foreach (Transform child in RankingScrollRectContent)
            {
                // Destroy takes effect at frame end, so removing children while iterating them
                // works.
                Destroy(child.gameObject);
            }
            // Counting down shows the newest saves first.
            for (int i = saves.XmlSaveDatas.Length - 1; i != -1; i--)
            {
                var g = Instantiate(saveSlot, Vector3.zero, Quaternion.identity);
                g.transform.SetParent(RankingScrollRectContent.transform);
                g.transform.SetAsLastSibling();
                // The data is set before Feed so that Feed can read it.
                g.GetComponent<SaveSlot>().xsd = saves.XmlSaveDatas[i];
                g.GetComponent<SaveSlot>().Feed();
            }
        }
        catch { }
    }

    /// <summary>
    /// Fills the list again each time LOGIN loads, with no try around it.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "LOGIN")
        {
            foreach (Transform child in RankingScrollRectContent)
            {
                Destroy(child.gameObject);
            }
            for (int i = saves.XmlSaveDatas.Length - 1; i != -1; i--)
            {
                var g = Instantiate(saveSlot, Vector3.zero, Quaternion.identity);
                g.transform.SetParent(RankingScrollRectContent.transform);
                g.transform.SetAsLastSibling();
                g.GetComponent<SaveSlot>().xsd = saves.XmlSaveDatas[i];
                g.GetComponent<SaveSlot>().Feed();
            }
        }
    }
}
