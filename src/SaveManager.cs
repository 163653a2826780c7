/*
 * Saves and loads FentaVo.UserData.values as a BinaryFormatter file named User.data in the
 * application data folder. Save ignores every error; Load replaces the values from the file and,
 * if opening or reading fails for any reason, calls Save so the current values are written out
 * instead.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SaveManager
{

    public static void Save()
    {
        try
        {
            String path = Application.dataPath + "\\User.data";
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(path);
            bf.Serialize(file, FentaVo.UserData.values);
            file.Close();
        }
        catch
        {
        }
    }
    public static void Load()
    {
        try
        {
            String path = Application.dataPath + "\\User.data";
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(path, FileMode.Open))
            {
                FentaVo.UserData.values = (SaveManager.Values)bf.Deserialize(file);
            }
        }
        catch
        {
            SaveManager.Save();
        }
    }

    [Serializable]
    public class Values
    {
        public Dictionary<String, Values.CharacterData> datas;
        [Serializable]
        public class CharacterData
        {
            public String Name;
            public float Love;
        }
    }

}
