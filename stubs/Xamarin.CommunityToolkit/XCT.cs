// Stand-in for Xamarin.CommunityToolkit's initializer (the package is not served here). The
// toolkit has nothing to set up; the call only keeps the assembly referenced.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
