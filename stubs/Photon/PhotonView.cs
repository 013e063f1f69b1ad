// Stand-in for the Photon PUN client: PhotonView, Photon.MonoBehaviour and Photon.PunBehaviour. An RPC
// is sent to the other players of the room and runs there on the [PunRPC] method of that name of a
// script whose object has the same viewID (objects both players build alike share it).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(viewID, methodName, parameters);
	}

	static readonly Dictionary<(Type, string), MethodInfo> rpcMethods = new Dictionary<(Type, string), MethodInfo>();

	// Runs on the first active script with a [PunRPC] method of that name and argument count whose
	// object's view has the viewID; an object with no view counts as view 0, the ID a view added
	// on first use gets.
	internal static void Receive(int viewID, string methodName, object[] args)
	{
		foreach (UnityEngine.MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			PhotonView view = m.GetComponent<PhotonView>();
			if ((view != null ? view.viewID : 0) != viewID) continue;
			MethodInfo mi = RpcMethod(m.GetType(), methodName);
			if (mi == null || mi.GetParameters().Length != args.Length) continue;
			try { mi.Invoke(m, args); }
			catch (TargetInvocationException e) { Engine.Report(e.InnerException, "RPC " + methodName); }
			return;
		}
		Debug.Log("Photon: no PhotonView " + viewID + " with RPC method " + methodName);
	}

	static MethodInfo RpcMethod(Type type, string name)
	{
		if (rpcMethods.TryGetValue((type, name), out MethodInfo found)) return found;
		for (Type t = type; t != null && found == null; t = t.BaseType)
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == name && mi.IsDefined(typeof(PunRPC))) found = mi;
		rpcMethods[(type, name)] = found;
		return found;
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		// The view on this object; one is added when the object has none, as a scene would give it.
		public PhotonView photonView
		{
			get
			{
				PhotonView view = GetComponent<PhotonView>();
				return view != null ? view : gameObject.AddComponent<PhotonView>();
			}
		}
	}

	// PhotonNetwork calls these by name on every active script; the ones here are those the game overrides.
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster() { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { }
	}
}
