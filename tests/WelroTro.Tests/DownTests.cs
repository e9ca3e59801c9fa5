/*
 * Feeds service records to single table classes through DoSynchro, then uses sqlite3 queries to
 * check how each field lands in the Access columns. It also checks how references by SyncUuid
 * become local codes. The constructor resets shared static settings because every test reads them.
 */
using System.Linq;
using System.Reflection;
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
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before each one. SynchroComplete
        /// true makes this a later synchronisation rather than a first one, and CHOICE_NONE leaves
        /// neither side preferred.
        /// </summary>
        public DownTests()
        {
            WelroTro.Properties.Settings.Default.SynchroComplete = true;
            Manager.globalChoice = PrioritaryChoice.CHOICE_NONE;
        }

        [Fact]
        public void PatientIsInsertedLinkedToItsPrescriberOrganismAndInsurerThenUpdated()
        {
            // The linked rows carry the SyncUuids the patient record points at, so their local
            // codes 7, '03123456' and 4 are what the insured row must end up with.
            string db = Db.Create(@"
INSERT INTO [Prescripteur] (CodePrescripteur, SyncUuid, IdentifiantPrescripteur) VALUES (7, 'pre-1', '751234567');
INSERT INTO [Organisme] (CodeOrganisme, SyncUuid) VALUES ('03123456', 'org-1');
INSERT INTO [Complementaire] (Complementaire, SyncUuid, NumeroTeleDefaut, CompNom) VALUES (4, 'com-1', '123', 'Mutuelle');");
            XElement patient = XElement.Parse(@"<Patient><Pat1>pat-1</Pat1><Pat2>185057512345678</Pat2><Pat3>0</Pat3>
                <Pat4> Jean </Pat4><Pat5>Martin</Pat5><Pat8>01 02 03 04 05</Pat8><Pat10>25/12/1990</Pat10><Pat13></Pat13>
                <Pat16>1 rue des Lilas&#10;Bâtiment B</Pat16><Pat21>pre-1</Pat21><Pat22>org-1</Pat22><Pat23>com-1</Pat23><Pat25>2024-01-01</Pat25></Patient>");

            new Patient().DoSynchro(new XElement("Synchronisation", patient), db);

            // Traced: Pat3 0 becomes CodeCivilité 1, the padded first name is trimmed, spaces
            // leave the phone number and an empty Pat13 gives Taux 100. The two-line Pat16 fills
            // both address columns, and the organism code '03123456' is split into 03, 123 and
            // 456.
            Assert.Equal("1|pat-1|185057512345678|1|Jean|Martin|0102030405|25/12/1990|100|1 rue des Lilas|Bâtiment B|7|03123456|03|123|456|4",
                Db.Sqlite3(db, "SELECT CodeAssuré, SyncUuid, [N°SS], CodeCivilité, PrénomAssuré, NomAssuré, NuméroTélAssuré, DateNaissance, Taux, " +
                    "AdresseAssuré, Adresse2Assuré, CodePrescripteur, CodeOrganisme, GrandRégime, CaisseCAS, CentreCAS, Complementaire FROM [Assurés];"));

            patient.Element("Pat5").Value = "Martin-Durand";
            // Sending the same Pat1 a second time updates the row already holding that SyncUuid
            // instead of adding a new one, so CodeAssuré stays 1.
            new Patient().DoSynchro(new XElement("Synchronisation", patient), db);

            Assert.Equal("1|Martin-Durand", Db.Sqlite3(db, "SELECT CodeAssuré, NomAssuré FROM [Assurés];"));
        }
    
        [Fact]
        public void BeneficiaryTransportGetsItsOwnSeriesDriverVehicleTariffsAndItsReturnOnTheSameRow()
        {
            string db = Db.Create(@"
INSERT INTO [Assurés] (CodeAssuré, SyncUuid) VALUES (3, 'pat-1');
INSERT INTO [Ayant Droit] (CodeAyantDroit, SyncUuid, CodeAssuré) VALUES (5, 'aya-1', 3);
INSERT INTO [Chauffeurs] (CodeChauffeur, SyncUuid) VALUES (2, 'cha-1');
INSERT INTO [Véhicule] (CodeVehicule, SyncUuid) VALUES (4, 'veh-1');");
            XElement transports = XElement.Parse(@"<Synchronisation>
                <Transport><Tra1>tra-1</Tra1><Tra2>0</Tra2><Tra5>2026-12-14 08:30:00</Tra5><Tra9>B,X,D</Tra9><Tra10>12</Tra10>
                    <Tra15>cha-1</Tra15><Tra16>veh-1</Tra16><Tra17>pat-1</Tra17><Tra18>aya-1</Tra18></Transport>
                <Transport><Tra1>tra-2</Tra1><Tra2>1</Tra2><Tra3>tra-1</Tra3><Tra5>2026-12-14 16:00:00</Tra5><Tra9>C</Tra9>
                    <Tra15>cha-1</Tra15><Tra17>pat-1</Tra17><Tra18>aya-1</Tra18></Transport>
                <Transport><Tra1>tra-3</Tra1><Tra5>2026-12-15 10:00:00</Tra5></Transport>
                <Transport><Tra1>tra-4</Tra1><Tra2>1</Tra2><Tra3>inconnu</Tra3><Tra5>2026-12-15 17:00:00</Tra5><Tra17>pat-1</Tra17></Transport></Synchronisation>");

            // DoSynchro returns null for this batch. Tra9 'B,X,D' sets only the B and D columns,
            // and Tra10 12 lands as Distance 12.0.
            Assert.Null(new Transport().DoSynchro(transports, db));

            // Tra17 makes the insured's series, Tra18 the beneficiary's, which the transport takes.
            Assert.Equal("1|3|0|0\n2|3|1|5", Db.Sqlite3(db, "SELECT CodeSerieAttente, CodeAssuré, AyantDroit, CodeAyantDroit FROM [ListeSerieAttente];"));
            // The return tra-2 points at tra-1 through Tra3, so it fills the R columns of tra-1's
            // row rather than taking a row of its own. Its SyncUuid is stored there prefixed by R.
            Assert.Equal("tra-1|2|2026-12-14|08:30:00|0|1|0|1|12.0|2|4|Rtra-2|2026-12-14|16:00:00|1|2",
                Db.Sqlite3(db, "SELECT SyncUuid, CodeSerieAttente, DépartDate, DépartHeure, A, B, C, D, Distance, CodeChauffeur, CodeVehicule, " +
                    "RSyncUuid, RDépartDate, RDépartHeure, RC, RCodeChauffeur FROM [SerieAttente2] WHERE SyncUuid IS NOT NULL;"));
            // A return without its outbound row gets a row of its own; one without patient none.
            Assert.Equal("|Rtra-4|2026-12-15|17:00:00", Db.Sqlite3(db, "SELECT SyncUuid, RSyncUuid, RDépartDate, RDépartHeure FROM [SerieAttente2] WHERE SyncUuid IS NULL;"));

            // Changed locally, the row is set against the service's records with the tariffs in
            // the service's form, the return's as well.
            Db.Sqlite3(db, "UPDATE [SerieAttente2] SET FLAG = '1' WHERE SyncUuid = 'tra-1';");
            Transport transport = new Transport();
            transport.DoSynchro(new XElement("Synchronisation"), db);
            // The records read from Access are kept in Table's private m_accessXml, reached here
            // by reflection. With an empty service document, the flagged outbound row and its
            // return are what it holds.
            XElement local = (XElement)typeof(Table).GetField("m_accessXml", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transport);
            Assert.Equal(new[] { "B,D", "C" }, local.Elements().Select(record => record.Element("Tra9").Value));
        }
    }
}
