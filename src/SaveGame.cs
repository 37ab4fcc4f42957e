using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Writes one object as XML to a file in Application.persistentDataPath and reads it back.
/// </summary>
public class SaveGame<T> where T : class, new()
{
    private T data;
    private string path;

    public SaveGame(T data)
        : this(data, ApplicationModel.SAVE_FILE_NAME)
    {
    }

    public SaveGame(T data, string name)
    {
        this.data = data;
        path = Path.Combine(Application.persistentDataPath, name);
    }

    /// <summary>
    /// Writes the object given, or the one Load returned. Failures are only logged.
    /// </summary>
    public void Save()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(stream, data);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Save failed " + e.Message);
        }
    }

    /// <summary>
    /// A missing or unreadable file gives a new T. The result is kept, so a later Save writes it.
    /// </summary>
    public T Load()
    {
        data = null;
        if (File.Exists(path))
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    data = serializer.Deserialize(stream) as T;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Load failed " + e.Message);
            }
        }
        if (data == null)
            data = new T();
        return data;
    }
}
