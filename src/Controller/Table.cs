using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using WelroTro.Model;
using WelroTro.view;

namespace WelroTro.Controller
{
    /// <summary>
    /// One Access table synchronised with one kind of SOAP record. Each row of m_correspondance
    /// holds the Access column (as DataSet XML writes it), the SOAP element, a label (for an MBS
    /// row, the Access table the code refers to), the role (PK, OLD_PK, BOTH or MBS) and the
    /// default value of an empty incoming value.
    /// </summary>
    abstract class Table
    {
        protected string m_tableName;
        protected string m_soapElementName;
        protected string m_accessIdColumn = "";
        protected string m_baseName;
        protected string[,] m_correspondance;
        protected SyncDirection m_syncDirection = SyncDirection.BOTH;
        // The local rows, in SOAP form once AccessXMLFormat has run.
        protected XElement m_accessXml;
        // The records received from the service.
        protected XElement m_soapXml;
        // The choice remembered for this table by the conflict dialog.
        private PrioritaryChoice m_choice = PrioritaryChoice.CHOICE_NONE;

        /// <summary>
        /// Writes the service's records of this table into Access and returns the local records
        /// to send back, or null when the table only receives.
        /// </summary>
        public XElement DoSynchro(XElement retour, string basePath)
        {
            m_baseName = basePath;
            m_soapXml = new XElement(retour);
            SoapXMLFormat();

            // Until a synchronisation has completed, every row is sent; then only the flagged ones.
            m_accessXml = XElement.Parse(XMLAccess.GetXMLFromDB(basePath, m_tableName, Properties.Settings.Default.SynchroComplete));
            AccessXMLFormat();
            GenerateUUIDIfNeeded();
            m_accessXml = GetOnlyValidElements(m_accessXml);

            foreach (XElement soapElement in m_soapXml.Elements(m_soapElementName))
            {
                XElement accessElement = Tools.findElement(m_accessXml, GetPrimaryKeysFromElement(soapElement));
                if (accessElement != null)
                {
                    if (AskChoice(accessElement, soapElement) == PrioritaryChoice.CHOICE_SORAYA)
                        continue;
                    // The row now holds the service's record: nothing of it is left to send.
                    SetValueInAccessTo("FLAG", "", accessElement);
                    accessElement.Remove();
                }
                XmlToBase(soapElement);
            }

            if (m_syncDirection == SyncDirection.SMARTVITALE_TO_SORAYA)
                return null;
            return m_accessXml;
        }

        /// <summary>
        /// Clears the FLAG of the local records that DoSynchro returned, once they have been sent.
        /// </summary>
        public void ClearSentFlags()
        {
            if (m_syncDirection != SyncDirection.SMARTVITALE_TO_SORAYA)
                foreach (XElement accessElement in m_accessXml.Elements())
                    SetValueInAccessTo("FLAG", "", accessElement);
        }

        private PrioritaryChoice AskChoice(XElement accessElement, XElement soapElement)
        {
            if (Manager.globalChoice != PrioritaryChoice.CHOICE_NONE)
                return Manager.globalChoice;
            if (m_choice != PrioritaryChoice.CHOICE_NONE)
                return m_choice;

            using (UserAsk userAsk = new UserAsk())
            {
                userAsk.setComparaisonData(accessElement, soapElement);
                PrioritaryChoice choice = userAsk.ShowDialog() == DialogResult.No ? PrioritaryChoice.CHOICE_SMARTVITALE : PrioritaryChoice.CHOICE_SORAYA;
                if (userAsk._choiceGlobal)
                    Manager.globalChoice = choice;
                if (userAsk._choiceCurrent)
                    m_choice = choice;
                return choice;
            }
        }

        /// <summary>
        /// Trims the fields of the service's records of this table and leaves out those without
        /// an Access column.
        /// </summary>
        protected virtual void SoapXMLFormat()
        {
            foreach (XElement soapElement in m_soapXml.Elements(m_soapElementName))
            {
                XElement fields = new XElement(soapElement);
                soapElement.RemoveAll();
                foreach (XElement field in fields.Elements())
                {
                    SoapXMLFormatSpecialTraitment(fields, field);
                    field.Value = field.Value.Trim();
                    if (GetCorrespondingName(field.Name.LocalName, true) != "NU")
                        soapElement.Add(field);
                }
            }
        }

        /// <summary>
        /// Turns the Access rows into SOAP records: each exchanged column is renamed to its SOAP
        /// element, an MBS code is replaced by the SyncUuid of the row it refers to.
        /// </summary>
        protected virtual void AccessXMLFormat()
        {
            XElement accessXml = m_accessXml;
            m_accessXml = new XElement(accessXml.Name);
            foreach (XElement accessElement in accessXml.Elements())
            {
                XElement newParent = new XElement(m_soapElementName);
                foreach (XElement accessChild in accessElement.Elements())
                {
                    string accessName = accessChild.Name.LocalName;
                    AccessXMLFormatSpecialTraitment(newParent, accessChild);
                    string soapName = GetCorrespondingName(accessName, false);
                    if (soapName == accessName)
                        continue;
                    if (GetFromArray(accessName, Correspondance.FORMAT) == "MBS")
                        accessChild.Value = XMLAccess.searchDataForColumn(m_baseName, GetFromArray(accessName, Correspondance.LABEL),
                            "SyncUuid", XmlConvert.DecodeName(accessName), accessChild.Value, false);
                    accessChild.Name = soapName;
                    newParent.Add(accessChild);
                }
                m_accessXml.Add(newParent);
            }
        }

        /// <summary>
        /// Gives a new SyncUuid to each local record without one, and writes it into the Access
        /// row found by its old keys.
        /// </summary>
        protected virtual void GenerateUUIDIfNeeded()
        {
            string uuidName = GetShortElementName() + "1";
            foreach (XElement accessElement in m_accessXml.Elements())
            {
                // DataSet XML leaves out a null column.
                XElement uuid = Tools.findElementByName(accessElement, uuidName);
                if (uuid == null)
                    accessElement.AddFirst(uuid = new XElement(uuidName, ""));
                if (uuid.Value != "")
                    continue;

                uuid.Value = Guid.NewGuid().ToString();
                try
                {
                    SetValueInAccessTo("SyncUuid", uuid.Value, accessElement, true);
                }
                catch (Exception e)
                {
                    System.IO.File.WriteAllText(@"c:\xmodem\error_uuid_" + DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".txt", e.Message);
                }
            }
        }

        /// <summary>
        /// Keeps the local records that have a primary key value; the others are logged.
        /// </summary>
        protected virtual XElement GetOnlyValidElements(XElement elRoot)
        {
            XElement valid = new XElement(elRoot.Name);
            foreach (XElement el in elRoot.Elements())
            {
                if (GetPrimaryKeysFromElement(el).Any(key => key.Key != "Name" && key.Value == ""))
                    Tools.JournalErreurSync(m_soapElementName, "GetOnlyValidElementsPrimKey", el.ToString());
                else
                    valid.Add(el);
            }
            return valid;
        }

        /// <summary>
        /// Writes one record of the service into Access: an update of the row with its primary
        /// keys when there is one, else an insert.
        /// </summary>
        protected void XmlToBase(XElement element)
        {
            Dictionary<string, string> set = new Dictionary<string, string>();
            Dictionary<string, string> where = GetPrimaryKeysFromElement(element, true);
            foreach (XElement child in element.Elements())
            {
                if (XmlToBaseSpecialTraitment(child, element, set, where))
                    continue;
                string soapName = child.Name.LocalName;
                string column = XmlConvert.DecodeName(GetCorrespondingName(soapName, true));
                if (column == soapName || where.ContainsKey(column))
                    continue;
                set[column] = child.Value != "" ? child.Value : GetFromArray(soapName, Correspondance.DEFAULT);
            }

            bool insert = true;
            XmlToBaseSpecialPostTraitment(element, set, where, ref insert);
            if (insert && where.All(key => XMLAccess.searchDataForColumn(m_baseName, m_tableName, key.Key, key.Key, key.Value, false) != ""))
                insert = false;

            if (insert)
                XMLAccess.InsertDataForTable(m_baseName, m_tableName, Tools.MergeStringDictionary(set, where), m_accessIdColumn);
            else
                XMLAccess.UpdateDataForTable(m_baseName, m_tableName, set, where, true);
        }

        /// <summary>
        /// The primary keys (or the old keys) of a record: keyed by Access column for a query,
        /// else by SOAP element with the record name, as Tools.findElement takes them.
        /// </summary>
        protected virtual Dictionary<string, string> GetPrimaryKeysFromElement(XElement element, bool forAccess = false, bool isOldKeys = false)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            if (!forAccess)
                keys.Add("Name", m_soapElementName);
            for (int i = 0; i < m_correspondance.GetLength(0); i++)
            {
                if (m_correspondance[i, (int)Correspondance.FORMAT] != (isOldKeys ? "OLD_PK" : "PK"))
                    continue;
                string soapName = m_correspondance[i, (int)Correspondance.SOAP];
                XElement key = Tools.findElementByName(element, soapName);
                string value = key == null ? "" : GetPrimaryKeysFromElementSpecialTraitment(key, key.Value, forAccess);
                keys.Add(forAccess ? XmlConvert.DecodeName(m_correspondance[i, (int)Correspondance.ACCESS]) : soapName, value);
            }
            return keys;
        }

        /// <summary>
        /// Writes one value into the Access row of a record, found by its primary keys or by its
        /// old keys.
        /// </summary>
        protected virtual void SetValueInAccessTo(string columnName, string value, XElement element, bool isOldKeys = false)
        {
            Dictionary<string, string> set = new Dictionary<string, string>() { { columnName, value } };
            XMLAccess.UpdateDataForTable(m_baseName, m_tableName, set, GetPrimaryKeysFromElement(element, true, isOldKeys), true);
        }

        /// <summary>
        /// The Access name of a SOAP element, or the SOAP name of an Access column; an unknown
        /// name comes back as it is.
        /// </summary>
        protected string GetCorrespondingName(string name, bool toAccess)
        {
            int from = (int)(toAccess ? Correspondance.SOAP : Correspondance.ACCESS);
            int to = (int)(toAccess ? Correspondance.ACCESS : Correspondance.SOAP);
            for (int i = 0; i < m_correspondance.GetLength(0); i++)
                if (m_correspondance[i, from] == name)
                    return m_correspondance[i, to];
            return name;
        }

        /// <summary>
        /// One column of the row of m_correspondance naming this Access column or SOAP element.
        /// </summary>
        protected string GetFromArray(string name, Correspondance column)
        {
            for (int i = 0; i < m_correspondance.GetLength(0); i++)
                if (m_correspondance[i, (int)Correspondance.ACCESS] == name || m_correspondance[i, (int)Correspondance.SOAP] == name)
                    return m_correspondance[i, (int)column];
            return "";
        }

        protected string GetShortElementName()
        {
            return m_soapElementName.Substring(0, 3);
        }

        protected virtual void AccessXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
        }

        protected virtual void SoapXMLFormatSpecialTraitment(XElement elParent, XElement element)
        {
        }

        // True when the element has been written into set (or is to be left out).
        protected virtual bool XmlToBaseSpecialTraitment(XElement element, XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where)
        {
            return false;
        }

        protected virtual void XmlToBaseSpecialPostTraitment(XElement elParent, Dictionary<string, string> set, Dictionary<string, string> where, ref bool insert)
        {
        }

        protected virtual string GetPrimaryKeysFromElementSpecialTraitment(XElement element, string value, bool forAccess)
        {
            return value;
        }
    }
}
