/*
 * Adapts complementary-insurer records between the Access table Complementaire and SOAP elements
 * named Complementaire, on top of the Table base class. The constructor fills the column mapping,
 * and SoapXMLFormat rebuilds each SOAP element with spaces stripped from Com7, every value
 * trimmed, and Com10 and Com11 left out. The address travels as one Com4 value.
 * AccessXMLFormatSpecialTraitment appends CompAdresse2 to Com4 after a newline, and
 * XmlToBaseSpecialTraitment splits Com4 back into CompAdresse and CompAdresse2.
 * GetOnlyValidElements keeps only records that carry both Com2 and a non-empty Com3.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class Complementaire : Table
    {
        public Complementaire ()
	    {
            this.m_tableName = "Complementaire";
            this.m_soapElementName = "Complementaire";

            // Rows follow the column order of the header comment below. SyncUuid is flagged PK and
            // NumeroTeleDefaut OLD_PK in the Format column, and every Default is empty.
            this.m_correspondance = new string[,] { 
                //"AccessName"      "SoapName"      "Label"          "Format"      "Default"
                { "SyncUuid",      "Com1",            "",               "PK",          ""                 },
                { "NumeroTeleDefaut","Com2",    "Code_Complémentaire",      "OLD_PK",       ""            },
                { "CompNom",           "Com3",           "Nom_de_la_Complémentaire",            "",         ""            },
                { "CompAdresse",       "Com4",           "Adresse",            "",         ""            },
                { "CompAdresse2",      "Com4bis",        "",            "",         ""            },

                { "CompCP",        "Com5",             "Code_Postal",            "",         ""            },
                { "CompVille",             "Com6",           "Ville",            "",         ""            },
                { "CompTel",              "Com7",            "Téléphone",            "",         ""            },
                { "ImpressionDateNaissance","ComNu1",        "Impression",           "",         ""            },
                { "Fax",             "Com8",          "Fax",            "",         ""            },

                { "Email",             "Com9",       "Email",            "",         ""            },
                { "TypeContrat",           "Com10",       "Type_de_contrat",            "",         ""            },
                { "NU",                  "Com11",       "DateUpdate",             "",         ""            },                
            };
	    }

        protected override void SoapXMLFormat()
        {
            // With no SOAP document loaded there is nothing to reformat.
            if (m_soapXml == null)
                return;

            foreach (XElement value in m_soapXml.Elements())
            {
                if (value.Name != m_soapElementName)
                    continue;

                // The children are copied out before RemoveAll, so the loop walks the copy and
                // re-adds each kept child. RemoveAll also drops the element's attributes, and they
                // are not restored.
                XElement savedValue = new XElement(value);
                value.RemoveAll();
                    foreach (XElement element in savedValue.Elements())
                    {
                        // This runs before Trim, so a Com7 value such as ' 01 23 ' is first
                        // stripped of every space to '0123', and the trim then has nothing left to
                        // remove.
                        SoapXMLFormatSpecialTraitment(savedValue, element);

                        element.Value = element.Value.Trim();//tirim seulement important les espaces en trop

                        switch (element.Name.ToString())
                        {
                            // Com10 and Com11 are not put back into the rebuilt element, so they
                            // do not appear in the formatted output.
                            case "Com10":
                            case "Com11":
                                continue;
                        }

                        value.Add(element);
                    }
            }
        }

        /// <summary>
        /// For CompAdresse2, the sibling Com4 receives the value as a second line: '1 rue A' and
        /// 'Bât B' become '1 rue A\nBât B'. When the parent has no Com4, nothing is appended.
        /// CompTel loses every space.
        /// </summary>
        protected override void AccessXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
            string elName = element.Name.ToString();
            switch (elName)
            {
                case "CompAdresse2":
                    XElement elToUpdate = Tools.findElementByName(elParent, "Com4");
                    if(elToUpdate!=null)
                        elToUpdate.Value = elToUpdate.Value + "\n" + element.Value;
                    break;
                case "CompTel":
                    element.Value = element.Value.Replace(" ", "");
                    break;
            }
        }

        protected override void SoapXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
            string elName = element.Name.ToString();
            switch (elName)
            {
                case "Com7":
                    element.Value = element.Value.Replace(" ", "");
                    break;
            }
        }

        /// <summary>
        /// Reverses the Com4 merge by splitting the value on newlines. The first part goes to
        /// CompAdresse, the second (if any) goes to CompAdresse2, and further lines are dropped.
        /// Com8, Com9 and Com10 return true without adding anything to set, and other names return
        /// false. Dictionary.Add throws if set already holds the key.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            string elName = element.Name.ToString();
            switch (elName)
            {
                case "Com4":
                    string[] adresse = element.Value.Split('\n');
                    if(adresse.Length>=1)
                        set.Add("CompAdresse", adresse[0]);
                    if (adresse.Length >= 2)
                        set.Add("CompAdresse2", adresse[1]);
                    return true;
                case "Com8":
                case "Com9":
                case "Com10":
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// The base filter runs first, then surviving children are copied into a new element of the
        /// same name. A child is logged and skipped when Com3 is missing or empty, or when Com2 is
        /// missing; an empty Com2 still passes.
        /// </summary>
        protected override XElement GetOnlyValidElements(XElement elRoot)
        {
            elRoot = base.GetOnlyValidElements(elRoot);

            XElement retVal = new XElement(elRoot.Name);

            foreach (XElement acces in elRoot.Elements())
            {
                XElement codeComplementaire = Tools.findElementByName(acces, "Com2");
                XElement nomComplementaire = Tools.findElementByName(acces, "Com3");
                //on vérifie que le nom de la complémentaire n'est pas vide, c'est obligatoire.

                if (nomComplementaire == null || nomComplementaire.Value == "")
                {
                    Tools.JournalErreurSync("Complementaire", "GetOnlyValidElementsChampsErrone", "Nom complementaire vide", "le nom");
                    continue;
                }

                if (codeComplementaire == null)
                {
                    if (codeComplementaire == null)
                        Tools.JournalErreurSync("Complementaire", "GetOnlyValidElementsPrimKey", acces.ToString(), "le code");
                    else
                        Tools.JournalErreurSync("Complementaire", "GetOnlyValidElementsPrimKey", nomComplementaire.Value, "le code");

                    continue;
                }
                else
                    retVal.Add(acces);
            }

            return retVal;
        }
    }
}
