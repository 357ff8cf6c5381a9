// Stand-in for the Unity engine: the scene an object belongs to (there is one unnamed scene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return ""; } }
    }
}
