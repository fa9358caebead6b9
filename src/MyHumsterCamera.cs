/*
 * Each frame, moves the camera horizontally to follow whichever hamster is shown, keeps its local
 * x within 0 to cameraMaxposition, and slides two optional backgrounds against its movement for
 * parallax.
 */
using UnityEngine;

public class MyHumsterCamera : MonoBehaviour {

    [SerializeField] GameObject myHumster;
    [SerializeField] GameObject HurdleHumster;
    [SerializeField] GameObject HurdleHumsterBody;

    [SerializeField] GameObject BackGround2;
    [SerializeField] GameObject BackGround3;

    public float cameraMaxposition;
    float oldposX;
    float moveX;

    // Update is called once per frame
    void Update () {
        if (HurdleHumster.activeSelf)
        {
            transform.position = new Vector3(HurdleHumsterBody.transform.position.x + 0.375f, transform.position.y);
        }
        else
        {
            transform.position = new Vector3(myHumster.transform.position.x, transform.position.y);
        }

        // Clamping replaces the whole local position, so local y and z also become zero whenever x
        // leaves range.
        if (transform.localPosition.x < 0)
            transform.localPosition = Vector3.zero;
        if (transform.localPosition.x > cameraMaxposition)
            transform.localPosition = Vector3.right * cameraMaxposition;

        // Moving from x 2 to 3 gives moveX 1, shifting BackGround2 left 0.5 and BackGround3 0.2.
        moveX = transform.localPosition.x - oldposX;

        if (BackGround2 != null)
            BackGround2.transform.localPosition += Vector3.left * moveX * 0.5f;
        if (BackGround3 != null)
            BackGround3.transform.localPosition += Vector3.left * moveX * 0.2f;

        oldposX = transform.localPosition.x;
    }
}
