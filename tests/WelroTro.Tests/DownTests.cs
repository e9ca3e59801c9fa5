using System.Xml.Linq;
using WelroTro.Controller;
using Xunit;

namespace WelroTro.Tests
{
    /// <summary>
    /// The service's records written into Access through each table class's own rules.
    /// </summary>
    public class DownTests
    {
        public DownTests()
        {
            WelroTro.Properties.Settings.Default.SynchroComplete = true;
            Manager.globalChoice = PrioritaryChoice.CHOICE_NONE;
        }

        [Fact]
        public void PatientIsInsertedLinkedToItsPrescriberOrganismAndInsurerThenUpdated()
        {
            string db = Db.Create(@"
INSERT INTO [Prescripteur] (CodePrescripteur, SyncUuid, IdentifiantPrescripteur) VALUES (7, 'pre-1', '751234567');
INSERT INTO [Organisme] (CodeOrganisme, SyncUuid) VALUES ('03123456', 'org-1');
INSERT INTO [Complementaire] (Complementaire, SyncUuid, NumeroTeleDefaut, CompNom) VALUES (4, 'com-1', '123', 'Mutuelle');");
            XElement patient = XElement.Parse(@"<Patient><Pat1>pat-1</Pat1><Pat2>185057512345678</Pat2><Pat3>0</Pat3>
                <Pat4> Jean </Pat4><Pat5>Martin</Pat5><Pat8>01 02 03 04 05</Pat8><Pat10>25/12/1990</Pat10><Pat13></Pat13>
                <Pat16>1 rue des Lilas&#10;Bâtiment B</Pat16><Pat21>pre-1</Pat21><Pat22>org-1</Pat22><Pat23>com-1</Pat23><Pat25>2024-01-01</Pat25></Patient>");

            new Patient().DoSynchro(new XElement("Synchronisation", patient), db);

            Assert.Equal("1|pat-1|185057512345678|1|Jean|Martin|0102030405|25/12/1990|100|1 rue des Lilas|Bâtiment B|7|03123456|03|123|456|4",
                Db.Sqlite3(db, "SELECT CodeAssuré, SyncUuid, [N°SS], CodeCivilité, PrénomAssuré, NomAssuré, NuméroTélAssuré, DateNaissance, Taux, " +
                    "AdresseAssuré, Adresse2Assuré, CodePrescripteur, CodeOrganisme, GrandRégime, CaisseCAS, CentreCAS, Complementaire FROM [Assurés];"));

            patient.Element("Pat5").Value = "Martin-Durand";
            new Patient().DoSynchro(new XElement("Synchronisation", patient), db);

            Assert.Equal("1|Martin-Durand", Db.Sqlite3(db, "SELECT CodeAssuré, NomAssuré FROM [Assurés];"));
        }
    }
}
