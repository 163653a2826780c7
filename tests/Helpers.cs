using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FentaVo;
using UnityEngine;
using Application = UnityEngine.Application;

/// <summary>
/// Each test starts from the default settings, no saved data and no packages, with the scene
/// built by the start's own code.
/// </summary>
public class SceneTest
{
    static readonly string Defaults = Path.GetTempFileName();

    static SceneTest()
    {
        q.Save();
        File.Copy(Application.dataPath + "/Settings.data", Defaults, true);
    }

    public SceneTest()
    {
        File.Copy(Defaults, Application.dataPath + "/Settings.data", true);
        q.Load();
        foreach (var file in new[] { "Settings.data", "User.data" }) File.Delete(Application.dataPath + "/" + file);
        if (Directory.Exists(Application.dataPath + "/Packages")) Directory.Delete(Application.dataPath + "/Packages", true);
        t.values.datas.Clear();
    }

    protected static BrickCodeAnimator Start()
    {
        // As on the player's main thread: no test context waits for the scripts' async void calls.
        System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        Scene.Load();
        var brick = Scene.Build();
        Frames(2);
        return brick;
    }

    protected static void Frames(int count, float deltaTime = 1 / 60f)
    {
        for (int i = 0; i < count; i++) Player.Frame(deltaTime);
    }

    /// <summary>Puts the real cursor over a world point of the scene.</summary>
    protected static void Point(float x, float y)
    {
        var desktop = MonitorMapper.WorldToMonitorPosition(new Vector3(x, y));
        Cursor.Position = new System.Drawing.Point((int)desktop.x, (int)desktop.y);
    }

    protected static void Point(Transform part) => Point(part.position.x, part.position.y);
}
