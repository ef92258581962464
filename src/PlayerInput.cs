/*
 * Reads keyboard axes and left-mouse drags each frame and forwards them as Vector3 values to
 * InputEvent subscribers. Keyboard axes are sent every frame, even when both are zero. While the
 * left button stays held after a press, mouse input sends the screen-space movement since the
 * previous frame.
 */
using System;
using UnityEngine;

public class PlayerInput : UniqueMonoBehaviour<PlayerInput>
{
    public event Action<Vector3> InputEvent;
    private Vector2 _lastInput;
    private bool _draging;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        InputDetection();
    }

    public void InputDetection()
    {
        KeyboardInput();
        TouchInput();
        MouseInput();
    }

    private void MouseInput()
    {
        // This runs before the button-down check, so the press frame sends no delta and only seeds
        // _lastInput. For example, a press at (100,50) followed by a move to (110,50) sends (10,0)
        // on the next frame.
        if (_draging && Input.GetMouseButton(0))
        {
            Vector2 diff = (Vector2)Input.mousePosition - _lastInput;
            ProcessWithInput(diff);
            _lastInput = Input.mousePosition;
        }

        if (Input.GetMouseButtonDown(0))
        {
            _draging = true;
            _lastInput = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _draging = false;
        }
    }

    private void KeyboardInput()
    {
        float axisRawX = Input.GetAxisRaw("Horizontal");
        float axisRawY = Input.GetAxisRaw("Vertical");
        ProcessWithInput(new Vector3(axisRawX, axisRawY, 0));
    }

    private void TouchInput()
    {
        int count = Input.touchCount;
        var positions = new Vector3[count];

        for (int i = 0; i < count; i++)
            positions[i] = Input.GetTouch(i).position;
    }

    private void ProcessWithInput(Vector3 input)
    {
        // Keeps the method from throwing when there are no subscribers.
        if (InputEvent == null)
            return;

        InputEvent.Invoke(input);
    }

    private void ProcessWithInput(Vector3[] pos)
    {

    }
}
