/*
 * Orbits the object around a point on the ground plane while an arrow key is held, keeping its
 * pitch, roll and distance. Awake captures the starting yaw and the distance, and Refocus places
 * the object on that orbit and aims it at the point.
 */
using UnityEngine;

/// <summary>
/// Attach this to any gameobject to have it orbit around a point.
/// </summary>
public class CameraController : MonoBehaviour
{
    public float rotateSpeed = 100;
    private float rot;
    private float distance;

    private Vector3 focusPoint = Vector3.zero;

    protected void Awake()
    {
        // Remember where we're looking, and how we're orbiting.
        rot = transform.eulerAngles.y;
        // Measured from the world origin, which matches the Refocus(Vector3.zero) call below.
        distance = transform.position.magnitude;

        Refocus(Vector3.zero);
    }

    protected void Update()
    {
        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
        {
            // Don't rotate if we're interacting with the on-screen buttons.
            if (GUIUtility.hotControl == 0)
            {
                // Left raises the yaw and right lowers it, by rotateSpeed degrees per second; with
                // both keys held, left wins.
                rot += (Input.GetKey(KeyCode.LeftArrow) ? 1 : -1) * rotateSpeed * Time.deltaTime;

                Quaternion rotation = Quaternion.Euler(transform.eulerAngles.x, rot, transform.eulerAngles.z);
                Vector3 offset = rotation * Vector3.forward;
                // The object sits distance units behind the focus point along the rotated forward
                // direction.
                transform.position = focusPoint - offset * distance;
                transform.LookAt(focusPoint);
            }
        }
    }

    public void Refocus(Vector3 focusPoint)
    {
        // The focus point is always flattened onto y = 0.
        focusPoint.y = 0;
        this.focusPoint = focusPoint;
        Quaternion rotation = Quaternion.Euler(transform.eulerAngles.x, rot, transform.eulerAngles.z);
        Vector3 offset = rotation * Vector3.forward;
        transform.position = focusPoint - offset * distance;
        transform.LookAt(focusPoint);
    }
}
