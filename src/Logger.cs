/*
 * Appends each message as one line to ooo.txt in the data folder.
 */
using System.IO;
using UnityEngine;

public static class Logger
{
    public static void Log(string s)
    {
        File.AppendAllText(Application.dataPath + "/ooo.txt", s + System.Environment.NewLine);
    }

}
