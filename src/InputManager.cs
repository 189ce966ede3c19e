using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Holds one InputController per input mode, all reading the same Rewired player, and remembers the
/// last non-UI mode that was enabled so it can be switched back on after UI input ends.
/// </summary>
public class InputManager : MonoSingleton<InputManager>
{
    InputController m_characterController;
    InputController m_uiController;
    InputController m_sniperController;

    InputController m_battleController;

    /// <summary>
    /// Last non-UI input type enabled through SetInputEnabled, or None once that type is disabled;
    /// RestoreGuardedInputState reads it.
    /// </summary>
    EInputType m_guardedInputType;

    public InputController CharacterController
    {
        get { return m_characterController; }
    }

    public InputController UIController
    {
        get { return m_uiController; }
    }

    public InputController SniperController
    {
        get { return m_sniperController; }
    }

    public InputController BattleController { get { return m_battleController; } }

    protected override void Init()
    {
        base.Init();
        m_guardedInputType = EInputType.None;

        // Every controller is built from this one player, so all modes read the same physical
        // device and differ only in the action names they map.
        Player playerOne = ReInput.players.GetPlayer("Player0");


        // This dictionary is coded to abstract the name of the Action Buttons with the pc/ps4 variation, This way we send
        // EButtonCode.A_Button to the Character (Player) controller and it will do the same on both platforms, 
        // basicaly this enum is the index for this dictionary
        Dictionary<EButtonCode, string> buttonsCode = new Dictionary<EButtonCode, string>()
        {
            { EButtonCode.A_Button, "Interaction"},
            { EButtonCode.B_Button, "Cancellation"},
            { EButtonCode.X_Button, "Acceleration"},
            { EButtonCode.Y_Button, "Skip"},
        };

        // CharacterController is used to abstract the Player's (Actor) game input handling
        // It uses the Movement axis to control the characters position, you can add new actions by reffering eInputType.Character
        // an used the variable buttonsCode (defined above) and setting the target button.
        m_characterController = new InputController(playerOne, buttonsCode, "Move Horizontal", "Move Vertical");
        // The sniper controller takes the same button map and movement axes as the character
        // controller, so the two differ only in which one is enabled.
        m_sniperController = new InputController(playerOne, buttonsCode, "Move Horizontal", "Move Vertical");



        // This dictionary is coded to abstract the name of the UI  buttons with the pc/ps4 variation
        Dictionary<EButtonCode, string> uiButtons = new Dictionary<EButtonCode, string>()
        {
            { EButtonCode.A_Button, "UISubmit"},
            { EButtonCode.B_Button, "UICancel"},
            { EButtonCode.FAKE_UI_UP, "UIChoiceVerticalUp"},
            { EButtonCode.FAKE_UI_DOWN, "UIChoiceVerticalDown"},
            { EButtonCode.Y_Button, "UISkip"},
        };

        // UIController is used to ablstract of the UI handling and navigation, it uses the horizontal and vertical axis like most UIs
        m_uiController = new InputController(playerOne, uiButtons, "UIHorizontal", "UIVertical");



        // This dictionary is coded to abstract the name of the Battle buttons
        Dictionary<EButtonCode, string> battleButtons = new Dictionary<EButtonCode, string>()
        {
            {EButtonCode.BATTLE_SUBMIT, "BattleSubmit" },
            {EButtonCode.BATTLE_CANCEL, "BattleCancel" },
            {EButtonCode.BATTLE_UP, "BattleUp" },
            {EButtonCode.BATTLE_DOWN, "BattleDown" },
            {EButtonCode.BATTLE_LEFT, "BattleLeft" },
            {EButtonCode.BATTLE_RIGHT, "BattleRight" },
        };

        // BattleController is used to abstract of the Battle UI Panell handling and navigation
        m_battleController = new InputController(playerOne, battleButtons, "UIHorizontal", "UIVertical");
    }


    /// <summary>
    /// This method can be used to turn read and write of arguments of the desires InputController,
    /// if you wish to diable all controllers, just call this method directly instead of calling on each one.
    /// <para/> Using EInputType parameter to chose what controller will be edited, in case "None" is passed this method 
    /// will works only with the methods argument (bool disableOthers)
    /// </summary>
    /// <param name="type">What type of controller should be edited</param>
    /// <param name="enabled">Set to enable or disable the desired input</param>
    /// <param name="disableOthers">(optional) Method will disable all others const input, in case "None" is passed to 
    /// "type" parameter, will work only as an disabler, as in "true" will turn off the others and "false will do nothing"</param>
    public void SetInputEnabled(EInputType type, bool enabled, bool disableOthers = false)
    {
        // UI is never stored as the guarded type, so opening and closing a menu leaves the
        // gameplay mode to restore untouched.
        if (enabled && type != EInputType.UI)
            m_guardedInputType = type;

        // Disabling any non-UI type clears the guard even if a different type was the one stored.
        if (!enabled && type != EInputType.UI)
            m_guardedInputType = EInputType.None;

        // Everything is switched off before the requested type is set, so with disableOthers the
        // requested controller ends up as the only one enabled.
        if (disableOthers)
        {
            m_characterController.SetEnabled(false);
            m_sniperController.SetEnabled(false);
            m_uiController.SetEnabled(false);
            m_battleController.SetEnabled(false);
        }

        switch (type)
        {
            // None changes no controller; the call then only matters when disableOthers is true.
            case EInputType.None:

                break;
            case EInputType.Character:
                m_characterController.SetEnabled(enabled);
                break;
            case EInputType.Sniper:
                m_sniperController.SetEnabled(enabled);
                break;
            case EInputType.UI:
                m_uiController.SetEnabled(enabled);
                break;
            case EInputType.Battle:
                m_battleController.SetEnabled(enabled);
                break;
        }
    }

    /// <summary>
    /// Re-enables the last guarded gameplay input without disabling the others; does nothing when
    /// the guard is None.
    /// </summary>
    public void RestoreGuardedInputState()
    {
        if (m_guardedInputType != EInputType.None)
			SetInputEnabled (m_guardedInputType, true, false);
    }
}
