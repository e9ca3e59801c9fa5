namespace WelroTro.Controller
{
    /// <summary>
    /// Maps the "Chauffeurs" Access table to SOAP "Chauffeur" records. The old key is the driver's staff number.
    /// </summary>
    class Chauffeur : Table
    {
        public Chauffeur()
        {
            m_tableName = "Chauffeurs";
            m_soapElementName = "Chauffeur";

            m_correspondance = new string[,]
            {
                { "SyncUuid",     "Cha1", "",           "PK",     "" },
                { "Matricule",    "Cha2", "Matricule",  "OLD_PK", "" },
                { "NomChauffeur", "Cha3", "Nom",        "",       "" },
                { "NU",           "Cha4", "DateUpdate", "",       "" },
            };
        }
    }
}
