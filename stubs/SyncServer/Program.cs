// Stand-in for the synchronisation web service Synchronisation_1_2_1_Api, which can't be had
// here. It answers, as SOAP 1.1 on 127.0.0.1, the three operations that WelroTro's client calls:
// setInitFlagAction, getWithStatut and setWithStatut. It checks the api_key, usermail and
// password headers against its arguments, keeps the account's records in an XML store file,
// returns them with their SHA-1 appended, and stores each record it receives in place of the one
// with the same name and SyncUuid.
//
//   mono SyncServer.exe <port> <api key> <login> <password> <store file>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SyncServer
{
    class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Drasalix = "Drasalix";

        private static string s_apiKey;
        private static string s_login;
        private static string s_password;
        private static string s_storePath;

        static void Main(string[] args)
        {
            s_apiKey = args[1];
            s_login = args[2];
            s_password = args[3];
            s_storePath = Path.GetFullPath(args[4]);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + args[0] + ", store " + s_storePath);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status = 200;
                XElement body;
                try
                {
                    body = Answer(XDocument.Load(context.Request.InputStream).Root);
                }
                catch (SoapFault fault)
                {
                    status = 500;
                    body = new XElement(Soap + "Fault",
                        new XElement("faultcode", fault.Code),
                        new XElement("faultstring", fault.Message));
                }
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + status + " " + body.Name.LocalName);

                byte[] response = new UTF8Encoding(false).GetBytes(
                    new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body))
                        .ToString(SaveOptions.DisableFormatting));
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = response.Length;
                context.Response.OutputStream.Write(response, 0, response.Length);
                context.Response.Close();
            }
        }

        // The body of the answer to one request envelope.
        private static XElement Answer(XElement envelope)
        {
            XElement header = envelope.Element(Soap + "Header");
            XElement request = envelope.Element(Soap + "Body").Elements().First();
            if (HeaderValue(header, "api_key") != s_apiKey)
                throw new SoapFault("INVALID_API_KEY", "Clé d'API invalide");
            if (HeaderValue(header, "usermail") != s_login)
                throw new SoapFault("INVALID_USER", "Utilisateur inconnu");
            if (Encoding.UTF8.GetString(Convert.FromBase64String(HeaderValue(header, "password"))) != s_password)
                throw new SoapFault("INVALID_PASSWORD", "Mot de passe incorrect");

            string result;
            switch (request.Name.LocalName)
            {
                case "setInitFlagAction":
                    result = "1";
                    break;
                case "getWithStatut":
                    string records = LoadStore().ToString(SaveOptions.DisableFormatting);
                    result = records + Sha1(records);
                    break;
                case "setWithStatut":
                    Store((string)request.Element("xml") ?? "");
                    result = "1";
                    break;
                default:
                    throw new SoapFault("Client", "Opération inconnue : " + request.Name.LocalName);
            }
            return new XElement(Drasalix + (request.Name.LocalName + "Response"), new XElement("return", result));
        }

        private static string HeaderValue(XElement header, string name)
        {
            return header == null ? null : (string)header.Elements().FirstOrDefault(el => el.Name.LocalName == name);
        }

        // Checks the SHA-1 that ends the text, then stores each record of the XML before it.
        private static void Store(string xml)
        {
            if (xml.Length < 40 || !Sha1(xml.Substring(0, xml.Length - 40)).Equals(xml.Substring(xml.Length - 40), StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("INVALID_XSD", "Empreinte SHA-1 incorrecte");
            XElement received;
            try
            {
                received = XElement.Parse(xml.Substring(0, xml.Length - 40));
            }
            catch (XmlException e)
            {
                throw new SoapFault("INVALID_XSD", "XML illisible : " + e.Message);
            }

            XElement store = LoadStore();
            foreach (XElement record in received.Elements())
            {
                string uuidName = record.Name.LocalName.Substring(0, 3) + "1";
                XElement stored = store.Elements(record.Name)
                    .FirstOrDefault(el => (string)el.Element(uuidName) == (string)record.Element(uuidName));
                if (stored != null)
                    stored.ReplaceWith(record);
                else
                    store.Add(record);
            }
            store.Save(s_storePath);
        }

        private static XElement LoadStore()
        {
            return File.Exists(s_storePath) ? XElement.Load(s_storePath) : new XElement("Synchronisation");
        }

        private static string Sha1(string text)
        {
            using (SHA1 sha1 = SHA1.Create())
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }

    class SoapFault : Exception
    {
        public readonly string Code;

        public SoapFault(string code, string message) : base(message)
        {
            Code = code;
        }
    }
}
