namespace LOTVR
{
    /// <summary>
    /// The learner's decision on an item.
    /// </summary>
    public enum SelectionChoice
    {
        None,
        Evidence,
        Ignore
    }
}
