/*
 * Converts patient rows between a database table and SOAP XML elements named by m_soapElementName.
 * It uses a correspondence table whose rows give a database column, XML tag, other field name,
 * role marker and default. Outgoing, SoapXMLFormat rebuilds each Patient element with trimmed
 * fields and phone numbers without spaces, and AccessXMLFormatSpecialTraitment adjusts values such
 * as dates, civility, rate and address. Incoming, XmlToBaseSpecialTraitment writes column values
 * into the set dictionary, resolving SyncUuid references to codes through XMLAccess.
 * GetOnlyValidElements keeps only elements carrying a 15-character Pat2.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace WelroTro.Controller
{
    class Patient : Table
    {
        /// <summary>
        /// Fills the table name, element name and correspondence rows; the fourth column holds the
        /// PK, OLD_PK or MBS marker, and the fifth a default such as "100" for Taux or "4" for
        /// JustifExo.
        /// </summary>
        public Patient()
            : base()
        {
            // name of the database table
            m_tableName = "Assurés";

            // name of the XML element
            m_soapElementName = "Patient";

            // correspondances between the SOAP XML fields and the database fields
            // {Database, EC XML the same, EC field, EC element, default value} // when it's a database field
            // {"", EC XML, EC field, EC element, default value} // when it's not a database field
            m_correspondance = new string[,] {
                {"SyncUuid", "Pat1", "", "PK", ""},
                {"N_x00B0_SS", "Pat2", "Numéro_de_Sécurité_Sociale", "OLD_PK", ""},
                {"CodeCivilité", "Pat3", "Civilité", "", ""},
                {"PrénomAssuré", "Pat4", "Prénom", "", ""},
                {"NomAssuré", "Pat5", "Nom_patronymique", "", ""},
                {"NomUsage", "Pat6", "Nom_Usage", "", ""},
                {"Mail", "Pat7", "E-mail", "", ""},
                {"NuméroTélAssuré", "Pat8", "Téléphone", "", ""},
                {"TelPortable", "Pat9", "Téléphone_portable", "", ""},
                {"DateNaissance", "Pat10", "Date_de_naissance", "", ""}, // traitement spécial
                {"Etranger", "Pat10flagEtr", "", "", ""}, // traitement spécial
                {"JustifExo", "Pat11", "Justification_Exonération", "", "4"},
                {"NatureAssurance", "Pat12", "Nature_Assurance", "", "10"},
                {"Taux", "Pat13", "Taux", "", "100"},
                {"Datefindroits", "Pat14", "Date_de_fin_de_droits", "", ""},
                {"RemarquesAssuré", "Pat15", "Notes", "", ""},
                {"AdresseAssuré", "Pat16", "Adresse", "", ""},
                {"Adresse2Assuré", "Pat16bis", "", "", ""},
                {"DateAccident", "Pat17", "Date_de_Accident", "", ""},
                {"NumeroAccident", "Pat18", "Identifiant_Accident", "", ""},
                {"CPAssuré", "Pat19", "Code_Postal", "", ""},
                {"VilleAssuré", "Pat20", "Ville", "", ""},
                {"CodePrescripteur", "Pat21", "Prescripteur", "MBS", ""},
                {"CodeOrganisme", "Pat22", "Organisme", "MBS", ""},
                {"Complementaire", "Pat23", "Complementaire", "MBS", ""}, // traitement spécial
                {"TeleCopie", "PatNU1", "", "", ""},
                {"TypeContrat", "Pat24", "Type_de_contrat", "", ""}, 
                {"NU", "Pat25", "DateUpdate", "", ""} }; 
        }

        protected override void SoapXMLFormat()
        {
            // With no loaded XML there is nothing to rebuild.
            if (m_soapXml == null)
                return;

            // on extrait les éléments qu'on veut du XML
            XElement elXml;//un truc du genre <Patient>...</Patient>
            foreach (XElement el in m_soapXml.Elements())
            {
                // Children with any other name are left untouched.
                if (el.Name != m_soapElementName)
                    continue;
                // The element is copied and then emptied with RemoveAll, which also drops its
                // attributes, so the fields can be added back one by one after processing.
                elXml = new XElement(el);
                el.RemoveAll();
                foreach (XElement field in elXml.Elements())
                {
                    // Special treatment runs before trimming, so phone spaces are stripped first
                    // and outer whitespace is trimmed afterwards.
                    SoapXMLFormatSpecialTraitment(elXml, field);

                    field.Value = field.Value.Trim();
                    switch (field.Name.ToString())
                    {
                        case "Pat25":
                            break;//surtout ne pas le rajouter sinon il sera telecharger dans la base
                        default:
                            el.Add(field);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Works on elements named by database columns, and for two cases rewrites a sibling found
        /// in elParent by XML tag through Tools.findElementByName; a missing sibling is simply
        /// skipped.
        /// </summary>
        protected override void AccessXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
            switch (element.Name.ToString())
            {
                case "DateNaissance":
                    element.Value = Tools.formatDate(element.Value, true);
                    break;
                case "DateAccident":
                    element.Value = Tools.formatDate(element.Value, true);
                    break;
                case "CodeCivilité":
                    // "1" becomes "0" and any other value, empty included, becomes "1"; the
                    // incoming Pat3 case maps "0" back to "1" and anything else to "2", so a
                    // stored "2" makes the round trip 2 to 1 to 2.
                    if (element.Value == "1")
                        element.Value = "0";
                    else
                        element.Value = "1";
                    break;
                // The Pat10 birth date is replaced only when Pat10flagEtr exists and is not "0";
                // without the flag nothing changes.
                case "DateNaissEtr":
                    XElement elFlagEtr = Tools.findElementByName(elParent, "Pat10flagEtr");
                    if (elFlagEtr == null)
                        break;
                    bool isEtrangere = elFlagEtr.Value != "0";
                    if (isEtrangere)
                    {
                        XElement elDateOfBirth = Tools.findElementByName(elParent, "Pat10");
                        if (elDateOfBirth != null)
                            elDateOfBirth.Value = Tools.formatDateEtranger(element.Value);
                    }
                    break;
                case "NuméroTélAssuré":
                    element.Value = element.Value.Replace(" ", "");
                    break;
                case "TelPortable":
                    element.Value = element.Value.Replace(" ", "");
                    break;
                case "Taux":
                    try
                    {
                        // Clamps the rate to 0..100, so "150" becomes "100" and "-5" becomes "0";
                        // a non-numeric value such as "abc" also ends as "0".
                        int tx = int.Parse(element.Value);
                        if (tx < 0)
                            element.Value = "0";
                        else if (tx > 100)
                            element.Value = "100";
                    }
                    catch (Exception)
                    {//ce catch est là pour caper les "" et les nulls
                        element.Value = "0";
                    }
                    break;
                case "Datefindroits":
                    element.Value = Tools.formatDate(element.Value, true);
                    break;
                case "Adresse2Assuré":
                    // Appends the second address line to Pat16 after a newline; the incoming Pat16
                    // case splits on that newline again.
                    XElement el = Tools.findElementByName(elParent, "Pat16");
                    if (el != null)
                        el.Value = el.Value + "\n" + element.Value;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only the two phone tags change, for example "06 12 34" becomes "061234"; every other
        /// field passes unchanged.
        /// </summary>
        protected override void SoapXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
            switch (element.Name.ToString())
            {
                case "Pat8":
                    element.Value = element.Value.Replace(" ", "");
                    break;
                case "Pat9": 
                    element.Value = element.Value.Replace(" ", "");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when it has written the field into set itself, or chosen to write nothing,
        /// and false to leave the field to the default mapping.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            switch (element.Name.ToString())
            {
                case "Pat3":
                    if (element.Value == "0")
                        element.Value = "1";
                    else
                        element.Value = "2";
                    // Pat3 ends with return false after conversion, so the converted value goes
                    // through the default mapping.
                    break;
                // For example, a foreign-style "12/05/1950" gives DateNaissance "1950-01-01"; a
                // date that Tools.isDateEtrangere does not accept is copied as is.
                case "Pat10":
                    if (element.Value == "") {
                        // An empty date writes nothing but still counts as handled.
                        return true;
                    } else  if (Tools.isDateEtrangere(element.Value))
                    {
                        // For a foreign-style date only the four-digit year is kept (after day and
                        // month in dd/MM/yyyy, first in yyyy-MM-dd), followed by -01-01, while the
                        // full value goes to DateNaissEtr and Etranger is set to 1.
                        set.Add("DateNaissance", element.Value.Substring(element.Value.IndexOf('/') == 2 ? 6 : 0, 4) + "-01-01");
                        set.Add("DateNaissEtr", Tools.formatDateEtranger(element.Value));
                        set.Add("Etranger", "1");
                    }
                    else
                    {
                        set.Add("DateNaissance", element.Value);
                    }
                    return true;
                case "Pat14":
                    if (element.Value == "")
                        return true;
                    else  if (Tools.isDateEtrangere(element.Value))
                        set.Add("Datefindroits", element.Value.Substring(0, 4) + "-12-31");
                    else
                        set.Add("Datefindroits", element.Value);
                    // Any non-empty end date also sets NaturePièceJustif to "2".
                    set.Add("NaturePièceJustif", "2");
                    return true;
                case "Pat16":
                    // Split always returns at least one item, so the first line is always written;
                    // any line after the second is dropped.
                    String[] addresses = element.Value.Split('\n');
                    if (0 < addresses.Length) set.Add("AdresseAssuré", addresses[0]);
                    if (1 < addresses.Length) set.Add("Adresse2Assuré", addresses[1]);
                    return true;
                case "Pat22":

                    // The XML carries the SyncUuid of an Organisme row; the lookup returns its
                    // CodeOrganisme, and an unresolved reference leaves the value empty so nothing
                    // is written.
                    String codeOrganisme = "";
                    if (element.Value != "")
                        codeOrganisme = XMLAccess.searchDataForColumn(m_baseName, "Organisme", "CodeOrganisme", "SyncUuid", element.Value, false);
                    if (codeOrganisme != "")
                        element.Value = codeOrganisme;
                    else
                        element.Value = "";
                    if (element.Value != "")
                    {
                        set.Add("CodeOrganisme", element.Value);
                        set.Add("CodeOrganismeSpéc", element.Value);
                        // For "031230045" this gives GrandRégime "03", CaisseCAS "123" and
                        // CentreCAS "004"; regimes "01" and "02" use CentreCAS "999", and a code
                        // shorter than the Substring bounds raises ArgumentOutOfRangeException.
                        set.Add("GrandRégime", element.Value.Substring(0, 2));
                        set.Add("CaisseCAS", element.Value.Substring(2, 3));
                        if (element.Value.Substring(0, 2) == "01" || element.Value.Substring(0, 2) == "02")
                            set.Add("CentreCAS", "999");
                        else
                            set.Add("CentreCAS", element.Value.Substring(5, 3));
                    }
                    return true;
                case "Pat21":
                    // Same lookup as Pat22, against the Prescripteur table, writing only
                    // CodePrescripteur.
                    String codePrescripteur = "";
                    if (element.Value != "")
                        codePrescripteur = XMLAccess.searchDataForColumn(m_baseName, "Prescripteur", "CodePrescripteur", "SyncUuid", element.Value, false);
                    if (codePrescripteur != "")
                        element.Value = codePrescripteur;
                    else
                        element.Value = "";
                    if (element.Value != "")
                    {
                        set.Add("CodePrescripteur", element.Value);
                    }
                    return true;
                case "Pat23":
                    // Same lookup against the Complementaire table, writing only the
                    // Complementaire column.
                    String codeComp = "";
                    if (element.Value != "")
                        codeComp = XMLAccess.searchDataForColumn(m_baseName, "Complementaire", "Complementaire", "SyncUuid", element.Value, false);
                    if (codeComp != "")
                        element.Value = codeComp;
                    else
                        element.Value = "";
                    if (element.Value != "")
                    {
                        set.Add("Complementaire", element.Value);
                    }
                    return true;
                // Pat24 and Pat25 are consumed without writing, so TypeContrat and the update date
                // are never set from incoming XML.
                case "Pat24":
                    return true;
                case "Pat25":
                    return true;
                // Every other tag uses the default mapping.
                default:
                    return false;
            }
            return false;
        }

        // surcharge de GetOnlyValidElements pour pour tester le numero de sécu aussi
        protected override XElement GetOnlyValidElements(XElement elRoot)
        {
            // The base filtering runs first, and only its survivors are checked for the social
            // security number.
            elRoot = base.GetOnlyValidElements(elRoot);
            XElement valid = new XElement(elRoot.Name);
            foreach (XElement el in elRoot.Elements())
            {
                // Without Pat2 the element is dropped and logged by its Pat5 name, or by its whole
                // XML when Pat5 is missing too.
                if (Tools.findElementByName(el, "Pat2") == null)
                {
                    XElement elementName = Tools.findElementByName(el, "Pat5");
                    if (elementName == null)
                        Tools.JournalErreurSync("Patient", "GetOnlyValidElementsPrimKey", el.ToString(), "le n°SS");
                    else
                        Tools.JournalErreurSync("Patient", "GetOnlyValidElementsPrimKey", elementName.Value, "le n°SS");
                }
                else
                {
                    XElement n_SS = Tools.findElementByName(el, "Pat2");
                    // The number must be exactly 15 characters; a 13-character value is logged and
                    // dropped.
                    if (n_SS.Value.Length != 15)
                    {
                        Tools.JournalErreurSync("Patient", "GetOnlyValidElementsChampsErrone", n_SS.Value, "le n°SS");
                    }
                    else
                        valid.Add(el);
                }
            }
            // Returns a new root with the same name holding only the elements that passed;
            // attributes of elRoot are not carried over.
            return valid;
        }
    }
}
