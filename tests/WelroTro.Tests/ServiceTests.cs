/*
 * Talks to the test service directly. XMLSoap downloads and uploads the store, with the password
 * passed through Crypt.Encode64, and the generated WCF client is called raw to see its fault.
 */
using System.IO;
using System.ServiceModel;
using System.Xml.Linq;
using WelroTro.Controller;
using WelroTro.ServSync;
using Xunit;

namespace WelroTro.Tests
{
    /// <summary>
    /// XMLSoap and the WCF client against the service stand-in.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        private readonly Service m_service;

        public ServiceTests(Service service)
        {
            m_service = service;
        }

        [Fact]
        public void StoredRecordsComeBackAndSentRecordsReplaceThemByNameAndSyncUuid()
        {
            File.WriteAllText(m_service.StorePath, "<Synchronisation><Chauffeur><Cha1>cha-1</Cha1><Cha3>Paul &amp; fils</Cha3></Chauffeur>" +
                "<Vehicule><Veh1>cha-1</Veh1><Veh2>Ambulance</Veh2></Vehicule></Synchronisation>");

            // The download runs before the upload, so received holds the store as written above,
            // with the escaped ampersand read back as '&'.
            XElement received = XMLSoap.getXMLSoap(Service.Login, Crypt.Encode64(Service.Password));
            XMLSoap.setXMLSoap(new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true }, Service.Login, Crypt.Encode64(Service.Password),
                XElement.Parse("<Synchronisation><Chauffeur><Cha1>cha-1</Cha1><Cha3>Paul</Cha3></Chauffeur><Chauffeur><Cha1>cha-2</Cha1><Cha3>Luc</Cha3></Chauffeur></Synchronisation>"));

            Assert.Equal("Paul & fils", received.Element("Chauffeur").Element("Cha3").Value);
            // The sent cha-1 driver replaces the stored one in place, and the new cha-2 is
            // appended at the end. The vehicle with the same SyncUuid but another element name is
            // left untouched.
            Assert.Equal("<Synchronisation><Chauffeur><Cha1>cha-1</Cha1><Cha3>Paul</Cha3></Chauffeur><Vehicule><Veh1>cha-1</Veh1><Veh2>Ambulance</Veh2></Vehicule>" +
                "<Chauffeur><Cha1>cha-2</Cha1><Cha3>Luc</Cha3></Chauffeur></Synchronisation>", XElement.Load(m_service.StorePath).ToString(SaveOptions.DisableFormatting));
        }

        [Fact]
        public void WrongPasswordIsAFaultWithItsCode()
        {
            using (Synchronisation_1_2_1_ApiPortTypeClient client = new Synchronisation_1_2_1_ApiPortTypeClient())
            {
                // The client takes the key, the login, the encoded password, 'ALL' and false. With
                // the wrong password the service answers with a fault instead of data.
                FaultException fault = Assert.ThrowsAny<FaultException>(() => client.getWithStatut(Service.ApiKey, Service.Login, Crypt.Encode64("faux"), "ALL", false));
                Assert.Equal("INVALID_PASSWORD", fault.Code.Name);
            }
        }
    }
}
