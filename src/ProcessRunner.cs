/*
 * Starts named child processes with redirected input, output and error, keeps them in a static
 * list, and routes each line a child prints to ReceivedResponse along with the process name. Input
 * goes back through SendResponse, which writes a line to every listed process with that name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

public static class ProcessRunner
{
    public static List<ProcessItem> myProcessesList = new List<ProcessItem>();

    [Serializable]
    public class ProcessItem
    {
        public string name;
        public Process process;
        public Action<string, string> ReceiveResponseEvent;
        /// <summary>
        /// Async void: the code up to the await runs synchronously, so the process has already
        /// started when CreateProcess adds the item, and waiting for exit runs on the thread pool
        /// so the caller is not blocked.
        /// </summary>
        public async void StartProcess(string path)
        {
        process = new Process();
        ProcessStartInfo StartInfo = new ProcessStartInfo
        {
            RedirectStandardOutput = true,
            RedirectStandardInput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            FileName = path
        };

            process.StartInfo = StartInfo;
            process.Start();

            // The handler is attached before BeginOutputReadLine starts the line-by-line reads; it
            // is called on a pool thread and, at end of stream, with null Data.
            process.OutputDataReceived += OnOutputDataReceived;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            await Task.Run(() =>
            {
                process.WaitForExit();
            });

            return;
    }

        private void OnOutputDataReceived(System.Object sendingProcess, DataReceivedEventArgs outLine)
        {
            ReceiveResponseEvent(this.name, outLine.Data);
        }
        public void SendResponse(string val)
        {
            process.StandardInput.WriteLine(val);
        }



    }

    public static void CreateProcess(string name, string path)
    {
        var newProcess = new ProcessItem();

        newProcess.name = name;
        newProcess.ReceiveResponseEvent = ReceivedResponse;
        

         newProcess.StartProcess(path);

        myProcessesList.Add(newProcess);

    }
    static void ReceivedResponse(string processName, string response)
    {
        
    }

    static void SendResponse(string processName, string toSend)
    {
        foreach (var i in myProcessesList)
        {
            if (i.name == processName)
                i.SendResponse(toSend);
        }
    }
}
