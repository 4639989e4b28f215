namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// Holds one call to XCT.Init; the class keeps no state.
    /// </summary>
    internal sealed class XCTInitCaller
    {
        ///<summary> This is the toolkit's initializer method caller, it triggers the init </summary>
        public void CallInit() => Xamarin.CommunityToolkit.Helpers.XCT.Init();
    }
}
