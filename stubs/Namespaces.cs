// Stand-ins for the namespaces that the plug-in names only in `using` lines: one empty type each,
// under a name that the real API has, so that the compiler knows the namespace.
namespace RoR2.Networking
{
    public class NetworkManagerSystem
    {
    }
}

namespace RoR2.Stats
{
    public class StatDef
    {
    }
}

namespace RoR2.CharacterSpeech
{
    public class CharacterSpeechController
    {
    }
}

namespace RoR2.Achievements
{
    public class BaseAchievement
    {
    }
}

namespace RoR2.Orbs
{
    public class Orb
    {
    }
}

namespace EntityStates
{
    public class EntityState
    {
    }
}

namespace BepInEx.Bootstrap
{
    public class Chainloader
    {
    }
}

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
    }
}
