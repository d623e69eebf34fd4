/*
 * Names the three buttons, A, Menu and Y, used by platform utilities.
 */
namespace Skatebirb.Platforms.Utility
{
    public enum ButtonType
    {
        A,
        Menu,
        Y
    };
}
