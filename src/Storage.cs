/*
 * Loads a serialized Settings object from a file beside the application's data folder when the
 * component wakes, and writes it back on request. One instance is kept across scene loads.
 * Instance finds an existing component or creates one, and Awake destroys any duplicates. Awake
 * builds the file path and then calls Load, so Settings is filled before other code reads it.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Thin storage layer to persist files on the system disk.
/// </summary>
public class Storage : MonoBehaviour
{
    public Settings Settings;

    private const string FolderName = "ObreVio.app";
    private const string FileName = "info.dat";

    private static Storage instance;

    private string fullFileName;

    private BinaryFormatter binaryFormatter = new BinaryFormatter();

    public static Storage Instance
    {
        get
        {
            // ReferenceEquals tests for a true null reference and skips Unity's overloaded
            // equality. A component that was destroyed but is still referenced therefore does not
            // trigger a new lookup.
            if (ReferenceEquals(instance, null))
            {
                instance = GameObject.FindObjectOfType<Storage>();

                if (instance == null)
                {
                    // AddComponent runs Awake straight away, so the new instance has already
                    // loaded its settings when the getter returns it.
                    instance = new GameObject("Storage").AddComponent<Storage>();
                }
            }

            return instance;
        }
    }

    private void Awake()
    {
        // Resolve duplicates
        if (instance != null && instance != this)
        {
            // The whole game object of the extra copy is destroyed. Returning here keeps it from
            // overwriting instance or loading the file again.
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Create directory if it doesn't exist
        fullFileName = Path.Combine(new DirectoryInfo(Application.dataPath).Parent.ToString(), FolderName);
        // CreateDirectory does nothing if the folder already exists.
        Directory.CreateDirectory(fullFileName);
        Trace.Log(TracingOptions.Steam, "Storage location: {0}", fullFileName);

        fullFileName = Path.Combine(fullFileName, FileName);
        Trace.Log(TracingOptions.Steam, "Storage file: {0}", fullFileName);

        Load();
    }

    public void Save()
    {
        Trace.Log(TracingOptions.Steam, "Saving settings.");

        // FileMode.Create truncates any existing file, so each save replaces the previous content
        // completely.
        using (FileStream stream = File.Open(fullFileName, FileMode.Create))
        {
            this.binaryFormatter.Serialize(stream, this.Settings);
        }
    }

    public void Load()
    {
        Trace.Log(TracingOptions.Steam, "Loading settings.");

        if (File.Exists(fullFileName))
        {
            using (FileStream stream = File.Open(fullFileName, FileMode.OpenOrCreate))
            {
                this.Settings = (Settings)binaryFormatter.Deserialize(stream);
            }
        }
        else
        {
            // If no file exists yet, default settings are used and nothing is written until Save
            // is called.
            this.Settings = new Settings();
        }
    }
}
