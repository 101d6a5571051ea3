namespace LOTVR
{
    /// <summary>
    /// Preset animations a tutorial step can show.
    /// </summary>
    public enum TutorialAnimation
    {
        None,
        Spinner,
        EntityCount,
        SummarySave,
        DoorExit
    }
}
