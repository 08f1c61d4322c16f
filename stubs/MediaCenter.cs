// Stand-in for Windows Media Center: the add-in interfaces, AddInHost, and a Main that plays
// Media Center and the tuner's BDA filter to start an add-in.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Microsoft.MediaCenter.AddIn;
using Microsoft.MediaCenter.Samples.MediaState;
using Microsoft.Win32;

namespace Microsoft.MediaCenter.AddIn
{
    public interface IAddInModule
    {
        void Initialize(IDictionary dictAppInfo, IDictionary dictEntryPoint);
        void Uninitialize();
    }

    public interface IAddInEntryPoint
    {
        void Launch(Hosting.AddInHost host);
    }
}

namespace Microsoft.MediaCenter.Hosting
{
    public class AddInHost
    {
        static void Main(string[] args)
        {
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\EPG").SetValue("currentEpg", Path.GetFullPath(args[0]));
            Trace.Listeners.Add(new ConsoleTraceListener());
            NamedPipeServerStream filter = new NamedPipeServerStream("BDAMapSync");
            new Thread(() =>
            {
                filter.WaitForConnection();
                byte[] id = new byte[2];
                while (filter.Read(id, 0, 2) == 2) Console.WriteLine("BDA filter: service id " + (id[0] | id[1] << 8));
            }).Start();
            IAddInModule addIn = (IAddInModule)Activator.CreateInstance(Type.GetType("ChannelAddIn.MainClass, ChannelAddIn"));
            // This stub passes null for both dictionaries, where Media Center passes the
            // registration data for the application and the entry point.
            addIn.Initialize(null, null);
            new Thread(() => ((IAddInEntryPoint)addIn).Launch(new AddInHost())) { IsBackground = true }.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ');
                MediaState.Raise(words[0], int.Parse(words[1]));
            }
            addIn.Uninitialize();
        }
    }
}
