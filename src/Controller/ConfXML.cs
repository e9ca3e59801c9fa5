/*
 * Stores one login and password per base in an XML file at a fixed path. Each base gets a Sheet
 * element whose Name attribute is the base, with the login in its screen child and the password in
 * its Error child, both passed through Crypt with the passphrase. The constructor creates or reads
 * the file, and SetConf updates or appends that Sheet and saves. The getters and setters only
 * change memory.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WelroTro.Controller 
{
    class ConfXML
    {
        private const String CheminConf = @"c:\xmodem\Sync.xml";
        private String m_login;
        private String mdp;
        private String m_base;
        /// <summary>
        /// Set only by the constructor when a Sheet for the base was read; SetConf uses it to
        /// choose between updating and appending.
        /// </summary>
        private bool BaseAlreadyInConf = false;
        private XElement FichierConf;
        String passPhrase = "PASSPHRASE_PLACEHOLDER";

        public ConfXML(String Base)
        {
            TextReader _tr;
            m_login = "";
            mdp = "";
            m_base = Base;
            if (!File.Exists(CheminConf))
            {
                // With no file yet, an empty root is written to disk and login and password stay
                // empty strings.
                _tr = new StringReader("<Racine></Racine>");   
                FichierConf = XElement.Load(_tr);
                FichierConf.Save(CheminConf);
            }
            else
            {
                FichierConf = XElement.Load(CheminConf);
                var toChange = from el in FichierConf.Elements("Sheet")
                               where (string)el.Attribute("Name") == Base
                               select el;
                // If several Sheets share the same Name, the values of the last one win.
                foreach (XElement tmp in toChange)
                {
                    m_login = Crypt.Decrypt(tmp.Element("screen").Value, passPhrase);
                    mdp = Crypt.Decrypt(tmp.Element("Error").Value, passPhrase);
                    BaseAlreadyInConf = true;
                }
            }
        }



        public String Getlogin()
        {
            return m_login;
        }

        public String GetMdp()
        {
            return mdp;
        }

        public void Setlogin(String login)
        {
            m_login = login;
        }

        public void SetMdp(String Mpass)
        {
            mdp = Mpass;
        }

        public bool SetConf(string login, String Motdepasse)
        {
            m_login = login;
            mdp = Motdepasse;
            TextReader _tr;
            XElement _xe;
            if (BaseAlreadyInConf)
            {
                var toChange = from el in FichierConf.Elements("Sheet")
                               where (string)el.Attribute("Name") == m_base
                               select el;

                foreach (XElement el in toChange)
                {
                    el.Element("screen").Value = Crypt.Encrypt(m_login, passPhrase);
                    el.Element("Error").Value = Crypt.Encrypt(mdp, passPhrase);
                }
            }
            else
            {
                // Escaping the base name keeps quotes or ampersands in it from breaking the Name
                // attribute.
                _tr = new StringReader(@"<Sheet Name=""" + System.Security.SecurityElement.Escape(m_base) + @"""><Error>" + Crypt.Encrypt(mdp, passPhrase)
                    + @"</Error><screen>" + Crypt.Encrypt(m_login, passPhrase) + @"</screen></Sheet>");
                _xe = XElement.Load(_tr);
                FichierConf.Add(_xe);
            }
            FichierConf.Save(CheminConf);
            return true;
        }
    }
}
