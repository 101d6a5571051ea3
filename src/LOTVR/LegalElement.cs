namespace LOTVR
{
    /// <summary>
    /// The legal elements an item can be evidence of; Distractor marks an item that is evidence of none.
    /// </summary>
    public enum LegalElement
    {
        DutyOfCare,
        Breach,
        CausationAndRemoteness,
        Defence,
        Distractor
    }
}
