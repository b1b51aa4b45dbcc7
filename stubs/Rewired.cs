// Working replacement for Rewired, fed by the host's device input (UnityHost.keys and axes):
// player 0's actions "A", "B" and "Start" are joystick buttons 0, 1 and 7, "X" and "Y" the
// joystick axes "Joy X" and "Joy Y"; the last active controller follows what was used last.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class Controller
    {
        public ControllerType type { get; }
        internal Controller(ControllerType type) { this.type = type; }
    }

    public delegate void ActiveControllerChangedDelegate(Controller controller);

    public class Player
    {
        static readonly Dictionary<string, KeyCode> _buttons = new Dictionary<string, KeyCode>
        {
            { "A", KeyCode.JoystickButton0 }, { "B", KeyCode.JoystickButton1 }, { "Start", KeyCode.JoystickButton7 }
        };

        static readonly Dictionary<string, string> _axes = new Dictionary<string, string> { { "X", "Joy X" }, { "Y", "Joy Y" } };

        public bool GetButton(string action) => _buttons.TryGetValue(action, out var key) && Input.GetKey(key);
        public bool GetButtonDown(string action) => _buttons.TryGetValue(action, out var key) && Input.GetKeyDown(key);
        public float GetAxisRaw(string action) => _axes.TryGetValue(action, out var axis) ? Input.GetAxisRaw(axis) : 0;
    }

    public class PlayerHelper
    {
        readonly Player _player = new Player();
        /// <summary>
        /// playerId is ignored in this stub, so every id gives the same Player, whereas Rewired
        /// keeps a separate Player for each id.
        /// </summary>
        public Player GetPlayer(int playerId) => _player;
    }

    public class ControllerHelper
    {
        readonly Dictionary<ControllerType, Controller> _controllers = new[] { ControllerType.Keyboard, ControllerType.Mouse, ControllerType.Joystick }
            .ToDictionary(t => t, t => new Controller(t));
        readonly List<ActiveControllerChangedDelegate> _delegates = new List<ActiveControllerChangedDelegate>();
        Controller _last;
        Vector3 _lastMouse;

        internal ControllerHelper() { Reset(); }

        internal void Reset()
        {
            _last = _controllers[ControllerType.Mouse];
            _delegates.Clear();
        }

        public Controller GetLastActiveController() => _last;
        public ControllerType GetLastActiveControllerType() => _last.type;
        public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate d) => _delegates.Add(d);
        public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate d) => _delegates.Remove(d);

        internal void Tick()
        {
            var keys = UnityHost.keys;
            ControllerType? used = null;
            if (keys.Any(k => k >= KeyCode.JoystickButton0) || Mathf.Abs(Input.GetAxisRaw("Joy X")) + Mathf.Abs(Input.GetAxisRaw("Joy Y")) > 0.2f)
                used = ControllerType.Joystick;
            else if (keys.Any(k => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2) || Input.mousePosition != _lastMouse || Input.touchCount > 0)
                used = ControllerType.Mouse;
            else if (keys.Count > 0)
                used = ControllerType.Keyboard;
            _lastMouse = Input.mousePosition;
            if (used == null || used == _last.type) return;
            _last = _controllers[used.Value];
            foreach (var d in _delegates.ToList()) d(_last);
        }
    }

    public static class ReInput
    {
        /// <summary>
        /// Always true in this stub, whereas Rewired reports false until its input manager has
        /// initialized.
        /// </summary>
        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        internal static void Tick() => controllers.Tick();
    }
}
