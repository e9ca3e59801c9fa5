/*
 * Binds the Mode de Règlement table to TypeReglement SOAP elements through a correspondence table
 * whose second column holds the tags Typ1 to Typ4. SoapXMLFormat rebuilds each received element
 * with trimmed values and drops Typ4. XmlToBaseSpecialTraitment singles out Typ4 again on the way
 * into the base, and SetValueInAccessTo writes one column for the row found by the element's keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class TypeReglement: Table
    {
        public TypeReglement()
        {
            m_tableName = "Mode de Règlement";
            m_soapElementName = "TypeReglement";

            m_correspondance = tableCorrespondance;
        }

        /// <summary>
        /// Only the Typ1 row carries the PK marker in the fourth column; the Typ4 row is still
        /// listed though SoapXMLFormat drops that tag.
        /// </summary>
        static string[,] tableCorrespondance = new string[4, 5] 
        {
            {"SyncUuid", "Typ1", "","PK",""},
            {"LibelléReglement", "Typ2", "Libellé_Reglement","",""},
            {"CodeBQC","Typ3","Banque_Habituelle","",""},
            {"NU", "Typ4", "DateUpdate","",""},
        };

        protected override void SoapXMLFormat()
        {
            if (m_soapXml == null) return;
            XElement xmlTmp;
            foreach (XElement e in m_soapXml.Elements())
            {
                if (e.Name != m_soapElementName) continue;
                // The copy keeps the children, since RemoveAll strips e's attributes as well as
                // its children; attributes are not restored.
                xmlTmp = new XElement(e);
                e.RemoveAll();
                foreach (XElement e2 in xmlTmp.Elements())
                {
                    // Runs before trimming and for every child, including the Typ4 one skipped
                    // below.
                    SoapXMLFormatSpecialTraitment(xmlTmp, e2);
                    e2.Value = e2.Value.Trim();
                    switch (e2.Name.ToString())
                    {
                        case "Typ4":
                            continue;
                    }
                    e.Add(e2);
                }
            }
        }

        protected override void SetValueInAccessTo(string columnName, string value, XElement element, bool isOldKeys = false)
        {
            Dictionary<String, String> set = new Dictionary<String, String>()
            {
                {columnName, value}
            };
            Dictionary<String, String> where = GetPrimaryKeysFromElement(element, true, isOldKeys);
            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, set, where, true);
        }

        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            switch (element.Name.ToString())
            {
                case "Typ4":
                    return true;
            }
            return false;
        }
    }
}
