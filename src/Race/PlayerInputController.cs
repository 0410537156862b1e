using UnityEngine;

// The pointer steers: its x across the screen maps onto the road's width while the button is down,
// scaled by the control sensitivity setting (x1 at its default 0.5) and kept on the road.
public class PlayerInputController : IInputController
{
    public enum InputStates
    {
        None,
        Down,
        Held,
        Up
    }

    public const float RoadWidth = 935f;
    public const float DriveDistance = 250f;

    private readonly Runner runner = new Runner { Distance = DriveDistance };

    public Runner Runner
    {
        get { return runner; }
    }

    public InputStates InputState { get; private set; }

    public void Tick(float deltaTime)
    {
        bool down = Input.GetMouseButton(0);
        bool wasDown = InputState == InputStates.Down || InputState == InputStates.Held;
        if (down)
        {
            InputState = wasDown ? InputStates.Held : InputStates.Down;
        }
        else
        {
            InputState = wasDown ? InputStates.Up : InputStates.None;
        }
        runner.LateralSpeed = 0f;
        if (!down)
        {
            return;
        }

        runner.Normalised = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
        float sensitivity = 0.5f + PlayerPrefKeys.ControlSensitivityValue;
        float position = Mathf.Clamp((runner.Normalised.x - 0.5f) * RoadWidth * sensitivity, -RoadWidth / 2f, RoadWidth / 2f);
        if (deltaTime > 0f)
        {
            runner.LateralSpeed = (position - runner.Position) / deltaTime;
        }
        runner.Position = position;
    }

    public void CleanTimescale()
    {
        Time.timeScale = 1f;
    }
}
