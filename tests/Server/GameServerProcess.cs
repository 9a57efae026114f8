/*
 * Starts the game server program with dotnet on a free loopback port and keeps it running until
 * Dispose kills it. The port is found by binding a TcpListener to port 0, reading the port the OS
 * chose, and releasing it for the server. The constructor blocks until the server writes its first
 * line of output, and only then sets Url.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Runs the game server stand-in (stubs/GameServer) as its own program on a free port of 127.0.0.1.
/// </summary>
public sealed class GameServerProcess : IDisposable
{
    private readonly Process _process;

    public string Url { get; }

    public GameServerProcess()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port}")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        });
        // Blocks until the server prints a line, taken as the sign that it is listening; without
        // it, calls could reach the port before anything is bound there.
        _process.StandardOutput.ReadLine();
        Url = "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        // Kills the process and waits for it to exit before its handle is released.
        _process.Kill();
        _process.WaitForExit();
        _process.Dispose();
    }
}
