// Stand-in for Spine.Animation (Spine runtime): a named animation; here every one lasts one second.
namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        public Animation(string name)
        {
            Name = name;
            Duration = 1f;
        }
    }
}
