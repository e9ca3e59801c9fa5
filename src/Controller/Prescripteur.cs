namespace WelroTro.Controller
{
    /// <summary>
    /// Maps the "Prescripteur" Access table to SOAP "Prescripteur" records. The old key is the prescriber's identifier.
    /// </summary>
    class Prescripteur : Table
    {
        public Prescripteur()
        {
            m_tableName = "Prescripteur";
            m_soapElementName = "Prescripteur";

            m_correspondance = new string[,]
            {
                { "SyncUuid",                "Pre1", "",            "PK",     "" },
                { "IdentifiantPrescripteur", "Pre2", "Identifiant", "OLD_PK", "" },
                { "NomPrescripteur",         "Pre3", "Nom",         "",       "" },
                { "NU",                      "Pre4", "DateUpdate",  "",       "" },
            };
        }
    }
}
