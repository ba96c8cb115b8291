// Stand-in for XInputDotNetPure's GamePadState and its parts (gamepad input; not the real library).
namespace XInputDotNetPure
{
    public struct GamePadState
    {
        public GamePadState(bool isConnected, GamePadButtons buttons, GamePadDPad dPad, GamePadThumbSticks thumbSticks, GamePadTriggers triggers)
        {
            IsConnected = isConnected; Buttons = buttons; DPad = dPad; ThumbSticks = thumbSticks; Triggers = triggers;
        }

        public bool IsConnected { get; }
        public GamePadButtons Buttons { get; }
        public GamePadDPad DPad { get; }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }
    }

    public struct GamePadButtons
    {
        /// <summary>
        /// The back and guide arguments are dropped and no Back or Guide property exists, unlike
        /// XInputDotNetPure's GamePadButtons, which keeps both, so code here can't read those two
        /// buttons.
        /// </summary>
        public GamePadButtons(ButtonState start, ButtonState back, ButtonState leftStick, ButtonState rightStick, ButtonState leftShoulder,
            ButtonState rightShoulder, ButtonState guide, ButtonState a, ButtonState b, ButtonState x, ButtonState y)
        {
            Start = start; LeftStick = leftStick; RightStick = rightStick; LeftShoulder = leftShoulder;
            RightShoulder = rightShoulder; A = a; B = b; X = x; Y = y;
        }

        public ButtonState Start { get; }
        public ButtonState LeftStick { get; }
        public ButtonState RightStick { get; }
        public ButtonState LeftShoulder { get; }
        public ButtonState RightShoulder { get; }
        public ButtonState A { get; }
        public ButtonState B { get; }
        public ButtonState X { get; }
        public ButtonState Y { get; }
    }

    public struct GamePadDPad
    {
        public GamePadDPad(ButtonState up, ButtonState down, ButtonState left, ButtonState right)
        {
            Up = up; Down = down; Left = left; Right = right;
        }

        public ButtonState Up { get; }
        public ButtonState Down { get; }
        public ButtonState Left { get; }
        public ButtonState Right { get; }
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public StickValue(float x, float y)
            {
                X = x; Y = y;
            }

            public float X { get; }
            public float Y { get; }
        }

        public GamePadThumbSticks(StickValue left, StickValue right)
        {
            Left = left; Right = right;
        }

        public StickValue Left { get; }
        public StickValue Right { get; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float left, float right)
        {
            Left = left; Right = right;
        }

        public float Left { get; }
        public float Right { get; }
    }
}
