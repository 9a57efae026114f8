// Stands in for Photon PUN classic's PhotonNetwork: one process and no server. Connecting only marks the client connected,
// a created room holds this player alone, and a random join finds no other player's room.
using System;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    private static bool _connected;
    private static bool _offlineMode;

    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;
    public static bool isMessageQueueRunning = true;
    public static AuthenticationValues AuthValues;

    public static readonly PhotonPlayer player = new PhotonPlayer(1);

    public static Room room { get; private set; }

    /// <summary>In offline mode the client counts as connected, without a server.</summary>
    public static bool offlineMode
    {
        get { return _offlineMode; }
        set
        {
            if (value == _offlineMode) return;
            _offlineMode = value;
            room = null;
        }
    }

    public static bool connected => _connected || _offlineMode;

    /// <summary>Seconds on the shared clock; in one process that is this process's game time.</summary>
    public static double time => UnityEngine.Time.time;

    public static bool ConnectUsingSettings(string gameVersion)
    {
        _connected = true;
        return true;
    }

    public static void Disconnect()
    {
        _connected = false;
        room = null;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null) return false;
        room = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions);
        return true;
    }

    /// <summary>Sends the join request; with no other player in this process no room matches, so none is joined.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        return connected && room == null;
    }
}

public class PhotonPlayer
{
    public PhotonPlayer(int id) { ID = id; }

    public int ID { get; private set; }
}

public class AuthenticationValues
{
    public string UserId { get; set; }
}

public class Room
{
    public Room(string name, RoomOptions options)
    {
        Name = name;
        IsVisible = options == null || options.IsVisible;
    }

    public string Name { get; private set; }

    public bool IsVisible { get; set; }
}

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    public Hashtable CustomRoomProperties { get; set; }
    public string[] CustomRoomPropertiesForLobby { get; set; }
}

public enum LobbyType { Default, SqlLobby }

public class TypedLobby
{
    public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }

    public string Name { get; private set; }
    public LobbyType Type { get; private set; }
}

public enum MatchmakingMode { FillRoom }

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's key/value table for custom properties.</summary>
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
    }
}
