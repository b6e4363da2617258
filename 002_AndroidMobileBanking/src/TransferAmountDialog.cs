namespace AndroidMobileBanking
{
    /// <summary>
    /// Named only by a using static in P2PHistoryReviewFragment; no member of it is used, so it
    /// declares none.
    /// </summary>
    public static class TransferAmountDialog
    {
    }
}

namespace AndroidMobileBanking.Fragments
{
    /// <summary>
    /// Holds the namespace that P2PFragment imports; nothing in it is used.
    /// </summary>
    internal static class FragmentsNamespace
    {
    }
}
