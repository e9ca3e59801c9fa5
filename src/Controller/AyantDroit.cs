/*
 * Converts records of the "Ayant Droit" table between the local database and the SOAP exchange by
 * overriding hooks of Table. On the local side, AccessXMLFormatSpecialTraitment rewrites values in
 * elements named after local columns: the insured code is swapped for the value from Assurés,
 * dates are reformatted, the relationship label becomes a 1-based code and the rate is clamped.
 * SoapXMLFormat then trims the Aya-coded fields and removes Aya8, Aya9 and Aya12 to Aya14. In the
 * other direction, GetOnlyValidElements drops records without usable key fields,
 * XmlToBaseSpecialTraitment turns codes back into column values, and
 * GetPrimaryKeysFromElementSpecialTraitment rebuilds key values. Both directions share
 * lienpar_correspondance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;

namespace WelroTro.Controller
{
    class AyantDroit : Table
    {
        public AyantDroit()
        {
            m_tableName = "Ayant Droit";
            m_soapElementName = "AyantDroit";

            // Each row pairs a local column name (first column, the name tested in
            // AccessXMLFormatSpecialTraitment and used as a key of set) with an SOAP element code
            // (second column, the name tested in SoapXMLFormat and XmlToBaseSpecialTraitment). The
            // fourth column holds "PK" or "OLD_PK" markers. Only RangNais ("1") and TauxAyantdroit
            // ("100") have a fifth-column value. Rows whose first column is "NU" have no local
            // column.
            m_correspondance = new string[,]
            {
                { "SyncUuid",                   "Aya1",     "",                         "PK",       "" },
                { "CodeAssuré",                 "Aya2",     "Numéro_de_Sécurité_Sociale","OLD_PK",   "" },
                { "DateNaissanceAyantdroit",    "Aya3",     "Date_de_naissance",        "OLD_PK",   "" },
                { "DteNaisAyantDroitEtranger",  "Aya3Bis",  "",                         "",         "" }, 
                { "RangNais",                   "Aya4",     "Rang_de_naissance",        "OLD_PK",   "1" },
                { "NomAyantdroit",              "Aya5",     "Nom",                      "",         "" },
                { "PrenomAyantdroit",           "Aya6",     "Prénom",                   "",         "" },
                { "DateDroitsAyantdroit",       "Aya7",     "Date_de_fin_de_droits",    "",         "" },
                { "TauxAyantdroit",             "Aya10",    "Taux",                     "",         "100" },
                { "LienPar",                    "Aya11",    "Lien_avec_Assuré",         "",         "" },
                { "NU",                         "Aya8",     "Nature_assurance",         "",         "" }, 
                { "NU",                         "Aya9",     "Justif_Exoneration",       "",         "" },
                { "NU",                         "Aya12",    "Date_ATMP",                "",         "" },
                { "NU",                         "Aya13",    "Identifiant_ATMP",         "",         "" },
                { "NU",                         "Aya14",    "DateUpdate",               "",         "" },
            };
        }

        protected override void AccessXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
            switch (element.Name.ToString())
            {
                case "CodeAssuré":
                    // The column-name arguments are in the reverse order of the lookups in
                    // GetPrimaryKeysFromElementSpecialTraitment and XmlToBaseSpecialTraitment,
                    // which map the value back to a CodeAssuré.
                    element.Value = XMLAccess.searchDataForColumn(m_baseName, "Assurés", "SyncUuid", "CodeAssuré", element.Value, true);
                    break;

                case "DateNaissanceAyantdroit":
                    element.Value = Tools.formatDate(element.Value, true);
                    break;

                case "DteNaisAyantDroitEtranger":
                    // An empty foreign date changes nothing. Otherwise its reformatted value
                    // overwrites the sibling Aya3 element, if the parent has one.
                    if (element.Value == "") return;
                    XElement el = Tools.findElementByName(elParent, "Aya3");
                    if (el != null) el.Value = Tools.formatDateEtranger(element.Value);
                    break;

                case "DateDroitsAyantdroit":
                    element.Value = Tools.formatDate(element.Value, true);
                    break;

                case "LienPar":
                    // 6 is the 1-based position of "Enfant" in lienpar_correspondance. An empty or
                    // unknown label therefore gets the same code that XmlToBaseSpecialTraitment
                    // assumes when the code is empty.
                    int val = 6;
                    for(int i=0; i < lienpar_correspondance.Length; ++i)
                    {
                        // The match is exact and case-sensitive. For example, "Concubin" sits at
                        // index 3 and gives 4.
                        if (lienpar_correspondance[i] == element.Value) val = i+1;
                    }
                    element.Value = val.ToString();
                    break;

                case "TauxAyantdroit":
                    // Out-of-range rates are clamped: "150" becomes "100" and "-5" becomes "0",
                    // while a value from 0 to 100 is left as it was. Text that does not convert,
                    // such as "" or "abc", or a number too large for an int, throws and is stored
                    // as "0".
                    try
                    {
                        int taux = Convert.ToInt32(element.Value);
                        if (taux < 0) element.Value = "0";
                        else if (taux > 100) element.Value = "100";
                    }catch(Exception)
                    {
                        element.Value = "0";
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds in place each child of m_soapXml named m_soapElementName. Children with any
        /// other name are left untouched.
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
                // RemoveAll drops attributes as well as children, so only the re-added children
                // remain.
                elSoap.RemoveAll();

                foreach (XElement el in elAncien.Elements()) //Pour chaque élément de l'Ayant Droit (e.g DateNaissanceAyantDroit) dans le message Soap
                {
                    // The hook sees the value before trimming and gets the untouched copy as
                    // parent, so any sibling it looks up still holds its original content.
                    SoapXMLFormatSpecialTraitment(elAncien, el);

                    el.Value = el.Value.Trim(); // On supprime les espaces avant et après la vraie donnée (s'il y en a)

                    // Assigning Value above replaces any nested content of el with plain text.
                    switch (el.Name.ToString())
                    {
                        case "Aya8":
                        case "Aya9":
                        case "Aya12":
                        case "Aya13":
                        case "Aya14":
                            break; //On n'ajoute pas NatureAssurance ni JustifExo à l'arbre XML
                        default:
                            // el still belongs to the copy, so Add attaches a clone of it rather
                            // than moving it.
                            elSoap.Add(el);
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// GetPrimaryKeysFromElement is asked for local-side values (true), which sends Aya2 and
        /// Aya3 through the conversions below. isOldKeys is passed through unchanged.
        /// </summary>
        protected override void SetValueInAccessTo(String columnName, String value, XElement element, bool isOldKeys = false) 
        {
            Dictionary<String, String> setData = new Dictionary<String, String>() { { columnName , value} };
            Dictionary<String, String> primKeys = GetPrimaryKeysFromElement(element, true, isOldKeys);
            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, setData, primKeys, true);
        }

        /// <summary>
        /// Conversions run only when forAccess is true. With forAccess false, and for any code
        /// other than Aya2 and Aya3, value comes back unchanged.
        /// </summary>
        protected override String GetPrimaryKeysFromElementSpecialTraitment(XElement element, String value, Boolean forAccess)
        {
            switch (element.Name.LocalName)
            {
                case "Aya2":
                    if (!forAccess) return value;
                    // Maps the SOAP value back to the local CodeAssuré.
                    return XMLAccess.searchDataForColumn(m_baseName, "Assurés", "CodeAssuré", "SyncUuid", value, false);

                case "Aya3":
                    if (!forAccess) return value;
                    // A value shorter than the ten characters of "dd/MM/yyyy" cannot be cut at the
                    // fixed positions below, so it is returned as is.
                    if (value.Length < 10) return value;
                    String jour, mois, annee;
                    // Fixed positions are used: characters 0-1 give the day, 3-4 the month and 6-9
                    // the year. The separators at 2 and 5 are ignored.
                    jour = value.Substring(0, 2);
                    mois = value.Substring(3, 2);
                    annee = value.Substring(6, 4);
                    // The foreign test reads element.Value rather than value. A foreign date keeps
                    // only its year, so year 1975 gives "1975-01-01", the same form
                    // XmlToBaseSpecialTraitment stores in DateNaissanceAyantdroit.
                    if (Tools.isDateEtrangere(element.Value))
                    {
                        jour = "01";
                        mois = "01";
                    }

                    // Produces the date as a query parameter value, for example "25/12/1990"
                    // becomes "1990-12-25".
                    return annee + "-" + mois + "-" + jour;
                
                default: break;
            }

            return value;
        }

        /// <summary>
        /// Order is part of the exchange. The 1-based position of a label is the code
        /// AccessXMLFormatSpecialTraitment produces and the code XmlToBaseSpecialTraitment reads
        /// back, so inserting or reordering entries changes the meaning of existing codes.
        /// </summary>
        static String[] lienpar_correspondance = new String[]
        {
            "Ascendant, descendant, collatéraux ascendants",
            "Conjoint",
            "Conjoint divorcé",
            "Concubin",
            "Conjoint séparé",
            "Enfant",
            "Conjoint veuf",
            "Autre ayant-droit"
        };

        /// <summary>
        /// Fills set with local column values for one SOAP element. It returns true for the codes
        /// it handles or deliberately ignores, and false for every other element, including an
        /// empty Aya7.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<String, String> set, Dictionary<String, String> where)
        {
            switch (element.Name.ToString())
            {
                case "Aya2":
                    String cod = XMLAccess.searchDataForColumn(m_baseName, "Assurés", "CodeAssuré", "SyncUuid", element.Value, false);
                    // Dictionary.Add throws if the key is already present, so each of these codes
                    // can appear only once per record.
                    set.Add("CodeAssuré", cod);
                    return true;

                case "Aya3":
                    if (element.Value == "") return true; // si non renseigné, rien à changer
                    
                    if (Tools.isDateEtrangere(element.Value)) // Si c'est une date "US-Style", cela signifie que la date est étrangère
                    {
                        // A foreign date only keeps its year in the date column, for example
                        // "01/13/1975" or "1975-13-01" becomes "1975-01-01". The full value goes to
                        // DteNaisAyantDroitEtranger.
                        set.Add("DateNaissanceAyantdroit", element.Value.Substring(element.Value.IndexOf('/') == 2 ? 6 : 0, 4) + "-01-01");

                        set.Add("DteNaisAyantDroitEtranger", Tools.formatDateEtranger(element.Value));
                    }
                    else set.Add("DateNaissanceAyantdroit", element.Value);
                    return true;

                case "Aya7":
                    if (element.Value == "") // Si non renseigné, pas de date de fin de droits
                    { 
                        // An empty end-of-rights date is not handled here: break leads to return
                        // false.
                        break;
                    }
                    // A foreign end date keeps its first four characters as the year and moves to
                    // the last day of it. For example, a value starting with 2030 gives
                    // "2030-12-31", whereas a foreign birth date takes the first day of its year.
                    if (Tools.isDateEtrangere(element.Value)) set.Add("DateDroitsAyantdroit", element.Value.Substring(0,4) + "-12-31");
                    else set.Add("DateDroitsAyantdroit", element.Value);
                    return true;

                case "Aya11":
                    if (element.Value == "")
                    {
                        set.Add("LienPar", "Enfant"); // Si le lien avec l'Assuré n'est pas renseigné, on suppose que c'est un Enfant
                        return true;
                    }

                    try
                    {
                        int n = Convert.ToInt32(element.Value);
                        // Codes 1 to 8 map to labels, so "4" gives "Concubin". A number outside
                        // that range adds nothing. Text that is not a number is caught below and
                        // also adds nothing.
                        if (n >= 1 && n <= lienpar_correspondance.Length) set.Add("LienPar", lienpar_correspondance[n - 1]);
                    }catch(FormatException)
                    {
                        return true;
                    }
                    return true;

                case "Aya8":
                case "Aya9":
                case "Aya12":
                case "Aya13":
                case "Aya14":
                    return true; //On n'ajoute pas NatureAssurance ni JustifExo à la base BririRix

                default: break;
            }

            return false;
        }

        protected override XElement GetOnlyValidElements(XElement elRoot)
        {
            // The base filter runs first, and its survivors are then checked here for the three
            // key fields.
            elRoot = base.GetOnlyValidElements(elRoot);

            // A new root with the same name but no attributes. Accepted records are added as
            // clones, since they still belong to elRoot.
            XElement elNew  = new XElement(elRoot.Name);
            foreach (XElement el in elRoot.Elements())
            {
                XElement SS = Tools.findElementByName(el, "Aya2");
                XElement date = Tools.findElementByName(el, "Aya3");
                XElement rang = Tools.findElementByName(el, "Aya4");

                // A record missing any of Aya2, Aya3 or Aya4 is logged and skipped.
                if(SS == null || date == null || rang == null)
                {
                    Tools.JournalErreurSync("Ayant-Droit", "GetOnlyValidElementsPrimKey", el.ToString(), null);
                    continue;
                }

                int r = 0;
                if(!Int32.TryParse(rang.Value, out r))
                {
                    Tools.JournalErreurSync("Ayant-Droit", "GetOnlyValidElementsChampsErrone", "N°SS" + SS.Value + " Date de naissance " + date.Value, "le rang de naissance");
                    continue;
                }

                // Birth rank must be from 1 to 9. "0", "10" and "abc" are all logged with the same
                // message and skipped.
                if(r < 1 || r > 9)
                {
                    Tools.JournalErreurSync("Ayant-Droit", "GetOnlyValidElementsChampsErrone", "N°SS" + SS.Value + " Date de naissance " + date.Value, "le rang de naissance");
                    continue;
                }

                elNew.Add(el);
            }

            return elNew;
        }
    }
}
