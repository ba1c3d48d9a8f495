// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a loaded scene, known by its name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }
}
