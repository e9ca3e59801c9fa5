/*
 * Binds the Véhicule table to Vehicule SOAP elements through its correspondence table. Received
 * elements are rebuilt with trimmed values minus Veh5 and Veh6, and those two tags are singled out
 * again on the way into the base. Single-column updates locate their row by the element's keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class Vehicule: Table
    {
        /// <summary>
        /// Veh1 carries PK and the Veh3 row OLD_PK, the only such second marker among these rows;
        /// SetValueInAccessTo passes isOldKeys on to GetPrimaryKeysFromElement.
        /// </summary>
        static string[,] tableCorrespondance = new string[6, 5] 
        {
            {"SyncUuid", "Veh1", "","PK",""},
            {"NomVehicule", "Veh2", "Nom_du_Véhicule","",""},
            {"Immatriculation", "Veh3", "Immatriculation","OLD_PK",""},
            {"N_x00B0_Stationnement", "Veh4", "Numéro_de_Stationnement","",""},
            {"NotUsed","Veh5","","",""},
            {"NU", "Veh6", "DateUpdate","",""},
        };

        public Vehicule():base()
        {
            m_tableName = "Véhicule";
            m_soapElementName = "Vehicule";
            // Unlike TypeReglement, this class sets m_accessIdColumn.
            m_accessIdColumn = "CodeVehicule";
            m_correspondance = tableCorrespondance;
        }

        protected override void SetValueInAccessTo(string columnName, string value, XElement element, bool isOldKeys = false)
        {
            Dictionary<String, String> set = new Dictionary<String, String>()
            {
                {columnName, value}
            };
            // isOldKeys is forwarded unchanged, so the where clause comes from whichever key set
            // the base class picks for it.
            Dictionary<String, String> where = GetPrimaryKeysFromElement(element, true, isOldKeys);
            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, set, where, true);
        }

        protected override void SoapXMLFormat()
        {
            if (m_soapXml == null) return;
            XElement xmlTmp;
            foreach (XElement e in m_soapXml.Elements())
            {
                if (e.Name != m_soapElementName) continue;
                // RemoveAll drops e's attributes as well as its children; only the copied children
                // are added back.
                xmlTmp = new XElement(e);
                e.RemoveAll();
                foreach (XElement e2 in xmlTmp.Elements())
                {
                    SoapXMLFormatSpecialTraitment(xmlTmp, e2);
                    e2.Value = e2.Value.Trim();
                    switch (e2.Name.ToString())
                    {
                        case "Veh5":
                        case "Veh6":
                            continue;
                    }
                    e.Add(e2);
                }
            }
        }
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            switch (element.Name.ToString())
            {
                case "Veh5":
                case "Veh6":
                    return true;
            }
            return false;
        }
    }
}
