using UnityEngine;

/// <summary>
/// The match camera; objectFollow is the hero it follows.
/// </summary>
public class CameraController : MonoBehaviour
{
    public GameObject objectFollow;
}
