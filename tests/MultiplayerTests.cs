/*
 * Plays the multiplayer menu and online races against PhotonPeer, which opens rooms, joins this
 * client's room, sends RPCs and instantiates objects as other devices would, while PhotonPeer.Sent
 * keeps this client's outgoing messages as strings such as "rpc SetMap All 2". Checks match those
 * strings by prefix beside what the scene shows. HostRace and GuestTank carry a test from the
 * lobby into a started race with one guest.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The lobby, the room, the ping and the online race start, with PhotonPeer as the other devices.</summary>
public class MultiplayerTests : GameTest
{
    static void Multiplayer()
    {
        Start(energy: 3, tank: 2);
        Click("Play");
        Click("Multiplayer");
    }

    /// <summary>
    /// The room property the lobby reads: rooms with IsStart true are left out of the list.
    /// </summary>
    static Hashtable Started(bool value)
    {
        return new Hashtable { { "IsStart", value } };
    }

    [Fact]
    public void LobbyListsRoomsNotStartedAndJoinsTheSelectedOne()
    {
        Multiplayer();
        PhotonPeer.OpenRoom("Busy", Started(true));
        PhotonPeer host = PhotonPeer.OpenRoom("Racers", Started(false));
        Assert.True(Shown("CreateRoom") && Shown("FindRooms") && !Shown("Single"));
        Click("FindRooms");
        // Of the two rooms only "Racers" is listed, since "Busy" has started.
        Assert.Single(Clones("RoomButton"));
        Assert.Equal("Racers", Text("RoomName"));
        Assert.Equal("1/4", Text("RoomPlayers"));
        // Connect stays off until a room is selected.
        Assert.False(Game.Find<Button>("Connect").interactable);

        Click("RoomButton");
        Assert.True(Game.Find<Button>("Connect").interactable);
        Click("Connect");
        Assert.Equal("Racers", PhotonNetwork.room.name);
        Assert.Same(host.Player, PhotonNetwork.masterClient);
        // Joined as a guest, this client is not shown StartRace.
        Assert.True(Shown("RoomPanel") && !Shown("StartRace"));

        // Map indexes count from 0, so index 2 selects RoomMap3, shown by its first child.
        host.Rpc(Game.Find<PhotonView>("RoomController"), "SetMap", 2);
        Assert.True(Game.Find("RoomMap3").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Game.Find("RoomMap1").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void RoomFillsSlotsSharesTheMapAndStartsForAll()
    {
        Multiplayer();
        // Room: 1 has closed; the new room takes the next number that no room has.
        PhotonPeer.OpenRoom("Room: 2", Started(false));
        Click("CreateRoom");
        Assert.Equal("Room: 3", PhotonNetwork.room.name);
        Assert.True(PhotonNetwork.isMasterClient && Shown("StartRace"));
        Assert.Equal("Player", Text("Player1"));
        Assert.Equal("-----", Text("Player2"));
        Click("StartRace");
        // Started with nobody else in the room, the race does not load.
        Assert.Equal(0, Scene);

        PhotonPeer guest = PhotonPeer.JoinMyRoom();
        Assert.Equal("Player", Text("Player2"));
        // A joining guest is sent the current map, index 0, addressed to that player alone.
        Assert.Contains("rpc SetMap " + guest.Player + " 0", PhotonPeer.Sent);
        Click("RoomMap3");
        Assert.True(Game.Find("RoomMap3").transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("rpc SetMap All 2", PhotonPeer.Sent);
        guest.Leave();
        Assert.Equal("-----", Text("Player2"));

        PhotonPeer.JoinMyRoom();
        Click("StartRace");
        Assert.Equal(true, PhotonNetwork.room.customProperties["IsStart"]);
        // The last map chosen was index 2, loaded as scene 3; with no choice, HostRace reaches
        // scene 1.
        Assert.Contains("rpc LoadLevel All 3", PhotonPeer.Sent);
        // The count handed to the race is the two players in the room.
        Assert.Equal(2, GameObject.Find("#CountRacers").GetComponent<CountRacers>().count);
        RunUntil(() => Scene == 3);
    }

    [Fact]
    public void PingShowsTheNetworkRoundTrip()
    {
        Multiplayer();
        Engine.Frame();
        Assert.Matches(@"^Ping: \d+$", Text("Latency"));
    }

    /// <summary>This client hosts a room with one guest and starts the race; its own tank is in.</summary>
    static PhotonPeer HostRace()
    {
        Multiplayer();
        Click("CreateRoom");
        PhotonPeer guest = PhotonPeer.JoinMyRoom();
        Click("StartRace");
        RunUntil(() => Scene == 1);
        // Cleared once scene 1 is active, so later checks see only what the race scene sends.
        PhotonPeer.Sent.Clear();
        RunUntil(() => Player != null);
        return guest;
    }

    static GameObject GuestTank(PhotonPeer guest)
    {
        // The guest's tank goes to spawn point 1, and the test waits for the countdown to reach
        // "GO!".
        Transform point = Map.Instance.PointsSpawn[1].transform;
        GameObject other = guest.Instantiate("TankRed", point.position, point.rotation);
        RunUntil(() => Text("Countdown") == "GO!");
        return other;
    }

    [Fact]
    public void OnlineRaceStartsWhenEveryLoadedPlayerIsIn()
    {
        PhotonPeer guest = HostRace();
        TankPhysicsController mine = Player;
        // Buffered, so that a player still loading gets it too.
        Assert.Contains("rpc MasterLoaded AllBuffered", PhotonPeer.Sent);
        Assert.Contains(PhotonPeer.Sent, s => s.StartsWith("instantiate TankBlue"));
        Assert.Equal("Player", mine.tag);
        // Until the guest's tank is in, the countdown holds at "3".
        Assert.Equal("3", Text("Countdown"));

        GameObject other = GuestTank(guest);
        Assert.Equal("OtherPlayer", other.tag);
        Assert.Same(mine, Player);
        Assert.Equal(2, RacersTable.Instance.Racers.Count);
        Assert.False(Shown("CanvasWait"));
        Assert.True(mine.EngineWork);
        // The engine runs on this client's own tank only; the guest's copy has it off.
        Assert.False(other.GetComponent<TankPhysicsController>().EngineWork);
        Assert.Contains(PhotonPeer.Sent, s => s.StartsWith("instantiate Power"));
    }

    [Fact]
    public void OnlineHitsShowCoinsHereAndPowersReachTheOthers()
    {
        PhotonPeer guest = HostRace();
        GameObject other = GuestTank(guest);
        // 25 m ahead, where a forward shot hits it.
        other.transform.position = Player.transform.position + Player.transform.forward * 25;
        Click("Shoot");
        RunUntil(() => Clones("CoinText").Count > 0, 1);
        Assert.Matches("^\\+[2-5]$", Clones("CoinText")[0].GetComponent<Text>().text);
        // The bullet and the explosion are both sent to the others as network instantiations.
        Assert.Contains(PhotonPeer.Sent, s => s.StartsWith("instantiate BulletPlayer"));
        Assert.Contains(PhotonPeer.Sent, s => s.StartsWith("instantiate Explosion"));

        Player.HavePower = TankPhysicsController.Powers.Boost;
        Map.Instance.RefreshPowerButton();
        Click("Power");
        // The boost is replayed on the other devices by RPC.
        Assert.Contains(PhotonPeer.Sent, s => s.StartsWith("rpc BoostActivatePUN Others"));
        guest.Rpc(other.GetComponent<PhotonView>(), "GuardActivatePUN", 1);
        // A guard RPC from the guest shows the guard on its tank here.
        Assert.True(other.GetComponent<TankPhysicsController>().Guard.activeSelf);
        // Mines come from their owner alone; a replayed power drops none here.
        guest.Rpc(other.GetComponent<PhotonView>(), "MinesActivatePUN", 1);
        Assert.DoesNotContain(PhotonPeer.Sent, s => s.StartsWith("instantiate Mine"));
        Player.HavePower = TankPhysicsController.Powers.Mines;
        Map.Instance.RefreshPowerButton();
        Click("Power");
        // This client's own mines are instantiated over the network.
        Assert.Contains(PhotonPeer.Sent, s => s.StartsWith("instantiate Mine"));
    }
}
