// Stands in for Photon PUN classic's PhotonView, PunRPC and Photon.MonoBehaviour. RPCs run in this process: to All they
// call the [PunRPC] method of that name on this view's object with the arguments as sent; no other player gets them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others) return;
        parameters = parameters ?? new object[0];
        bool found = false;
        foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (var type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), false) && Fits(m.GetParameters(), parameters));
                if (method == null) continue;
                var ps = method.GetParameters();
                var args = ps.Select((p, i) => i < parameters.Length ? parameters[i] : p.DefaultValue).ToArray();
                try { method.Invoke(behaviour, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                found = true;
                break;
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + GetInstanceID() + ": no [PunRPC] method \"" + methodName + "\" takes these " + parameters.Length + " parameters.");
    }

    private static bool Fits(ParameterInfo[] ps, object[] args)
    {
        if (args.Length > ps.Length) return false;
        for (int i = 0; i < ps.Length; i++)
        {
            if (i >= args.Length) { if (!ps[i].HasDefaultValue) return false; continue; }
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView _photonView;

        /// <summary>The PhotonView on this object; a scene gives every networked object one, so it is added if missing.</summary>
        public PhotonView photonView
        {
            get
            {
                if (_photonView == null) _photonView = GetComponent<PhotonView>();
                if (_photonView == null) _photonView = gameObject.AddComponent<PhotonView>();
                return _photonView;
            }
        }
    }
}
