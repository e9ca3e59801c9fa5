namespace WelroTro.Model
{
    /// <summary>
    /// Names the columns of a row of m_correspondance.
    /// </summary>
    public enum Correspondance
    {
        ACCESS,
        SOAP,
        LABEL,
        FORMAT,
        DEFAULT
    }
}
