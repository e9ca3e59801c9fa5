namespace WelroTro.Model
{
    /// <summary>
    /// Names which way the records of a table travel.
    /// </summary>
    public enum SyncDirection
    {
        BOTH,
        SMARTVITALE_TO_SORAYA
    }
}
