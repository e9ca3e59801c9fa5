/*
 * Maps bank or cash accounts between the Access table BanqueCaisse and SOAP elements named
 * CompteBancaire. SoapXMLFormat rebuilds each such element with trimmed values and without Com5,
 * and XmlToBaseSpecialTraitment returns true for Com5 alone. SetValueInAccessTo writes a single
 * column through XMLAccess.UpdateDataForTable, locating the row by the element's primary keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class CompteBancaire : Table
    {
        public CompteBancaire()
	    {
            this.m_tableName = "BanqueCaisse";
            this.m_soapElementName = "CompteBancaire";

            // Only SyncUuid carries a Format (PK); there is no OLD_PK row here.
            this.m_correspondance = new string[,] { 
                //"AccessName"      "SoapName"      "Label"          "Format"      "Default"
                { "SyncUuid"  ,      "Com1"         ,"",                   "PK"        ,""          },
                { "Libellé",         "Com2"         ,"Libelle",            ""          ,""          },
                { "Compte_x0020_Comptable","Com3"   ,"CompteComptable"    ,""          ,""          },
                { "Journal"         ,"Com4"         ,"Journal"         ,""          ,""          },
                { "RIB"  ,           "ComNU1"        ,"RIB",               ""          ,""          },
                { "Domiciliation",   "ComNU2"        ,"Domiciliation",      ""          ,""          },
                { "NU",              "Com5"           ,"DateUpdate",        ""          ,""          },
            };
	    }

        protected override void SoapXMLFormat()
        {
            if (m_soapXml == null)
                return;

            foreach (XElement value in m_soapXml.Elements())
            {
                if (value.Name != m_soapElementName)
                    continue;

                // Children are read from a copy because RemoveAll clears the element being
                // rebuilt, attributes included.
                XElement savedValue = new XElement(value);
                value.RemoveAll();
                    foreach (XElement element in savedValue.Elements())
                    {
                        SoapXMLFormatSpecialTraitment(savedValue, element);

                        element.Value = element.Value.Trim();//tirim seulement important les espaces en trop

                        switch (element.Name.ToString())
                        {
                            // Com5 is left out of the rebuilt element, while every other child is
                            // trimmed and kept.
                            case "Com5":
                                continue;
                        }

                        value.Add(element);
                    }
            }
        }

        /// <summary>
        /// Builds a one-entry set from columnName and value, and builds the where clause from the
        /// element's primary keys, passing isOldKeys through. It then calls the dictionary overload
        /// of UpdateDataForTable, so a value other than True or False is sent as a parameter.
        /// </summary>
        protected override void SetValueInAccessTo(string columnName, string value, XElement element, bool isOldKeys = false)
        {
            Dictionary<string, string> set = new Dictionary<string, string>() { { columnName, value } };
            Dictionary<string, string> where =
                GetPrimaryKeysFromElement(element, true, isOldKeys);

            XMLAccess.UpdateDataForTable(this.m_baseName, this.m_tableName, set, where, true);
        }

        /// <summary>
        /// Returns true for Com5 and false for every other element, leaving set and where
        /// untouched.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            string elName = element.Name.ToString();
            switch (elName)
            {
                case "Com5":
                    return true;
                default:
                    break;
            }

            return false;
        }
    }
}
