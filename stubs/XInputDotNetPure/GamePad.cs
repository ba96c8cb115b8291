// Stand-in for XInputDotNetPure's GamePad (gamepad input; not the real library): the host sets each pad's state.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public enum ButtonState { Pressed, Released }

    public static class GamePad
    {
        const ButtonState R = ButtonState.Released;
        static readonly GamePadState disconnected = new GamePadState(false,
            new GamePadButtons(R, R, R, R, R, R, R, R, R, R, R), new GamePadDPad(R, R, R, R), default, default);
        static readonly GamePadState?[] states = new GamePadState?[4];
        static readonly (float left, float right)[] vibrations = new (float, float)[4];

        public static GamePadState GetState(PlayerIndex playerIndex) => states[(int)playerIndex] ?? disconnected;

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) =>
            vibrations[(int)playerIndex] = (leftMotor, rightMotor);

        // Host side: the pad's current state, the last vibration asked of it, and a clean slate.
        public static void SetState(PlayerIndex playerIndex, GamePadState state) => states[(int)playerIndex] = state;

        public static (float left, float right) Vibration(PlayerIndex playerIndex) => vibrations[(int)playerIndex];

        public static void Reset()
        {
            System.Array.Clear(states);
            System.Array.Clear(vibrations);
        }
    }
}
