using System.Runtime.Serialization.Formatters.Binary;//For binary formatter
using System.IO;//for input output operations
using UnityEngine;

public static class SaveLoad
{
    public static SaveFile saveFile;

    /// <summary>
    /// Save this instance.
    /// </summary>
    public static void Save()
    {
        saveFile = SaveFile.current;
        BinaryFormatter bf = new BinaryFormatter();
        //Application.persistentDataPath is a string, so if you wanted you can put that into debug.log if you want to know where save games are located
        using (FileStream file = File.Create(Application.persistentDataPath + "/saveGame.gd")) //you can call it anything you want
            bf.Serialize(file, saveFile);
    }
    /// <summary>
    /// Load this instance.
    /// </summary>
    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/saveGame.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/saveGame.gd", FileMode.Open))
                saveFile = (SaveFile)bf.Deserialize(file);
            SaveFile.current = saveFile;
        }
    }

}
