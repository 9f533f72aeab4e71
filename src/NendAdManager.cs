/*
 * An empty component with no fields or behaviour.
 */
using UnityEngine;
using NendUnityPlugin.AD;

public class NendAdManager : MonoBehaviour {
}
