/*
 * Runs single table classes against an empty service document, so DoSynchro returns only what the
 * Access rows would send. The tests check each record's fields, the SyncUuids written back to
 * Access and the rows left out.
 */
using System.Linq;
using System.Xml.Linq;
using WelroTro.Controller;
using Xunit;

namespace WelroTro.Tests
{
    /// <summary>
    /// The local rows each table class turns into SOAP records to send.
    /// </summary>
    public class UpTests
    {
        public UpTests()
        {
            Manager.globalChoice = PrioritaryChoice.CHOICE_NONE;
        }

        /// <summary>
        /// SynchroComplete false sends every row, as a first synchronisation would. The return
        /// value is the document of records to send.
        /// </summary>
        private static XElement[] Send(Table table, string db, bool synchroComplete)
        {
            WelroTro.Properties.Settings.Default.SynchroComplete = synchroComplete;
            return table.DoSynchro(new XElement("Synchronisation"), db).Elements().ToArray();
        }

        [Fact]
        public void RowWithoutSyncUuidGetsOneWrittenBackAndReferencesGoAsSyncUuids()
        {
            string db = Db.Create(@"
INSERT INTO [Prescripteur] (CodePrescripteur, SyncUuid, IdentifiantPrescripteur) VALUES (7, 'pre-1', '751234567');
INSERT INTO [Assurés] ([N°SS], CodeCivilité, NomAssuré, DateNaissance, CodePrescripteur, Taux) VALUES ('185057512345678', 1, 'Martin', '1990-12-25', 7, 150);");

            XElement patient = Assert.Single(Send(new Patient(), db, false));

            Assert.Equal(Db.Sqlite3(db, "SELECT SyncUuid FROM [Assurés];"), patient.Element("Pat1").Value);
            // The generated SyncUuid is written into Access and has the 36-character GUID form.
            Assert.Matches("^[0-9a-f-]{36}$", patient.Element("Pat1").Value);
            // Traced the other way from the download: CodeCivilité 1 goes as Pat3 0, and the
            // yyyy-MM-dd birth date goes as dd/MM/yyyy. Taux 150 goes as Pat13 100, and
            // CodePrescripteur 7 goes as the prescriber's SyncUuid.
            Assert.Equal("0|Martin|25/12/1990|100|pre-1", string.Join("|", new[] { "Pat3", "Pat5", "Pat10", "Pat13", "Pat21" }.Select(name => patient.Element(name).Value)));
            // A second send reuses the stored SyncUuid instead of making a new one.
            Assert.Equal(patient.Element("Pat1").Value, Assert.Single(Send(new Patient(), db, false)).Element("Pat1").Value);
        }

        [Fact]
        public void BeneficiaryGetsItsSyncUuidThroughItsOldKeysAndGoesWithItsInsuredSyncUuid()
        {
            string db = Db.Create(@"
INSERT INTO [Assurés] (CodeAssuré, SyncUuid, [N°SS]) VALUES (3, 'pat-1', '185057512345678');
INSERT INTO [Ayant Droit] (CodeAssuré, DateNaissanceAyantdroit, RangNais, NomAyantdroit, LienPar) VALUES (3, '2012-03-05', 1, 'Martin', 'Conjoint');
INSERT INTO [Ayant Droit] (CodeAssuré, DateNaissanceAyantdroit, RangNais, NomAyantdroit) VALUES (3, '2012-03-05', 2, 'Martin');");

            // Both beneficiaries lack a SyncUuid and belong to insured 3, who has one.
            XElement[] sent = Send(new AyantDroit(), db, false);

            Assert.Equal(2, sent.Length);
            // Records come out in RangNais order, each with the SyncUuid written to its own row,
            // so the two rows sharing a birth date are still told apart.
            Assert.Equal(Db.Sqlite3(db, "SELECT SyncUuid FROM [Ayant Droit] ORDER BY RangNais;").Split('\n'), sent.Select(el => el.Element("Aya1").Value));
            // The first record points at its insured by SyncUuid, not by CodeAssuré 3.
            Assert.Equal("pat-1|05/03/2012|2", string.Join("|", new[] { "Aya2", "Aya3", "Aya11" }.Select(name => sent[0].Element(name).Value)));
        }
    
        [Fact]
        public void ForeignBirthDatesComeBackFromTheServiceAsTheyWereSent()
        {
            string db = Db.Create(@"
INSERT INTO [Assurés] (CodeAssuré, [N°SS], NomAssuré, DateNaissance, Etranger, DateNaissEtr) VALUES (3, '120059912345622', 'Petit', '2020-01-01', 1, '201302');
INSERT INTO [Ayant Droit] (CodeAssuré, DateNaissanceAyantdroit, DteNaisAyantDroitEtranger, RangNais) VALUES (3, '2020-01-01', '200000', 1);");
            // The insured row has Etranger 1 and a DateNaissEtr value, and its sent Pat10 is not
            // simply the DateNaissance value.
            XElement patient = Assert.Single(Send(new Patient(), db, false));
            XElement beneficiary = Assert.Single(Send(new AyantDroit(), db, false));

            Assert.Equal("02/13/2020", patient.Element("Pat10").Value);
            WelroTro.Properties.Settings.Default.SynchroComplete = true;
            // Sending the records back down with SynchroComplete true must match the existing rows
            // by SyncUuid and leave both date columns as they were.
            new Patient().DoSynchro(new XElement("Synchronisation", patient), db);
            new AyantDroit().DoSynchro(new XElement("Synchronisation", beneficiary), db);

            Assert.Equal("2020-01-01|201302|" + beneficiary.Element("Aya1").Value + "|2020-01-01|200000",
                Db.Sqlite3(db, "SELECT a.DateNaissance, a.DateNaissEtr, d.SyncUuid, d.DateNaissanceAyantdroit, d.DteNaisAyantDroitEtranger FROM [Assurés] a JOIN [Ayant Droit] d ON d.CodeAssuré = a.CodeAssuré;"));
        }

        [Fact]
        public void RowsMissingWhatTheirTableRequiresAreNotSent()
        {
            string db = Db.Create(@"
INSERT INTO [Assurés] (CodeAssuré, SyncUuid, [N°SS], NomAssuré) VALUES (1, 'pat-1', '1850575123456', 'Sans clé');
INSERT INTO [Assurés] (CodeAssuré, SyncUuid, [N°SS], NomAssuré) VALUES (2, 'pat-2', '185057512345678', 'Martin');
INSERT INTO [Ayant Droit] (SyncUuid, CodeAssuré, DateNaissanceAyantdroit, RangNais) VALUES ('aya-1', 2, '2012-03-05', 0);
INSERT INTO [Ayant Droit] (SyncUuid, CodeAssuré, DateNaissanceAyantdroit, RangNais) VALUES ('aya-2', 2, '2012-03-05', 1);
INSERT INTO [Complementaire] (SyncUuid, NumeroTeleDefaut, CompNom) VALUES ('com-1', '123', NULL);
INSERT INTO [Complementaire] (SyncUuid, NumeroTeleDefaut, CompNom) VALUES ('com-2', '456', 'Mutuelle');");

            // Each table drops rows lacking what it needs. The 13-digit N°SS, RangNais 0 and the
            // NULL CompNom keep pat-1, aya-1 and com-1 out.
            Assert.Equal("pat-2", Assert.Single(Send(new Patient(), db, false)).Element("Pat1").Value);
            Assert.Equal("aya-2", Assert.Single(Send(new AyantDroit(), db, false)).Element("Aya1").Value);
            Assert.Equal("com-2", Assert.Single(Send(new Complementaire(), db, false)).Element("Com1").Value);
        }
    }
}
