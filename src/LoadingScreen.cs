/*
 * Spins the loading icon clockwise at 350 degrees per second.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public RectTransform rectComponent;
    private float rotateSpeed = -350f;

    void Update()
    {
        rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
    }
}
