using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// Registers a builder for each scene the game loads. A builder creates the objects,
    /// components and serialized values that scene would hold, only as much as the game's code
    /// reads; art is blank.
    /// </summary>
    public static partial class Scenes
    {
        public const string Title = "title screen";

        public static void RegisterAll()
        {
            Engine.RegisterScene(Title, BuildTitle);
        }
    }
}
