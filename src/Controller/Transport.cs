/*
 * Converts transport records between rows of an Access table and SOAP "Transport" elements, in
 * both directions. Each Access row holds an outbound trip in plain columns and a return trip in
 * the same columns prefixed with "R". AccessXMLFormat splits every row into two SOAP elements
 * marked by IsRetour. XmlToBaseSpecialTraitment and XmlToBaseSpecialPostTraitment fold a received
 * return element back into the R-prefixed columns, on the outbound row when that row exists.
 * Column names go through the correspondance grid built in the constructor, while dates, hours,
 * tariff flags and driver, vehicle, insured and beneficiary codes are rewritten through lookups in
 * other Access tables. IsReturnTransport and the overridden key lookup let the base code address
 * the right set of columns for either trip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using System.Data.OleDb;
using WelroTro.Model;

namespace WelroTro.Controller
{
    class Transport : Table
    {
        /// <summary>
        /// The member names are also the Access tariff flag columns and the only tokens accepted
        /// from the comma-separated Tra9 list when writing to Access.
        /// </summary>
        private enum TarifType
        {
            A,
            B,
            C,
            D,
            NV
        }
        
        protected XElement m_accessElementAller;
        protected XElement m_accessElementRetour;
        /// <summary>
        /// Format "PK" marks the key column, and "BOTH" marks columns copied into both the outbound
        /// and the return element. Return-trip columns have no rows of their own: AccessXMLFormat
        /// finds their SOAP name by stripping the leading "R". The five tariff rows share one label
        /// because their values are merged into the single Tra9 list.
        /// </summary>
        public Transport() : base()
        {
            /* TABLE */
            m_tableName = "SerieAttente2";
            m_soapElementName = "Transport";
            m_accessIdColumn = "CodeSérie";
            m_syncDirection = SyncDirection.SMARTVITALE_TO_SORAYA;

            m_accessElementAller = new XElement("Synchronisation");
            m_accessElementRetour = new XElement("Synchronisation");

            // AccessName, SoapName, Label, Format, Default
            m_correspondance = new string[,]
            {
                {"SyncUuid","Tra1","","PK", ""},
                {"IsRetour","Tra2","","", ""},
                {"InverseSyncUuid","Tra3","","", ""},
                {"Nom","Tra4","", "", ""},
                {"DépartDate", "Tra5","Date_de_départ","", ""},
                {"DépartHeure", "Tra5Bis","Heure_de_départ","", ""},
                {"DépartLieu","Tra6","Lieu_de_départ","", ""},
                {"ArrivéeDate","Tra7","Date_Arrivée","", ""},
                {"ArrivéeHeure","Tra7Bis","Heure_Arrivée","", ""},
                {"ArrivéeLieu","Tra8","Lieu_Arrivée","", ""},
                {"A","Tra9","Tarif","", ""},
                {"B","Tra9Bis","Tarif","", ""},
                {"C","Tra9Ter","Tarif","", ""},
                {"D","Tra9Qua","Tarif","", ""},
                {"NV","Tra9Qui","Tarif","", ""},
                {"Distance","Tra10","Distance_de_jour","", ""},
                {"DistanceNuit","Tra11","Distance_de_nuit","", ""},
                {"Péage","Tra12","Péage","", ""},
                {"Compteur","Tra13","Compteur","", ""},
                {"NbreMaladeS","Tra14","Nombres_de_malades","", ""},
                {"CodeChauffeur","Tra15","Numéro_du_chauffeur","", ""},
                {"CodeVehicule","Tra16","Numéro_du_Véhicule","", ""},
                {"CodeSerieAttente","Tra17","Code_Patient","BOTH", ""},
                {"CodeSerieAttente2","Tra18","Code_Ayant_Droit","BOTH", ""},
                {"NU","Tra19","DateUpdate","", ""},
            };
        }

        /// <summary>
        /// Replaces m_accessXml with a new root of the same name. For each Access row it holds an
        /// outbound element with IsRetour "0" and a return element with IsRetour "1", and both
        /// carry the row's CodeSérie. Returns at once when m_accessXml is null.
        /// </summary>
        protected override void AccessXMLFormat()
        {
            if (m_accessXml == null)
                return;
            XElement tempAccessXml = m_accessXml;
            m_accessXml = new XElement(m_accessXml.Name);
            foreach (XElement accEl in tempAccessXml.Elements())
            {
                //Build Transport Aller XElement
                XElement soapAllerXml = new XElement(m_soapElementName);
                soapAllerXml.Add(new XElement("IsRetour","0"));
                soapAllerXml.Add(new XElement("CodeSérie", Tools.getElementValue(accEl, "CodeSérie")));

                //Build Transport Retour XElement
                XElement soapRetourXml = new XElement(m_soapElementName);
                soapRetourXml.Add(new XElement("IsRetour","1"));
                soapRetourXml.Add (new XElement ("CodeSérie", Tools.getElementValue (accEl, "CodeSérie")));

                //Search corresponding Soap names in correspondance grid
                foreach (XElement subEl in accEl.Elements())
                {
                    string accessName = subEl.Name.ToString();
                    string soapName = GetCorrespondingName(accessName, false);
                    string soapFormat = GetFromArray(subEl.Name.LocalName, Correspondance.FORMAT);
                
                    // A name that comes back unchanged is treated as having no grid entry. Such a
                    // column is kept only if it starts with "R", so CodeSérie, added explicitly
                    // above, is not added twice.
                    if (soapName != accessName)
                    {
                        // Special treatment runs before the rename because it switches on the
                        // Access name. It also edits siblings already in the parent, so DépartDate
                        // must precede DépartHeure, ArrivéeDate must precede ArrivéeHeure, and A
                        // must precede the other tariff columns in the row for the merge into
                        // Tra5, Tra7 and Tra9 to happen.
                        AccessXMLFormatSpecialTraitment(soapAllerXml, subEl);
                        subEl.Name = soapName;
                        // subEl still has the Access row as its parent, so LINQ to XML adds a copy
                        // here. That is what allows a BOTH column to be added to the return
                        // element as well.
                        soapAllerXml.Add(subEl);

                        if(soapFormat == "BOTH")
                        {
                            // On this pass subEl already has its SOAP name, so no case in the
                            // special treatment matches and the value is added as it was formatted
                            // for the outbound element.
                            AccessXMLFormatSpecialTraitment(soapRetourXml, subEl);
                            subEl.Name = soapName;
                            soapRetourXml.Add(subEl);    
                        }
                    }
                    else if(accessName.ElementAt(0) == 'R')
                    {
                        // Example: RDépartLieu is stripped to DépartLieu, maps to Tra6 and goes
                        // only into the return element. An R column whose remainder has no mapping
                        // is skipped.
                        soapName = GetCorrespondingName(accessName.Substring(1), false);
                        if(soapName == accessName.Substring(1))
                            continue;
                        AccessXMLFormatSpecialTraitment(soapRetourXml, subEl);
                        subEl.Name = soapName;
                        soapRetourXml.Add(subEl);
                    }
                }
                // Both elements are appended for every row, so the new root holds twice as many
                // children as the source.
                m_accessXml.Add(soapAllerXml);
                m_accessXml.Add(soapRetourXml);
            }
            Tools.JournalisationDebug("Transport", "AccessXMLFormat", "tempAccessXml", tempAccessXml.ToString());
            Tools.JournalisationDebug("Transport", "AccessXMLFormat", "m_accessXml", m_accessXml.ToString());
        }

        /// <summary>
        /// Walks the formatted elements in m_accessXml and looks for the child named by
        /// GetShortElementName followed by "1". Elements without that child, or with a non-empty
        /// value in it, are left untouched.
        /// </summary>
        protected override void GenerateUUIDIfNeeded()
        {
            string nomAccessUuidColumn = GetShortElementName() + "1";
            XElement soapUuidColumn;

            foreach (XElement soapElement in m_accessXml.Elements())
            {
                soapUuidColumn = Tools.findElementByName(soapElement, nomAccessUuidColumn);
                if (soapUuidColumn == null)
                    continue;
                if (soapUuidColumn.Value != "")
                    continue;

                // Only empty identifiers get a new GUID, which is written back to the Access
                // SyncUuid (RSyncUuid for a return record) using the old keys. A failed write is
                // logged to a file and does not stop the loop.
                soapUuidColumn.Value = System.Guid.NewGuid().ToString();
                try
                {
                    // isOldKeys is true, so GetPrimaryKeysFromElement leaves the key values
                    // without the return prefix. Only the target column name tells the two trips
                    // apart.
                    SetValueInAccessTo(IsReturnTransport(soapElement) ? "RSyncUuid" : "SyncUuid", soapUuidColumn.Value, soapElement, true);
                }
                catch (System.Exception e)
                {
                    System.IO.File.WriteAllText(@"c:\xmodem\error_uuid_" + DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".txt", e.Message);
                }
            }
        }

        /// <summary>
        /// Updates a single column of the Access row matched by the element's primary keys. The
        /// keys come from the override below, so for a return element they carry the "R" prefix
        /// unless isOldKeys is set.
        /// </summary>
        protected override void SetValueInAccessTo(string columnName, string value, XElement element, bool isOldKeys = false)
        {
            Dictionary<string, string> dataToSet = new Dictionary<string, string>
            {
                {columnName, value}
            };
            Dictionary<string, string> dataWhere = GetPrimaryKeysFromElement(element, true, isOldKeys);

            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, dataToSet, dataWhere, true);
        }

        protected bool IsReturnTransport(XElement element)
        {
            // IsRetour is the name AccessXMLFormat writes and Tra2 is its SOAP name, so elements
            // built from Access and elements received over SOAP are both recognised. Any value
            // other than "1" counts as outbound.
            return Tools.getElementValue(element, "IsRetour") == "1" || Tools.getElementValue(element, "Tra2") == "1";
        }

        //Handle retour possibility 
        protected override Dictionary<string, string> GetPrimaryKeysFromElement(XElement soapElement, bool forAccess = false, bool isOldKeys = false)
        {
            // For Access, with current keys and a return element, every key value except the one
            // under "Name" gets "R" in front. In all other cases the base keys are returned
            // unchanged.
            Dictionary<string, string> primaryKeys = base.GetPrimaryKeysFromElement(soapElement, forAccess, isOldKeys);

            // Looping over a copy lets primaryKeys be written during the loop without invalidating
            // its enumerator.
            Dictionary<string, string> updateKeys = new Dictionary<string, string>(primaryKeys);
            if (forAccess && !isOldKeys && IsReturnTransport(soapElement))
            {
                foreach (KeyValuePair<string, string> pair in updateKeys)
                    if (pair.Key != "Name")
                        primaryKeys[pair.Key] = "R" + pair.Value;
            }
            return primaryKeys;
        }

        /// <summary>
        /// Changes the element in place and may also write into the parent it is joining. Each case
        /// lists the plain column name and its R-prefixed form.
        /// </summary>
        protected override void AccessXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
            switch (element.Name.ToString())
            {
                case "DépartDate":
                case "ArrivéeDate":
                case "RDépartDate":
                case "RArrivéeDate":
                    element.Value = Tools.formatDate(element.Value, true);
                    break;

                case "DépartHeure":
                case "ArrivéeHeure":
                case "RDépartHeure":
                case "RArrivéeHeure":
                    {
                        // Example: DépartHeure appends a space and the formatted hour to Tra5, so
                        // Tra5 ends up holding date and hour. If Tra5 is not yet in the parent,
                        // the hour stays only in the element itself.
                        bool depart = element.Name.ToString() == "DépartHeure" || element.Name.ToString() == "RDépartHeure";
                        string targetName = depart ? "Tra5" : "Tra7";
                        XElement correspondingEl = Tools.findElementByName(elParent, targetName);
                        if (correspondingEl != null)
                            correspondingEl.Value = (correspondingEl.Value + " " + Tools.formatHour(element.Value));
                    }
                    break;

                case "A":
                case "RA":
                case "B":
                case "RB":
                case "C":
                case "RC":
                case "D":
                case "RD":
                case "NV":
                case "RNV":
                    {
                        XElement correspondingEl = Tools.findElementByName(elParent, "Tra9");
                        // A true flag becomes its column name without the return prefix, for example
                        // "B" for B or RB; anything else becomes empty. Tariff A (or RA) is never
                        // appended to Tra9, and its element keeps the value "A".
                        element.Value = (element.Value.ToUpper() == "TRUE" ? element.Name.ToString().TrimStart('R') : "");
                        if (element.Value == "A" || element.Value == "RA" || element.Value == "")
                            break;
                        // Example: with A and C true and B false, Tra9 ends as "A,C", Tra9Bis is
                        // empty and Tra9Ter holds "C". With A false, Tra9 starts empty and becomes
                        // "C".
                        if (correspondingEl != null)
                            correspondingEl.Value = correspondingEl.Value + (correspondingEl.Value != "" ? "," : "") + element.Value;
                    }
                    break;

                case "CodeChauffeur":
                case "RCodeChauffeur":
                    // Replaces the local driver code with the SyncUuid of the Chauffeurs row that
                    // has this CodeChauffeur. The vehicle case below does the same with Véhicule.
                    element.Value = XMLAccess.searchDataForColumn(m_baseName, "Chauffeurs", "SyncUuid", "CodeChauffeur", element.Value, true);
                    break;

                case "CodeVehicule":
                case "RCodeVehicule":
                    element.Value = XMLAccess.searchDataForColumn(m_baseName, "Véhicule", "SyncUuid", "CodeVehicule", element.Value, true);
                    break;

                case "CodeSerieAttente":
                    // Turns the series code into the insured's SyncUuid by going through
                    // ListeSerieAttente and then Assurés. The raw code is kept when either lookup
                    // comes back empty. A beneficiary found the same way is added to the parent as
                    // an extra Tra18 child. There is no case for the R-prefixed column.
                    string codeAssure = XMLAccess.searchDataForColumn(m_baseName, "ListeSerieAttente", "CodeAssuré", "CodeSerieAttente", element.Value, true);
                    string codeAyantDroit = XMLAccess.searchDataForColumn(m_baseName, "ListeSerieAttente", "CodeAyantDroit", "CodeSerieAttente", element.Value, true);
                    string tempAssure = "";
                    string tempAyantDroit = "";
                    if (codeAssure != null && codeAssure != "")
                    {
                        tempAssure = XMLAccess.searchDataForColumn(m_baseName, "Assurés", "SyncUuid", "CodeAssuré", codeAssure, true);
                        if (tempAssure != "")
                            element.Value = tempAssure;
                    }
                    if (codeAyantDroit != null && codeAyantDroit != "")
                    {
                        tempAyantDroit = XMLAccess.searchDataForColumn(m_baseName, "Ayant Droit", "SyncUuid", "CodeAyantDroit", codeAyantDroit, true);
                        if (tempAyantDroit != "")
                            elParent.Add(new XElement("Tra18", tempAyantDroit));
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds m_soapXml from a deep copy so children can be moved while the copy is iterated.
        /// Children that are not Transport elements pass through unchanged, Transport elements
        /// without Tra17 are dropped, and the rest are rebuilt child by child.
        /// </summary>
        protected override void SoapXMLFormat()
        {
            if (m_soapXml == null)
                return;
            XElement tempSoapXml = new XElement(m_soapXml);
            m_soapXml.RemoveAll();
            foreach (XElement soapEl in tempSoapXml.Elements())
            {
                if (soapEl.Name != m_soapElementName)
                {
                    m_soapXml.Add(soapEl);
                    continue;
                }
                XElement correspondingSerie = Tools.findElementByName(soapEl, "Tra17");
                if (correspondingSerie == null)
                    continue;
                XElement tempSoapEl = new XElement(soapEl);
                soapEl.RemoveAll();
                foreach (XElement subEl in tempSoapEl.Elements())
                {
                    // The copy is passed as the parent, so lookups of sibling elements still see
                    // every original child.
                    SoapXMLFormatSpecialTraitment(tempSoapEl, subEl);
                    subEl.Value = subEl.Value.Trim();

                    switch(subEl.Name.ToString())
                    {
                        // This continue applies to the foreach, so Tra4 and Tra19 are left out of
                        // the rebuilt element.
                        case "Tra4":
                        case "Tra19":
                            continue;
                    }
                    soapEl.Add(subEl);
                }
                m_soapXml.Add(soapEl);
            }
            Tools.JournalisationDebug("Transport", "SoapXMLFormat", "tempSoapXml", tempSoapXml.ToString());
            Tools.JournalisationDebug("Transport", "SoapXMLFormat", "m_soapXml", m_soapXml.ToString());
        }

        /// <summary>
        /// Turns one SOAP child into entries of set for the Access row. Returns true when the child
        /// was handled here, and false for children not listed or whose insured or beneficiary
        /// cannot be resolved. The "R" added here covers only the columns written by these cases;
        /// XmlToBaseSpecialPostTraitment prefixes the remaining keys.
        /// </summary>
        protected override bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            string prefix = IsReturnTransport(elParent) ? "R" : "";
            switch (element.Name.ToString())
            {
                case "Tra1":
                    // The key value itself is not written here; only the row is flagged as
                    // selected.
                    set.Add("Selection", "True");
                    break;
                    
                // Counted as handled without writing anything, so these values never reach an
                // Access column on this path.
                case "Tra2":
                case "Tra3":
                case "Tra4":
                case "Tra19":
                    break;
                
                case "Tra5":
                    // Values shorter than 19 characters are ignored. Otherwise the first ten
                    // characters become the date and characters 11 to 18 the hour, skipping the
                    // separator at index 10.
                    if (element.Value.Length < 19)
                        break;
                    string date = element.Value.Substring(0, 10);
                    string heure = element.Value.Substring(11, 8);
                    set.Add(prefix + "DépartDate", date);
                    set.Add(prefix + "DépartHeure", heure);
                    break;

                case "Tra7":
                    if (element.Value.Length < 19)
                        break;
                    string date2 = element.Value.Substring (0, 10);
                    string heure2 = element.Value.Substring (11, 8);
                    set.Add(prefix + "ArrivéeDate", date2);
                    set.Add(prefix + "ArrivéeHeure", heure2);
                    break;

                case "Tra9":
                    // Example: "A,NV" on a return element sets RA and RNV to "True". Empty pieces,
                    // such as those from an empty value or a trailing comma, are not enum names
                    // and are skipped.
                    string[] tarifs = element.Value.Split(',');
                    foreach (string tarif in tarifs)
                    {
                        if (!Enum.GetNames(typeof(TarifType)).Contains<String>(tarif))
                        {
                            continue;
                        }
                        set.Add(prefix + tarif, "True");
                    }
                    break;

                case "Tra15":
                    // This is the reverse of the Access-side lookup: the driver's SyncUuid is
                    // turned back into CodeChauffeur. Nothing is set when no driver matches.
                    string codeChauffeur = XMLAccess.searchDataForColumn(m_baseName, "Chauffeurs", "CodeChauffeur", "SyncUuid", element.Value, false);
                    if (codeChauffeur != "")
                        set.Add(prefix + "CodeChauffeur", codeChauffeur);
                    break;

                case "Tra16":
                    string codeVehicule = XMLAccess.searchDataForColumn(m_baseName, "Véhicule", "CodeVehicule", "SyncUuid", element.Value, false);
                    if (codeVehicule != "")
                        set.Add(prefix + "CodeVehicule", codeVehicule);
                    break;

                case "Tra17":
                    // Tra17 holds the insured's SyncUuid. The series already linked to this
                    // transport's SyncUuid (the R column for a return) comes first, then the
                    // insured's existing series. Otherwise a new series row is inserted with zero
                    // totals and no beneficiary.
                    string syncUuid = Tools.getElementValue(elParent, "Tra1");
                    string syncUuidName = prefix + "SyncUuid";

                    //Check if already exists
                    string codeAssure = XMLAccess.searchDataForColumn(m_baseName, "Assurés", "CodeAssuré", "SyncUuid", element.Value, false);
                    string transportCodeSerieAttente = XMLAccess.searchDataForColumn(m_baseName, m_tableName, "CodeSerieAttente", syncUuidName, syncUuid, false);
                    string listeCodeSerieAttente = XMLAccess.searchDataForColumn(m_baseName, "ListeSerieAttente", "CodeSerieAttente", "CodeAssuré", codeAssure, true);
                    // The three lookups above always run. This check only prevents any write when
                    // the insured is unknown.
                    if (codeAssure == "")
                        return false;
                    if (transportCodeSerieAttente != "" || listeCodeSerieAttente != "")
                    {
                        string codeSerieAttente = transportCodeSerieAttente != "" ? transportCodeSerieAttente : listeCodeSerieAttente;
                        // Whichever series is found is reassigned to this insured before it is
                        // used.
                        XMLAccess.UpdateDataForTable(m_baseName, "ListeSerieAttente",
                            new Dictionary<string, string>
                            {
                                {"CodeAssuré",  codeAssure}
                            }, new Dictionary<string, string>
                            {
                                {"CodeSerieAttente", codeSerieAttente}
                            }, true);
                        // This uses Add, so this case must run before Tra18 writes the same key.
                        // Otherwise Add would throw on the duplicate key.
                        set.Add("CodeSerieAttente", codeSerieAttente);
                    }
                    else
                    {
                        Dictionary<string, string> paramSet = new Dictionary<string, string>
                            {
                                {"CodeAssuré", codeAssure},
                                {"TotalFacture", "0"},
                                {"Remise", "0"},
                                {"AyantDroit", "False"},
                                {"CodeAyantDroit", "0"}
                            };
                        Int32 insertedDataId = XMLAccess.InsertDataForTable(m_baseName, "ListeSerieAttente", paramSet, "CodeSerieAttente");
                        set.Add("CodeSerieAttente", insertedDataId.ToString());
                    }
                    break;

                case "Tra18":
                    //Check if already exists
                    string codeAyantDroit = XMLAccess.searchDataForColumn(m_baseName, "Ayant Droit", "CodeAyantDroit", "SyncUuid", element.Value, false);
                    // Tra18 holds the beneficiary's SyncUuid. Both the beneficiary code and its
                    // insured code are read from "Ayant Droit", and the method returns false if
                    // either one is missing.
                    codeAssure = XMLAccess.searchDataForColumn(m_baseName, "Ayant Droit", "CodeAssuré", "SyncUuid", element.Value, false);
                    listeCodeSerieAttente = XMLAccess.searchDataForColumn(m_baseName, "ListeSerieAttente", "CodeSerieAttente", "CodeAyantDroit", codeAyantDroit, true);

                    if (codeAyantDroit == "")
                        return false;

					if(codeAssure == "")
						return false;

                    if (listeCodeSerieAttente == "")
                    {
                        Dictionary<string, string> paramSet = new Dictionary<string, string>
                            {
                                {"CodeAssuré", codeAssure},
                                {"TotalFacture", "0"},
                                {"Remise", "0"},
                                {"AyantDroit", "True"},
                                {"CodeAyantDroit", codeAyantDroit}
                            };
                        Int32 insertedDataId = XMLAccess.InsertDataForTable(m_baseName, "ListeSerieAttente", paramSet,
                                                                            "CodeSerieAttente");
                        // The beneficiary's series takes the place of the insured's one set by Tra17.
                        set["CodeSerieAttente"] = insertedDataId.ToString();
                    }
                    else
                    {
                        // The beneficiary's existing series is flagged as a beneficiary series
                        // rather than recreated.
                        XMLAccess.UpdateDataForTable(m_baseName, "ListeSerieAttente",
                            new Dictionary<string, string>
                            {
                                {"AyantDroit", "True"},
                                {"CodeAyantDroit", codeAyantDroit}
                            }, new Dictionary<string, string>
                            {
                                {"CodeSerieAttente", listeCodeSerieAttente}
                            }, true);
                        // Assigning through the indexer overwrites the key set by Tra17 instead of
                        // throwing.
                        set["CodeSerieAttente"] = listeCodeSerieAttente;
                    }
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Acts only on return elements, rewriting the prepared set and where so the data lands in
        /// R-prefixed columns. CodeSerieAttente is dropped. Every other key gets "R" unless it
        /// already starts with it, so RDépartDate is kept as it is and Selection becomes
        /// RSelection.
        /// </summary>
        protected override void XmlToBaseSpecialPostTraitment(XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where, ref bool insert)
        {
            //update certain keys for base insert or update in case of retour
            if (IsReturnTransport(elParent))
            {
                Dictionary<string, string> tempSet = new Dictionary<string, string>(set);
                //Prefix SyncUuid and IsRetour with 'R'
                set.Clear();
                foreach (KeyValuePair<string, string> pair in tempSet)
                    if (pair.Key != "CodeSerieAttente")
                        set.Add(pair.Key.ElementAt(0) != 'R' ? "R" + pair.Key : pair.Key, pair.Value);

                // Tra3 holds the outbound trip's SyncUuid. Looking up SyncUuid by itself only
                // tests whether that outbound row exists, and gives "" when it does not.
                string temp = XMLAccess.searchDataForColumn(m_baseName, m_tableName, "SyncUuid", "SyncUuid", Tools.getElementValue(elParent, "Tra3"), false);
                Dictionary<string, string> tempWhere = new Dictionary<string, string>(where);
                where.Clear();
                // With no outbound row, the where keys are only prefixed, and the caller's insert
                // flag stays as it was.
                if (temp == "")
                {
                    //Select nothing to allow insert
                    foreach (KeyValuePair<string, string> pair in tempWhere)
                        where.Add(pair.Key.ElementAt(0) != 'R' ? "R" + pair.Key : pair.Key, pair.Value);
                }
                else
                {
                    // When the outbound row exists, the return trip is written onto that row.
                    // Insert is turned off, the old where pairs become R-prefixed values to set,
                    // and the row is matched by its SyncUuid alone.
                    insert = false;
                    foreach (KeyValuePair<string, string> pair in tempWhere)
                        set.Add(pair.Key.ElementAt(0) != 'R' ? "R" + pair.Key : pair.Key, pair.Value);
                    where.Add("SyncUuid", temp);
                }
            }
        }
    }
}
