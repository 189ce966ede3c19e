/*
 * Wraps a Rewired Player so game code asks for buttons by EButtonCode and reads two named axes.
 * Each EButtonCode is translated to a Rewired action name through the map given to the
 * constructor. Input starts disabled, and while disabled every axis query returns 0 and every
 * button query returns false, so SetEnabled(true) must be called before any input registers.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class InputController
{
    private Dictionary<EButtonCode, string>     m_buttonMap;

    private Player                              m_rewiredPlayer;

    private string                              m_horizontalAxisName;
    private string                              m_verticalAxisName;
    private bool                                m_enabled                          = false;

    public InputController(Player rewiredPlayer, Dictionary<EButtonCode, string> buttonMap, string horizontalAxisName, string verticalAxisName)
    {
        m_rewiredPlayer                 = rewiredPlayer;
        // Stored by reference, so later changes to the caller's dictionary change the mapping.
        m_buttonMap                     = buttonMap;
        m_horizontalAxisName            = horizontalAxisName;
        m_verticalAxisName              = verticalAxisName;
    }

    /// <summary>
    /// Any nonzero value counts, with no dead zone applied here; Left and Right cannot both be true
    /// at once.
    /// </summary>
    public bool LeftPressed { get { return HorizontalAxis() < 0; } }
    public bool RightPressed { get { return HorizontalAxis() > 0; } }
    public bool UpPressed { get { return VerticalAxis() > 0; } }
    public bool DownPressed { get { return VerticalAxis() < 0; } }

    public bool IsInputEnabled { get { return m_enabled; } }

    public void SetEnabled(bool enabled) { m_enabled = enabled; }

    public float HorizontalAxis()
    {
        if (!m_enabled)
            return 0;

        float rewiredHorizontal         = 0;

        rewiredHorizontal += m_rewiredPlayer.GetAxis(m_horizontalAxisName);

        // Keeps the result between -1 and 1; example: a raw 1.3 returns 1.
        rewiredHorizontal = Mathf.Clamp(rewiredHorizontal, -1.0f, 1.0f);
        return rewiredHorizontal;
    }

    public float VerticalAxis()
    {
        if (!m_enabled)
            return 0;

        float rewiredVertical           = 0;

        rewiredVertical += m_rewiredPlayer.GetAxis(m_verticalAxisName);

        rewiredVertical = Mathf.Clamp(rewiredVertical, -1.0f, 1.0f);
        return rewiredVertical;
    }

    public bool GetButtonDown(EButtonCode button)
    {
        if (!m_enabled)
            return false;

        // A button code with no entry in the map reads as not pressed instead of throwing.
        if (m_buttonMap.ContainsKey(button))
        {
            bool rewiredDown            = m_rewiredPlayer.GetButtonDown(m_buttonMap[button]);
            return rewiredDown;
        }
                    
        return false;
    }

    public bool GetButtonUp(EButtonCode button)
    {
        if (!m_enabled)
            return false;

        if (m_buttonMap.ContainsKey(button))
            return m_rewiredPlayer.GetButtonUp(m_buttonMap[button]);

        return false;
    }

    public bool GetButtonPressed(EButtonCode button)
    {
        if (!m_enabled)
            return false;

        if (m_buttonMap.ContainsKey(button))
            return m_rewiredPlayer.GetButton(m_buttonMap[button]);

        return false;
    }
}
