// Stand-in for the game's network manager (ZNet in assembly_valheim): plain bodies that print what
// the network does.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ZNet : MonoBehaviour
{
    public static ZNet instance;

    private static string m_serverHost = "";
    private static int m_serverPort;
    private static bool m_isServer = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        instance = this;
        Console.WriteLine(m_serverHost != "" ? $"ZNet: connecting to {m_serverHost}:{m_serverPort}" : "ZNet: started");
    }

    /// <summary>The server's answer to the connection; a password is then asked of the player.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_ClientHandshake(bool needPassword)
    {
        Console.WriteLine($"ZNet: handshake from the server, password needed: {needPassword}");
        if (needPassword) Console.WriteLine("ZNet: password dialog shown");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPasswordEnter(string pwd) => Console.WriteLine($"ZNet: password sent ({pwd.Length} characters)");

    public static void SetServer(bool server, bool openServer, bool publicServer, string serverName, string password, World world)
    {
        m_isServer = server;
        Console.WriteLine($"ZNet: {(server ? "hosting" : "joining")} world {world?.m_name}, open {openServer}, public {publicServer}");
    }

    public static void SetServerHost(string host, int port)
    {
        m_serverHost = host;
        m_serverPort = port;
        m_isServer = false;
    }

    public static void ResetServerHost()
    {
        m_serverHost = "";
        m_serverPort = 0;
    }

    public bool IsServer() => m_isServer;

    /// <summary>
    /// Always false in this stub, whereas the game's ZNet reports whether it runs as a dedicated
    /// server.
    /// </summary>
    public bool IsDedicated() => false;
}
