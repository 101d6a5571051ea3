namespace LOTVR
{
    /// <summary>
    /// The scenes in build order.
    /// </summary>
    public enum ESceneIndex
    {
        MainMenu,
        Intro,
        Hospital,
        Marina
    }
}
