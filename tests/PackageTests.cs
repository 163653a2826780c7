/*
 * Builds packages on disk or serves them from a local server, then drives the settings form, the
 * character switch and the update window through private fields and simulated clicks, checking
 * files and labels afterward. MakePackage is the shared fixture: it writes the meta line the
 * listing parses and, for character type 1, a model asset made of two length prefixes, a Unicode
 * header and a serialized model. Server addresses reach the code under test through environment
 * variables. The update test works in a fresh temporary working directory, where its relative
 * Version.txt and CoreUpdater.exe files land.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using DesktopAwoo.Utils;
using FentaVo;
using Live2D.Cubism.Framework.Json;
using Xunit;
using Application = UnityEngine.Application;

public class PackageTests : SceneTest
{
    /// <summary>A package's meta file and folder; a character package holds a model file made from the default meta.</summary>
    internal static void MakePackage(string folder, string name, string type)
    {
        Directory.CreateDirectory(Path.Combine(folder, name));
        // Seven '>'-separated fields: name, version, a third field, type, description, an empty
        // sixth field and a page link. In the catalogue line below, the sixth slot holds the zip's
        // address. Type 0 lists as [Function] and type 1 as [Character].
        File.WriteAllText(Path.Combine(folder, name + ".meta"), $"{name}>1.0>Someone>{type}>A {name}>>https://example.org/{name}");
        if (type != "1") return;
        // Copies the handler's default meta, so replacing Name leaves that default untouched.
        var meta = new Dictionary<string, string>(new CharacterHandler().DefualtMeta) { ["Name"] = name };
        var header = Encoding.Unicode.GetBytes(DictionarySerializer.ToString(meta));
        var model = new MemoryStream();
        // Thirty parameter ids, Param0 to Param29, and drawable names taken from the meta's
        // non-empty values, so each of those values names a drawable in the model.
        new BinaryFormatter().Serialize(model, new ChibiModel3
        {
            ParameterIds = Enumerable.Range(0, 30).Select(i => "Param" + i).ToArray(),
            DrawableNames = meta.Values.Where(v => v != "").ToArray()
        });
        // Layout: 4-byte header length, 4-byte model length, the header, then the model. A
        // 200-byte header, for example, puts the model at offset 8 + 200 = 208.
        File.WriteAllBytes(Path.Combine(folder, name, name + ".asset"),
            BitConverter.GetBytes(header.Length).Concat(BitConverter.GetBytes((int)model.Length)).Concat(header).Concat(model.ToArray()).ToArray());
    }

    /// <summary>
    /// Row names are read from the form's private label array, in the order the form shows them.
    /// </summary>
    static string[] Listed(Startup.SettingsForm form) => Get<Label[]>(form, "lbl_PackagesNameList").Select(l => l.Text).ToArray();

    [Fact]
    public void InstalledListsEachPackageAndRemoveDeletesIt()
    {
        MakePackage(Packages.Folder, "Tool", "0");
        var form = new Startup.SettingsForm();
        Assert.Equal(new[] { "Tool" }, Listed(form));
        Assert.Equal("[V1.0] [Function] A Tool", Get<Label[]>(form, "lbl_PackagesInfoList")[0].Text);
        // In the installed list, the first row's btn_Install removes that package; afterwards
        // neither its meta file nor its folder remains.
        Click(Get<Button[]>(form, "btn_Install")[0]);
        Assert.Empty(Listed(form));
        Assert.False(File.Exists(Packages.Folder + "/Tool.meta") || Directory.Exists(Packages.Folder + "/Tool"));
    }

    [Fact]
    public void BrowseListsTheCatalogueAndInstallPutsThePackageUnderPackages()
    {
        string served = TempFolder(), built = TempFolder();
        MakePackage(built, "Wolf", "1");
        ZipFile.CreateFromDirectory(built, Path.Combine(served, "Wolf.zip"));
        string url = Serve(served);
        // The first address points at a file the server lacks, so the browser reports a failed
        // load. Messages are pumped while waiting, so work queued on this thread's message loop
        // can update the label.
        Environment.SetEnvironmentVariable("MASCOT_PACKAGES_URL", url + "Missing");
        var form = new Startup.SettingsForm();
        Click(Get<Label>(form, "lbl_PackagesBrowser"));
        WaitFor(() => Get<Label>(form, "lbl_IsLoading").Text == "Could not load", pumpMessages: true);

        // The next open fetches it again: a catalogue that ends with its separator.
        File.WriteAllText(Path.Combine(served, "Catalogue"), $"Wolf>1.0>Someone>1>A Wolf>{url}Wolf.zip>https://example.org/Wolf<");
        Environment.SetEnvironmentVariable("MASCOT_PACKAGES_URL", url + "Catalogue");
        Click(Get<Label>(form, "lbl_PackagesBrowser"));
        WaitFor(() => Get<Label>(form, "lbl_IsLoading").Text == "", pumpMessages: true);
        Assert.Equal(new[] { "Wolf" }, Listed(form));
        Assert.Equal("[V1.0] [Character] A Wolf", Get<Label[]>(form, "lbl_PackagesInfoList")[0].Text);
        Click(Get<Button[]>(form, "btn_Install")[0]);
        // The zip holds the built folder's contents, so installing leaves Wolf's meta and its
        // Wolf/Wolf.asset under Packages as MakePackage laid them out.
        Assert.True(File.Exists(Packages.Folder + "/Wolf/Wolf.asset"));
        // Back in the installed view, the freshly installed package is listed.
        Click(Get<Label>(form, "lbl_PackagesInstalled"));
        Assert.Equal(new[] { "Wolf" }, Listed(form));
    }

    [Fact]
    public void ChoosingACharacterLoadsItsModelAndMomijiGoesBack()
    {
        MakePackage(Packages.Folder, "Wolf", "1");
        var look = Start().Brick.cubicParameter;
        var handler = CharacterHandler.Instance;
        var form = new Startup.SettingsForm();
        var characters = Get<ComboBox>(form, "cb_Character");
        // The built-in character comes first, then each installed character package.
        Assert.Equal(new[] { "Momiji", "Wolf" }, characters.Items.Cast<object>().Select(i => i.ToString()));

        characters.SelectedIndex = 1;
        Frames(1);
        // CurrentIndex counts only installed characters, so combo entry 1, the first package, is
        // index 0.
        Assert.Equal(0, handler.CurrentIndex);
        Assert.Same(handler.ExternalModel.gameObject, look.model.gameObject);
        // The face renderer sits two levels below the model root, so its grandparent shows which
        // model the look's renderers were bound to.
        Assert.Same(handler.ExternalModel, look.r_Face.transform.parent.parent);
        Assert.False(handler.DefualtModel.gameObject.activeSelf);

        characters.SelectedIndex = 0;
        Frames(1);
        // Going back rebinds the look to the default model and reactivates it within one frame.
        Assert.Same(handler.DefualtModel, look.model.transform);
        Assert.Same(handler.DefualtModel, look.r_Face.transform.parent.parent);
        Assert.True(handler.DefualtModel.gameObject.activeSelf);
    }

    [Fact]
    public void CheckUpdatesComparesTheVersionAndStartsTheUpdater()
    {
        string served = TempFolder();
        File.WriteAllText(Path.Combine(served, "Version.txt"), "2.0\nnotes");
        string url = Serve(served);
        Environment.SetEnvironmentVariable("MASCOT_VERSION_URL", url + "Version.txt");
        Environment.CurrentDirectory = TempFolder();
        // A local version equal to the served 2.0 is not older, so no update is offered and the
        // updater is not needed yet.
        Assert.Equal("No new updates :3", Check("2.0"));

        // The fake updater is a shell script that creates a file named updated, so its launch
        // shows up on disk.
        File.WriteAllText("CoreUpdater.exe", "#!/bin/sh\ntouch updated\n");
        System.Diagnostics.Process.Start("chmod", "+x CoreUpdater.exe").WaitForExit();
        // An error status or no server: no version to compare, so no update.
        foreach (var failing in new[] { url + "Missing.txt", "http://127.0.0.1:1/Version.txt" })
        {
            Environment.SetEnvironmentVariable("MASCOT_VERSION_URL", failing);
            Assert.Equal("Could not check for updates", Check("1.0"));
        }
        // Neither failure started the updater.
        Assert.False(File.Exists("updated"));
        Environment.SetEnvironmentVariable("MASCOT_VERSION_URL", url + "Version.txt");
        bool ended = false;
        Action quit = () => ended = true;
        Application.quitting += quit;
        // Local 1.0 is older than the served 2.0, so the check starts the updater and the
        // application quits; the wait needs both.
        Check("1.0");
        WaitFor(() => ended && File.Exists("updated"));
        // Unhooked so later quits in the same process don't write to this test's local.
        Application.quitting -= quit;

        File.Delete("CoreUpdater.exe");
        File.Delete("updated");
        // With the updater gone, a newer version gives this message instead of a launch.
        Assert.Equal("Auto update not found", Check("1.0"));
    }

    /// <summary>Check Updates with this local version; the update window's text once it is done.</summary>
    static string Check(string version)
    {
        File.WriteAllText("Version.txt", version);
        // The form begins its check when it is built, since nothing else is called; using disposes
        // it after the label is read.
        using (var form = new UpdatePrompt.UpdateForm())
        {
            var label = Get<Label>(form, "label");
            try
            {
                // The wait also ends once the updater has run, for the path where the label may
                // keep its checking text.
                WaitFor(() => label.Text != "Checking Updates..." || File.Exists("updated"), pumpMessages: true);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // After "Auto update not found" the page can't be opened: Mono can't start a browser.
            }
            return label.Text;
        }
    }

    [Fact]
    public void MetaWithTooFewFieldsABrokenModelFileAndOtherDataInAModelFileThrow()
    {
        Directory.CreateDirectory(Packages.Folder);
        File.WriteAllText(Packages.Folder + "/Bad.meta", "Bad>1.0>Someone");
        // The meta line has three fields where the listing reads more, so loading throws an index
        // error instead of skipping the file.
        Assert.Throws<IndexOutOfRangeException>(() => Packages.Load());
        var broken = Path.GetTempFileName();
        // Prefixes claim a 100-byte header and a 4-byte model, which needs 8 + 100 + 4 = 112
        // bytes, but the file holds only 10.
        File.WriteAllBytes(broken, new byte[] { 100, 0, 0, 0, 4, 0, 0, 0, 1, 2 });
        Assert.Throws<ArgumentException>(() => new ExternalModelEntry { AssetPath = broken }.LoadMeta());
        // Data of any type but the model's is not read.
        var other = new MemoryStream();
        new BinaryFormatter().Serialize(other, new System.Collections.ArrayList { "Param0" });
        // A header length of 0 puts the serialized list right after the 8 prefix bytes, so only
        // its type differs from a valid model file.
        File.WriteAllBytes(broken, BitConverter.GetBytes(0).Concat(BitConverter.GetBytes((int)other.Length)).Concat(other.ToArray()).ToArray());
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new ExternalModelEntry { AssetPath = broken }.LoadModel());
    }
}
