// Stands in for Photon PUN's PhotonView, PunBehaviour and PunRPC: RPCs run at once where this
// client is a target; the rest is kept in PhotonNetwork's record of what was sent.
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PunRPC : System.Attribute
{
}

public class PhotonView : MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;

    /// <summary>The owner is this player, or it is a scene view and this player is the master.</summary>
    public bool isMine
    {
        get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.inRoom) Record(methodName, target.ToString(), parameters);
        if (target != PhotonTargets.Others) Run(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == PhotonNetwork.player) Run(methodName, parameters);
        else Record(methodName, targetPlayer.ToString(), parameters);
    }

    void Record(string methodName, string target, object[] parameters)
    {
        PhotonNetwork.Sent.Add(string.Join(" ", new[] { "rpc", methodName, target }.Concat(parameters.Select(p => p.ToString()))));
    }

    /// <summary>Every [PunRPC] method of that name on the scripts of this view's object.</summary>
    internal void Run(string methodName, object[] parameters)
    {
        foreach (Component c in gameObject.components.ToArray())
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.GetCustomAttribute<PunRPC>() != null) Engine.Invoke(m, c, parameters);
    }
}

namespace Photon
{
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}
