/*
 * Value kinds a predefined default declares, checked by each Load method.
 */
namespace Skatebirb.Managers
{
    public enum PersistenceTypes
    {
        Bool,
        Int,
        Float,
        String,
    }
}
