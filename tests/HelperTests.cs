/*
 * Checks two helpers against real outside work: the audio request against a local server, and the
 * process runner against a shell script that copies one line of its input to a file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : SceneTest
{
    [Fact]
    public void GetAudioAsyncReturnsTheClipOfWhatWasServed()
    {
        string served = TempFolder();
        // Byte values wrap at 256, giving 0 to 255 three times and then 0 to 231, so the
        // comparison covers length and order.
        var sound = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(Path.Combine(served, "awoo.wav"), sound);
        string url = Serve(served) + "awoo.wav";
        Start();
        var clip = ValvanixRequest.GetAudioAsync(url, AudioType.WAV);
        // Each check runs a frame, so anything the request waits on in the player loop can
        // advance.
        WaitFor(() =>
        {
            Frames(1);
            return clip.IsCompleted;
        });
        Assert.Equal(sound, clip.Result.data);

        clip = ValvanixRequest.GetAudioAsync(url + ".missing", AudioType.WAV);
        WaitFor(() =>
        {
            Frames(1);
            return clip.IsCompleted;
        });
        // A file the server lacks ends in a completed task with a null clip, not a faulted one.
        Assert.Null(clip.Result);
    }

    [Fact]
    public void CreateProcessStartsTheProgramWithItsInputRedirectedAndWaitsForItsExit()
    {
        string script = Path.Combine(TempFolder(), "helper.sh");
        File.WriteAllText(script, "#!/bin/sh\nread line\necho \"$line\" > \"$0.out\"\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        // The item's async void start tells its context when it has seen the program exit.
        var context = new ExitContext();
        System.Threading.SynchronizationContext.SetSynchronizationContext(context);
        ProcessRunner.CreateProcess("helper", script);
        // The async void start captured the context when it began, so clearing it here affects
        // only later code on this thread.
        System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        var helper = ProcessRunner.myProcessesList.Last();
        Assert.Equal("helper", helper.name);
        helper.SendResponse("awoo");
        // The script writes what it read to its own path plus .out, so awoo and a newline there
        // show the response reached its standard input.
        WaitFor(() => File.Exists(script + ".out") && File.ReadAllText(script + ".out") == "awoo\n");
        WaitFor(() => context.Ended);
    }

    /// <summary>
    /// The async void method builder calls OperationCompleted on the context it captured once that
    /// method ends; Post keeps the base behaviour of queuing to the thread pool.
    /// </summary>
    class ExitContext : System.Threading.SynchronizationContext
    {
        public bool Ended;
        public override void OperationCompleted() => Ended = true;
    }
}
