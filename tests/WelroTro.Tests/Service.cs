using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using WelroTro.Controller;
using Xunit;

namespace WelroTro.Tests
{
    /// <summary>
    /// The service stand-in, started as the README starts it, on the port of the program's
    /// App.config, for the key the program sends and one account.
    /// </summary>
    public sealed class Service : IDisposable
    {
        public const string Login = "jean.martin@exemple.fr";
        public const string Password = "secret";
        // The key the program sends.
        public static readonly string ApiKey = (string)typeof(XMLSoap).GetField("m_ApiKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        public readonly string StorePath = Path.GetFullPath("store.xml");
        private readonly Process m_server;

        public Service()
        {
            File.WriteAllText(StorePath, "<Synchronisation />");
            m_server = Process.Start(new ProcessStartInfo("mono", "SyncServer.exe 8731 \"" + ApiKey + "\" " + Login + " " + Password + " \"" + StorePath + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // It prints a line once it listens.
            m_server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            m_server.Kill();
            m_server.WaitForExit();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<Service>
    {
    }
}
