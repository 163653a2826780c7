using System.IO;
using UnityEngine;

public static class Logger
{
    public static void Log(string s)
    {
        File.WriteAllText(Application.dataPath + "/ooo.txt", s);
    }

}
