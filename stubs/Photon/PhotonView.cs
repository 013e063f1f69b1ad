// Stand-in for the Photon PUN client: PhotonView, Photon.MonoBehaviour and Photon.PunBehaviour. An RPC
// is sent to the other players of the room and runs there on the active view with the same viewID
// (views that both players build alike share it), on the method of that name of a script on the
// view's object.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(viewID, methodName, parameters);
	}

	internal static void Receive(int viewID, string methodName, object[] args)
	{
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			if (view.viewID != viewID) continue;
			foreach (Component c in view.gameObject.components.ToArray())
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == methodName && mi.GetParameters().Length == args.Length && mi.IsDefined(typeof(PunRPC)))
						{
							try { mi.Invoke(c, args); }
							catch (TargetInvocationException e) { Engine.Report(e.InnerException, "RPC " + methodName); }
							return;
						}
		}
		Debug.Log("Photon: no PhotonView " + viewID + " with RPC method " + methodName);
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
