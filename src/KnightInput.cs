/*
 * Reads player controls through InControl actions built in Awake with gamepad and keyboard default
 * bindings, then writes the axes and action requests into the CharacterInput base on each
 * UpdateInput call. While overrideInput is set, UpdateInput leaves x, y and actions alone so
 * another script can set them; while input is disabled, it zeroes the axes and clears all actions.
 */
using InControl;

public class KnightInput : CharacterInput
{
    public bool overrideInput = false;
    private PlayerActions2D _playerActions;

    void Awake()
    {
        // Created here and destroyed in OnDestroy, so bindings exist only for the component's
        // lifetime.
        _playerActions = new PlayerActions2D();
        BindControllerActions();
        BindKeyboardActions();
    }

    void OnDestroy()
    {
        if (_playerActions != null)
        {
            _playerActions.Destroy();
            _playerActions = null;
        }
    }

    private void BindControllerActions()
    {
        _playerActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        _playerActions.Left.AddDefaultBinding(InputControlType.DPadLeft);
        _playerActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        _playerActions.Right.AddDefaultBinding(InputControlType.DPadRight);
        _playerActions.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        _playerActions.Up.AddDefaultBinding(InputControlType.DPadUp);
        _playerActions.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        _playerActions.Down.AddDefaultBinding(InputControlType.DPadDown);
        _playerActions.Jump.AddDefaultBinding(InputControlType.Action1);
        _playerActions.Attack.AddDefaultBinding(InputControlType.Action2);
        _playerActions.Attack.AddDefaultBinding(InputControlType.Action3);
    }

    private void BindKeyboardActions()
    {
        _playerActions.Left.AddDefaultBinding(Key.LeftArrow);
        _playerActions.Left.AddDefaultBinding(Key.A);
        _playerActions.Right.AddDefaultBinding(Key.RightArrow);
        _playerActions.Right.AddDefaultBinding(Key.D);
        // On the keyboard, Up arrow and W trigger Jump; only the gamepad binds Up.
        _playerActions.Jump.AddDefaultBinding(Key.UpArrow);
        _playerActions.Jump.AddDefaultBinding(Key.W);
        _playerActions.Down.AddDefaultBinding(Key.DownArrow);
        _playerActions.Down.AddDefaultBinding(Key.S);
        _playerActions.Attack.AddDefaultBinding(Key.Space);
    }

    public override void UpdateInput()
    {
        if(overrideInput)
        {
            return;
        }

        if (isEnabled)
        {
            x = _playerActions.X.Value;
            y = _playerActions.Y.Value;

            CheckButtonAction(_playerActions.Attack.IsPressed, CharacterAction.Attack1);
            CheckButtonAction(_playerActions.Jump.IsPressed, CharacterAction.Jump);
            return;
        }

        // Disabled input zeroes the axes and drops any held actions, so nothing stays pressed.
        x = y = 0;
        actions.Clear();
    }

    /// <summary>
    /// A held button requests its action on every call, and releasing it clears the action.
    /// </summary>
    private void CheckButtonAction(bool isButtonPressed, CharacterAction actionName)
    {
        if (isButtonPressed)
        {
            RequestAction(actionName);
            return;
        }

        ClearAction(actionName);
    }
}
