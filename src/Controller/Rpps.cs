/*
 * Maps records of the RPPS table to and from SOAP elements named Rpps through the Table hooks.
 * SoapXMLFormat rebuilds each Rpps element with trimmed values and without Rpp5.
 * XmlToBaseSpecialTraitment returns true for Rpp5 so that its DateUpdate value is not written.
 * Every other field gets no special treatment in this class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class Rpps : Table
    {
        public Rpps() 
        {
            m_tableName = "RPPS";
            m_soapElementName = "Rpps";

            // Rpp1 carries the SyncUuid marked "PK" and Rpp2 the number marked "OLD_PK". Rpp5 has
            // "NU" as its local column.
            m_correspondance = new string[,]
            {
                { "SyncUuid",             "Rpp1",     "",                     "PK",       "" },
                { "RPPS",                 "Rpp2",     "Numéro_Rpps",          "OLD_PK",   "" },
                { "NomRPPS",              "Rpp3",     "Nom",                  "",         "" },
                { "CodePrescripteur",     "Rpp4",     "Prescripteur",         "",         "" },
                { "NU",                   "Rpp5",     "DateUpdate",           "",         "" },
                
            };
        }

        protected override void SoapXMLFormat()
        {
            if (m_soapXml == null) return;
            foreach (XElement elSoap in m_soapXml.Elements())
            {
                if (elSoap.Name != m_soapElementName)
                {
                    continue;
                }
                var elAncien = new XElement(elSoap); //On copie les objets XElement de elSoap avant de les supprimer
                // RemoveAll clears children and attributes before the cleaned children are
                // re-added from the copy.
                elSoap.RemoveAll();

                foreach (XElement el in elAncien.Elements())
                {
                    // The hook runs before trimming and receives the untouched copy as parent.
                    SoapXMLFormatSpecialTraitment(elAncien, el);

                    el.Value = el.Value.Trim(); // On supprime les espaces avant et après la vraie donnée (s'il y en a)
                    switch (el.Name.ToString())
                    {
                        case "Rpp5":
                            break;
                        default:
                            elSoap.Add(el);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates one column of the row whose keys GetPrimaryKeysFromElement reads from element in
        /// their local form.
        /// </summary>
        protected override void SetValueInAccessTo(String columnName, String value, XElement element, bool isOldKeys = false)
        {
            Dictionary<String, String> setData = new Dictionary<String, String>() { { columnName, value } };
            Dictionary<String, String> primKeys = GetPrimaryKeysFromElement(element, true, isOldKeys);
            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, setData, primKeys, true);
        }

        /// <summary>
        /// Only Rpp5 returns true; every other element returns false.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<String, String> set, Dictionary<String, String> where)
        {
            switch (element.Name.ToString())
            {
                case "Rpp5":
                    return true; //On n'ajoute pas le DateUpdate dans la base BririRix

                default:
                    break;
            }
            return false;
        }

    }
}
