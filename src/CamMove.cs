/*
 * Follows target each frame, easing the camera toward the target's position moved by xOffset and
 * zOffset and raised by height.
 */
using UnityEngine;

public class CamMove : MonoBehaviour
{

    public Transform target;
    public float height;
    public float xOffset;
    public float zOffset;

    public float smoothTime = 0.3F;
    private Vector3 velocity = Vector3.zero;

    void Update()
    {
        Vector3 teleportTarget = target.position;

        teleportTarget.y = height + target.position.y;
        teleportTarget.x += xOffset;
        teleportTarget.z += zOffset;

        // SmoothDamp keeps its speed in velocity between frames, so the field must stay out of
        // other code.
        transform.position = Vector3.SmoothDamp(transform.position, teleportTarget, ref velocity, smoothTime);
    }
}
