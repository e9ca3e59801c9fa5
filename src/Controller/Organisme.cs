namespace WelroTro.Controller
{
    /// <summary>
    /// Maps the "Organisme" Access table to SOAP "Organisme" records. The old key is the 8-character organism code.
    /// </summary>
    class Organisme : Table
    {
        public Organisme()
        {
            m_tableName = "Organisme";
            m_soapElementName = "Organisme";

            m_correspondance = new string[,]
            {
                { "SyncUuid",      "Org1", "",               "PK",     "" },
                { "CodeOrganisme", "Org2", "Code_Organisme", "OLD_PK", "" },
                { "NomOrganisme",  "Org3", "Nom",            "",       "" },
                { "NU",            "Org4", "DateUpdate",     "",       "" },
            };
        }
    }
}
