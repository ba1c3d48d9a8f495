// Stand-in for UnityEngine.SystemLanguage (Unity engine): the device's languages the game tells apart; English for any other.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English, German, Spanish, Portuguese, Dutch, French, Italian, Russian, Arabic
    }
}
