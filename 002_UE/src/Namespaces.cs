// TestLib and EnvSet are only named by using directives (GameManager, SilverConvertInSideMediator);
// a namespace exists only through a member, hence the empty markers.
namespace TestLib
{
    internal static class TestLibMarker
    {
    }
}

namespace EnvSet
{
    internal static class EnvSetMarker
    {
    }
}
