namespace MainProg
{
    /// <summary>
    /// Indexes of the node icons in FormApplicationsSelections.imageList1, in its SetKeyName order.
    /// </summary>
    internal enum NodeiconIndex
    {
        Unchecked,
        CheckedBlack,
        Disabled,
        CheckPartly,
        CheckedBlue,
        UncheckedRed,
        CheckedRed,
        CheckPartlyRed,
        CheckedBluePartly,
        UncheckPartly,
        CheckedBluePartlyRed,
        CheckedBlueRed,
        Installing,
        UncheckPartlyRed,
        CheckedBlueViolet
    }
}
