// Stand-in for Rewired (Guavaman): players by name whose buttons and axes the host sets; a press is "down" only during the next frame that runs.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly PlayerHelper s_players = new PlayerHelper();

        public static PlayerHelper players
        {
            get { return s_players; }
        }

        /// <summary>
        /// Stand-in only: forgets every player.
        /// </summary>
        public static void Reset()
        {
            s_players.m_players.Clear();
        }

        public sealed class PlayerHelper
        {
            internal readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();

            /// <summary>
            /// The player with this name, created on first request.
            /// </summary>
            public Player GetPlayer(string name)
            {
                Player player;
                if (!m_players.TryGetValue(name, out player))
                {
                    player = new Player(name);
                    m_players.Add(name, player);
                }
                return player;
            }
        }
    }

    /// <summary>
    /// Actions by name. The host sets them between frames with SetButton and SetAxis; a change is
    /// seen from the next frame on, and GetButtonDown/GetButtonUp are true during that frame only.
    /// </summary>
    public sealed class Player
    {
        private sealed class ButtonState
        {
            public bool Value;
            public bool Before;
            public int ChangeFrame = int.MinValue;
        }

        private readonly Dictionary<string, ButtonState> m_buttons = new Dictionary<string, ButtonState>();
        private readonly Dictionary<string, float> m_axes = new Dictionary<string, float>();

        internal Player(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }

        public bool GetButton(string actionName)
        {
            ButtonState state;
            return m_buttons.TryGetValue(actionName, out state) && state.Value;
        }

        public bool GetButtonDown(string actionName)
        {
            ButtonState state;
            return m_buttons.TryGetValue(actionName, out state) && state.Value && !state.Before && state.ChangeFrame == Time.frameCount;
        }

        public bool GetButtonUp(string actionName)
        {
            ButtonState state;
            return m_buttons.TryGetValue(actionName, out state) && !state.Value && state.Before && state.ChangeFrame == Time.frameCount;
        }

        public float GetAxis(string actionName)
        {
            float value;
            return m_axes.TryGetValue(actionName, out value) ? value : 0f;
        }

        /// <summary>
        /// Stand-in only: presses or releases a button before the next frame.
        /// </summary>
        public void SetButton(string action, bool down)
        {
            ButtonState state;
            if (!m_buttons.TryGetValue(action, out state))
            {
                state = new ButtonState();
                m_buttons.Add(action, state);
            }
            // The first change before a frame remembers the state that the previous frame saw.
            int nextFrame = Time.frameCount + 1;
            if (state.ChangeFrame != nextFrame)
            {
                state.Before = state.Value;
                state.ChangeFrame = nextFrame;
            }
            state.Value = down;
        }

        /// <summary>
        /// Stand-in only: sets an axis value (-1..1), kept until set again.
        /// </summary>
        public void SetAxis(string action, float value)
        {
            m_axes[action] = value;
        }
    }
}
