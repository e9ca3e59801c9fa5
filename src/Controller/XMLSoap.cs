/*
 * Talks to the synchronisation web service through the ServSync client, with the API key as the
 * first argument of each call. getXMLSoap fetches all data, checks that its last 40 characters
 * equal Crypt.sha1 of the rest, escapes stray ampersands and parses it. setXMLSoap drains an
 * element's children into SendSoap, which appends the same kind of hash before sending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace WelroTro.Controller
{
    class XMLSoap
    {
        private static string m_ApiKey = "API_KEY_PLACEHOLDER";

        public static XElement getXMLSoap(string login, string passwordEncoded)
        {
            ServSync.Synchronisation_1_2_1_ApiPortTypeClient wsSynchro = new ServSync.Synchronisation_1_2_1_ApiPortTypeClient();
            String xmlStr = "";
            //Récupère les données du serveur
            //Si erreur retourne null, sauf une faute du service (login refusé...) qui remonte à l'appelant
            try
            {
                xmlStr = wsSynchro.getWithStatut(m_ApiKey, login, passwordEncoded, "ALL", false);
            }
            catch (Exception e) when (!(e is System.ServiceModel.FaultException)) { return null; }

            //Si y'a pas de problème on vérifie la clé
            string endHash = xmlStr.Substring(xmlStr.Length - 40);
            // The trailing 40 characters are the hash; a reply shorter than that throws
            // ArgumentOutOfRangeException above.
            xmlStr = xmlStr.Substring(0, xmlStr.Length - 40);
            string realhash = Crypt.sha1(xmlStr);
            Tools.JournalisationDebug("XMLsoap", "Getxmlsoap", "realhash", realhash);
            Tools.JournalisationDebug("XMLsoap", "Getxmlsoap", "xmlEndHash", endHash);
            //La clé ne correspond pas on retourne null
            if (endHash.ToUpper() != realhash.ToUpper())
                return null;

            //Update du Xml reçu (le & n'est pas accepté dans le Load d'un Xelement)
            String secureResult = Regex.Replace(xmlStr, "&(?!(amp|apos|quot|lt|gt);)", "&amp;");
            // The lookahead spares only the five named entities, so a numeric reference such as
            // &#38; is rewritten to &amp;#38; as well.
            Tools.JournalisationDebug("XMLsoap", "Getxmlsoap", "secureResult", secureResult);

            try
            {
                // A failed write of the debug copy is ignored so it cannot stop the parse.
                File.WriteAllText("c:\\xmodem\\last_xml_get" + DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".xml", secureResult);
            }
            catch (System.Exception)
            {
            }



            TextReader tr = new StringReader(secureResult);
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are rejected, no external resources are resolved and whitespace-only text nodes
            // are dropped.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(tr, settings))
                return XElement.Load(reader);
        }

        public static void setXMLSoap(BackgroundWorker worker, string login, string passwordEncoded, XElement xml)
        {
            // elements is lazy over xml's children, so each Count() sees the current state; this
            // method empties xml.
            IEnumerable<XElement> elements = xml.Elements();
            XElement xmlToSend = new XElement("Synchronisation");
            int dataCount = 0;
            float progress = 50;
            int maxNode = 1;
            Tools.JournalisationDebug("XMLSoap", "setXMLSoap", "maxNode", maxNode.ToString());
            // maxNode is 1, so each child is sent on its own and loopCount equals the number of
            // children.
            int loopCount = elements.Count() / maxNode;
            Tools.JournalisationDebug("XMLSoap", "setXMLSoap", "loopCount", loopCount.ToString());

            //Envoi les données au serveur
            while (elements.Count() != 0)
            {
                xmlToSend.Add(elements.ElementAt(0));
                // Add copies an element that already has a parent, so the original must be removed
                // for the loop to end.
                elements.ElementAt(0).Remove();
                if (++dataCount < maxNode) continue;
                SendSoap(login, passwordEncoded, xmlToSend);
                xmlToSend.RemoveAll();
                dataCount = 0;
                // Progress runs from 50 to 100: with four children the reports are 62, 75, 87 and
                // 100 after truncation.
                progress += 50f / loopCount;
                worker.ReportProgress((int)progress);
            }
            if (!xmlToSend.IsEmpty)
            {
                SendSoap(login, passwordEncoded, xmlToSend);
            }
        }

        public static void SendSoap(string login, string passwordEncoded, XElement xml)
        {
            string xmlStr = xml.ToString();
            // The hash is computed over the XML text alone and appended with no separator.
            xmlStr += Crypt.sha1(xmlStr);
            ServSync.Synchronisation_1_2_1_ApiPortTypeClient wsSynchro = new ServSync.Synchronisation_1_2_1_ApiPortTypeClient();
            try
            {
                wsSynchro.setWithStatut(m_ApiKey, login, passwordEncoded, "ALL", xmlStr, false);
                try
                {
                    Tools.JournalisationDebug("XMLsoap", "SendSoap", "xmlStr", xmlStr);
                    File.WriteAllText("c:\\xmodem\\last_xml_set" + DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".xml",xmlStr);
                }
                catch (System.Exception)
                {
                }
            }
            catch (System.Exception)
            {
                // On any failure the unhashed XML is saved to a timestamped file and logged, then
                // rethrown, which ends setXMLSoap's loop with the remaining children still in xml.
                xml.Save("c:\\xmodem\\xml" + DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".xml");
                Tools.JournalisationDebug("XMLsoap", "SendSoap", "XmlEnvoyéErreur", xmlStr);
                throw;
            }
        }


        public static void SendInitFlag(string login, string passwordEncoded)
        {
            ServSync.Synchronisation_1_2_1_ApiPortTypeClient wsSynchro = new ServSync.Synchronisation_1_2_1_ApiPortTypeClient();
            try
            {
                // Every exception is swallowed, so callers cannot tell whether the flag reached
                // the server.
                wsSynchro.setInitFlagAction(m_ApiKey, login, passwordEncoded);
                try
                {
                    Tools.JournalisationDebug("XMLSoap", "SendInitFlag","SendInitFlag", "SendInitFlag");
                }
                catch (System.Exception)
                {
                }
            }
            catch (System.Exception)
            {

            }
        }
    }
}
