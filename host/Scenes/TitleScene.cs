namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// "title screen": the managers.
        /// </summary>
        static void BuildTitle()
        {
            AddManagers();
        }
    }
}
