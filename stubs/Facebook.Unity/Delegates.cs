// Stand-in for the Facebook SDK's callback delegates (Facebook.Unity).
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);
}
