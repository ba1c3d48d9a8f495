// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the namespace AppsFlyerService imports; nothing of it is called.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}
