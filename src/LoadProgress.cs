/*
 * An empty component that SceneBuilder attaches for MotoClientPeer's loadProgress field.
 */
using UnityEngine;

public class LoadProgress : MonoBehaviour
{
}
