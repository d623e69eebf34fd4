/*
 * Declares high-level game states and kinds of user sign-in change, each starting with None as the
 * default.
 */
namespace Skatebirb.Platforms
{
    public enum GameState
    {
        None,
        InitialInteractiveScreen,
        AccountPicker,
        MainMenu,
        MessageMenu,
        Playing,
        LoadingScreen
    }
    public enum UserChangeType
    {
        None,
        SignIn,
        SignOut,
        Swap
    }
}
