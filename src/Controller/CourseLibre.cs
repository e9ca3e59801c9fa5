/*
 * Maps records of the CoursesTradi table to and from SOAP elements named CourseLibre through the
 * Table hooks. SoapXMLFormat rebuilds each CourseLibre element with trimmed values and without
 * Cou7, whose local column is "NU". XmlToBaseSpecialTraitment returns true for Cou7 so that its
 * DateUpdate value is never put into set. Every other element returns false there and gets no
 * special treatment in this class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class CourseLibre : Table
    {
        public CourseLibre()
        {
            m_tableName = "CoursesTradi";
            m_soapElementName = "CourseLibre";

            // The CouNU codes still carry real local columns (Destination, CodeBQC, Comptabilisé,
            // Monétaire, DateReg), so unlike Cou7 they are neither dropped nor ignored here.
            m_correspondance = new string[,]
            {
                { "SyncUuid",       "Cou1",     "",                  "PK",       "" },
                { "Montant",        "Cou2",     "Montant",           "",         "" },
                { "Libelle",        "Cou3",     "Libelle",           "",         "" },
                { "Date",           "Cou4",     "Date",              "",         "" },
                { "Vehicule",       "Cou5",     "Vehicule",          "",         "" },
                { "TypeReglement",  "Cou6",     "TypeReglement",     "",         "" },
                { "Destination",    "CouNU1",     "Destination",     "",         "" },
                { "CodeBQC",        "CouNU2",     "CodeBQC",         "",         "" },
                { "Comptabilisé",   "CouNU3",     "Comptabilisé",    "",         "" },
                { "Monétaire",      "CouNU4",     "Monétaire",       "",         "" },
                { "DateReg",        "CouNU5",     "DateReg",         "",         "" },
                { "NU",             "Cou7",     "DateUpdate",        "",         "" },
            };
        }

        /// <summary>
        /// Only children named CourseLibre are rebuilt: each is copied, emptied of children and
        /// attributes, and refilled from the copy with every child except Cou7.
        /// </summary>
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
                elSoap.RemoveAll();

                foreach (XElement el in elAncien.Elements())
                {
                    // The hook runs before trimming and receives the untouched copy as parent.
                    SoapXMLFormatSpecialTraitment(elAncien, el);

                    el.Value = el.Value.Trim(); // On supprime les espaces avant et après la vraie donnée (s'il y en a)
                    switch (el.Name.ToString())
                    {
                        case "Cou7":
                            break;
                        default:
                            // The child belongs to the copy, so Add attaches a clone of it.
                            elSoap.Add(el);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates a single column of the row whose keys GetPrimaryKeysFromElement reads from
        /// element in their local form.
        /// </summary>
        protected override void SetValueInAccessTo(String columnName, String value, XElement element, bool isOldKeys = false)
        {
            Dictionary<String, String> setData = new Dictionary<String, String>() { { columnName, value } };
            Dictionary<String, String> primKeys = GetPrimaryKeysFromElement(element, true, isOldKeys);
            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, setData, primKeys, true);
        }

        /// <summary>
        /// Only Cou7 is claimed (true), so it never reaches set.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<String, String> set, Dictionary<String, String> where)
        {
            switch (element.Name.ToString())
            {
                case "Cou7":
                    return true; //On n'ajoute pas le DateUpdate dans la base BririRix

                default:
                    break;
            }
            return false;
        }
    }
}
