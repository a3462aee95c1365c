using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example as the README does, in a device folder of its own, feeds it commands and
/// gives back all it printed.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory("box-test").FullName;

    public string Run(int scene, string commands, string proxy = null)
    {
        return Start("Example.dll", scene.ToString(), commands, proxy).StandardOutput.ReadToEnd();
    }

    public Process Start(string program, string argument, string input = null, string proxy = null)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program) + " " + argument)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Data;
        if (proxy != null)
            info.Environment["http_proxy"] = proxy;
        Process process = Process.Start(info);
        if (input != null)
        {
            process.StandardInput.Write(input.Replace("; ", "\n") + "\n");
            process.StandardInput.Close();
        }
        return process;
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Runs the game with the stand-in analytics server behind the proxy setting; gives back the events it received.</summary>
    public string[] Served(string commands, out string output)
    {
        int port = FreePort();
        using Process server = Start("AnalyticsServer.dll", port.ToString());
        Assert.StartsWith("listening", server.StandardOutput.ReadLine());
        output = Run(0, commands, "http://127.0.0.1:" + port);
        server.Kill();
        return server.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>The events left in the analytics buffer file, read with the game's own reader.</summary>
    public static string[] Buffered(string data)
    {
        Type buffer = typeof(BrasaBex.Buffer);
        var reader = new BrasaBex.EncryptedLocalReader(Path.Combine(data, "ga_buffer.dat"),
            (string)buffer.GetField("encryptionkey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null),
            (byte[])buffer.GetField("encryptioniv", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        var lines = new List<string>();
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            lines.Add(line);
        reader.Close();
        return lines.ToArray();
    }

    public void Dispose()
    {
        Directory.Delete(Data, true);
    }
}
