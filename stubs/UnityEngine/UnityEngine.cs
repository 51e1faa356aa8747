// Stand-in for the Unity 4 engine (UnityEngine.dll): placeholder, being written.
namespace UnityEngine { public class MonoBehaviour {} }
