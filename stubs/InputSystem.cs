// A plain stand-in for the engine's Input System package (not the package itself): only the members
// that src/, the example and the tests call, with its shapes.
namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        public InputActionMap(string name) { this.name = name; }
        public string name { get; }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionMap currentActionMap { get; private set; }
        public void SwitchCurrentActionMap(string mapNameOrId) { currentActionMap = new InputActionMap(mapNameOrId); }
    }
}
