/*
 * Makes its object rise with a step that grows every frame, and destroys the object five seconds
 * after Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SCORE : MonoBehaviour
{
    float y;
    void Start()
    {
        Invoke("DESTORY", 5f);
    }
    void LateUpdate()
    {
        // y keeps growing, so each frame moves the object farther than the frame before.
        y += 0.1f * Time.deltaTime;
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + y, gameObject.transform.position.z);
    }
    public void DESTORY()
    {
        Destroy(gameObject);
    }
}
