/*
 * Rotates this object around world axes from drags: the first touch's movement on touch devices,
 * otherwise mouse movement while the left button is held.
 */
using UnityEngine;

public class TouchRotateObject : MonoBehaviour
{
    [Header("Rotation Settings")]
    public float rotationSpeed = 100f;

    private Vector3 previousMousePosition;
    private bool isDragging;

    void Update()
    {
        // Handle touch input, otherwise mouse input
        if (Input.touchSupported && Input.touchCount > 0)
        {
            HandleTouchInput();
        }
        else
        {
            HandleMouseInput();
        }
    }

    private void HandleMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDragging = true;
            // Storing the position on the press frame makes the first delta zero.
            previousMousePosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }

        if (isDragging)
        {
            Vector3 deltaMouse = Input.mousePosition - previousMousePosition;
            RotateObject(deltaMouse.x, deltaMouse.y);
            previousMousePosition = Input.mousePosition;
        }
    }

    private void HandleTouchInput()
    {
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Moved)
        {
            Vector2 deltaTouch = touch.deltaPosition;
            RotateObject(deltaTouch.x, deltaTouch.y);
        }
    }

    private void RotateObject(float deltaX, float deltaY)
    {
        // Horizontal movement is negated: deltaX 5, rotationSpeed 100 and deltaTime 0.02 give a
        // turn of -10 degrees around world Y.
        transform.Rotate(Vector3.up, -deltaX * rotationSpeed * Time.deltaTime, Space.World); // Rotate around Y-axis
        transform.Rotate(Vector3.right, deltaY * rotationSpeed * Time.deltaTime, Space.World); // Rotate around X-axis
    }
}
