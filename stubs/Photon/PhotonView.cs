// Stand-in for Photon PUN classic's PhotonView, Photon.MonoBehaviour, PunRPC and the
// GetPhotonView extension (PUN can't be had here). There are no other clients: an RPC runs
// the [PunRPC] method on this client at once.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        // Looked up each time, so it works in Awake and on copies.
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    // Offline every view belongs to the local player, unless the host marks it as another's.
    public bool isMine = true;

    public PhotonPlayer owner
    {
        get { return PhotonNetwork.player; }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null)
        {
            parameters = new object[0];
        }
        Execute(methodName, parameters);
    }

    private void Execute(string methodName, object[] parameters)
    {
        bool found = false;
        foreach (Component component in gameObject.components.ToArray())
        {
            UnityEngine.MonoBehaviour behaviour = component as UnityEngine.MonoBehaviour;
            if ((object)behaviour == null || behaviour.destroyed)
            {
                continue;
            }
            MethodInfo method = FindRpc(behaviour.GetType(), methodName, parameters);
            if (method == null)
            {
                continue;
            }
            found = true;
            // Exceptions reach the caller, as a direct call's would.
            object result = method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, parameters, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
            {
                behaviour.StartCoroutine(routine);
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView.RPC: no [PunRPC] method \"" + methodName + "\" taking "
                + parameters.Length + " matching argument(s) on " + gameObject.name + ".");
        }
    }

    // The most derived [PunRPC] method with that name whose parameters accept the arguments.
    private static MethodInfo FindRpc(Type type, string methodName, object[] parameters)
    {
        foreach (MethodInfo method in Messages.Find(type, methodName))
        {
            if (method.IsDefined(typeof(PunRPC), true) && Messages.Fits(method, parameters))
            {
                return method;
            }
        }
        return null;
    }
}
