/*
 * Runs the whole synchronisation the way the window's worker does. It sets Manager's private
 * database path and configuration, invokes its private manager_DoWork, then checks the Access
 * database with sqlite3 and the service's store file. The tests share the Service fixture through
 * the "service" collection. They overwrite its store and set the static SynchroComplete and
 * globalChoice before each run, so every outcome depends on those being set first.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;
using WelroTro.Controller;
using Xunit;

namespace WelroTro.Tests
{
    /// <summary>
    /// The synchronisation jobs, run by Manager's worker as the main window's button starts them,
    /// on a database made from the schema and against the service stand-in.
    /// </summary>
    [Collection("service")]
    public class ManagerTests
    {
        private readonly Service m_service;

        public ManagerTests(Service service)
        {
            m_service = service;
            // globalChoice is static, so each test starts from CHOICE_NONE unless it picks a side.
            Manager.globalChoice = PrioritaryChoice.CHOICE_NONE;
        }

        // A worker whose report that the send starts makes the service refuse the send, as when
        // the password is changed on the service during a synchronisation.
        private class RefusedAtSend : BackgroundWorker
        {
            private readonly ConfXML m_conf;

            public RefusedAtSend(ConfXML conf)
            {
                m_conf = conf;
            }

            /// <summary>
            /// Progress 50 is reported as the send begins, and changing the saved password then
            /// makes the service refuse the send with the wrong-password fault. The base method is
            /// not called, so no ProgressChanged handler sees the report.
            /// </summary>
            protected override void OnProgressChanged(ProgressChangedEventArgs e)
            {
                if (e.ProgressPercentage == 50)
                    m_conf.SetMdp("faux");
            }
        }

        // What the button does, less the window: Manager's work for this database and account.
        internal static void Synchronise(string db, string password = Service.Password, bool refusedAtSend = false)
        {
            ConfXML conf = new ConfXML(db);
            // Saving the login on every call also restores the right password after a refused run.
            conf.SetConf(Service.Login, password);
            BackgroundWorker worker = refusedAtSend ? new RefusedAtSend(conf) : new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            Manager manager = new Manager();
            // Reflection sets the private path and configuration so that manager_DoWork reads this
            // database and account.
            typeof(Manager).GetField("m_basePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, db);
            typeof(Manager).GetField("m_conf", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, conf);
            try
            {
                typeof(Manager).GetMethod("manager_DoWork", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(manager, new object[] { worker, new DoWorkEventArgs(null) });
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps whatever the job throws. Rethrowing the inner exception lets tests
                // assert on the FaultException or its message directly.
                throw e.InnerException;
            }
        }

        private XElement[] Stored(string name)
        {
            // Reads the service's store file as it stands after the last send and keeps its
            // top-level records of the given name.
            return XElement.Load(m_service.StorePath).Elements(name).ToArray();
        }

        [Fact]
        public void EveryRecordOfTheServiceIsWrittenIntoAccessLinkedToTheOthers()
        {
            File.Copy("sample-store.xml", m_service.StorePath, true);
            WelroTro.Properties.Settings.Default.SynchroComplete = true;
            // A copy of a table, named after it, is left alone.
            string db = Db.Create("CREATE TABLE [Assurés_sauvegarde] ([CodeAssuré] INTEGER, [NomAssuré] TEXT);");

            Synchronise(db);

            // Each count comes from one table in the list's order, so the thirteen numbers line up
            // with the thirteen names and a miscount shows which table is off.
            Assert.Equal("2|2|2|2|2|2|2|2|2|3|2|1|1", Db.Sqlite3(db, "SELECT " + string.Join(" || '|' || ", new[] {
                "Prescripteur", "RPPS", "Organisme", "Complementaire", "Assurés", "Ayant Droit", "Chauffeurs", "Véhicule", "SerieAttente2",
                "ListeSerieAttente", "Mode de Règlement", "BanqueCaisse", "CoursesTradi" }.Select(table => "(SELECT COUNT(*) FROM [" + table + "])")) + ";"));
            // The joins return a row only if the insured's prescriber, organism, complementary
            // insurer and beneficiary codes all point at rows written in this same run.
            Assert.Equal("Durand|Dr Claire Leroy|MSA Rhône|Prévoyance Rhône|Marc|Conjoint",
                Db.Sqlite3(db, "SELECT a.NomAssuré, p.NomPrescripteur, o.NomOrganisme, c.CompNom, d.PrenomAyantdroit, d.LienPar FROM [Assurés] a " +
                    "JOIN [Prescripteur] p ON p.CodePrescripteur = a.CodePrescripteur JOIN [Organisme] o ON o.CodeOrganisme = a.CodeOrganisme " +
                    "JOIN [Complementaire] c ON c.Complementaire = a.Complementaire JOIN [Ayant Droit] d ON d.CodeAssuré = a.CodeAssuré WHERE a.NomAssuré = 'Durand';"));
            // The transport row must link through its series to the insured. It must also hold a
            // driver and a vehicle for the outbound trip, and different ones in the R columns for
            // the return.
            Assert.Equal("Martin|Paul Girard|Ambulance 1|16:00:00|Nadia Benali|VSL 2",
                Db.Sqlite3(db, "SELECT a.NomAssuré, c.NomChauffeur, v.NomVehicule, t.RDépartHeure, rc.NomChauffeur, rv.NomVehicule FROM [SerieAttente2] t " +
                    "JOIN [ListeSerieAttente] l ON l.CodeSerieAttente = t.CodeSerieAttente JOIN [Assurés] a ON a.CodeAssuré = l.CodeAssuré " +
                    "JOIN [Chauffeurs] c ON c.CodeChauffeur = t.CodeChauffeur JOIN [Véhicule] v ON v.CodeVehicule = t.CodeVehicule " +
                    "JOIN [Chauffeurs] rc ON rc.CodeChauffeur = t.RCodeChauffeur JOIN [Véhicule] rv ON rv.CodeVehicule = t.RCodeVehicule;"));
        }

        [Fact]
        public void EveryLocalRowIsSentOnTheFirstSynchronisationThenOnlyTheFlaggedOnes()
        {
            File.WriteAllText(m_service.StorePath, "<Synchronisation />");
            // SynchroComplete false marks a first synchronisation: every local row goes up whether
            // flagged or not, and the job sets the setting to true once done.
            WelroTro.Properties.Settings.Default.SynchroComplete = false;
            string db = Db.Create(@"
INSERT INTO [Chauffeurs] (CodeChauffeur, Matricule, NomChauffeur) VALUES (1, 'M1', 'Paul');
INSERT INTO [Chauffeurs] (CodeChauffeur, Matricule, NomChauffeur) VALUES (2, 'M2', 'Luc');
INSERT INTO [Mode de Règlement] (SyncUuid, LibelléReglement) VALUES ('typ-1', 'Chèque');
INSERT INTO [SerieAttente2] (SyncUuid, CodeChauffeur) VALUES ('tra-1', 1);");

            Synchronise(db);

            Assert.True(WelroTro.Properties.Settings.Default.SynchroComplete);
            // The drivers had no SyncUuid, so the ones given to them in Access must be the ones
            // the service stored, in CodeChauffeur order.
            Assert.Equal(Db.Sqlite3(db, "SELECT SyncUuid FROM [Chauffeurs] ORDER BY CodeChauffeur;").Split('\n'), Stored("Chauffeur").Select(el => el.Element("Cha1").Value));
            Assert.Equal("Chèque", Assert.Single(Stored("TypeReglement")).Element("Typ2").Value);
            // Nothing from SerieAttente2 reaches the store, although that row has a SyncUuid and a
            // driver.
            Assert.Empty(Stored("Transport"));

            // Only the driver row gets FLAG '1'. The payment mode is changed without it, so the
            // second run must leave the stored 'Chèque' alone.
            Db.Sqlite3(db, "UPDATE [Chauffeurs] SET NomChauffeur = 'Luc Petit', FLAG = '1' WHERE CodeChauffeur = 2; UPDATE [Mode de Règlement] SET LibelléReglement = 'Carte';");
            // The service sends back what it stored, so the changed row meets its former copy.
            Manager.globalChoice = PrioritaryChoice.CHOICE_SORAYA;
            Synchronise(db);

            Assert.Equal(new[] { "Paul", "Luc Petit" }, Stored("Chauffeur").Select(el => el.Element("Cha3").Value));
            Assert.Equal("Chèque", Assert.Single(Stored("TypeReglement")).Element("Typ2").Value);
            // After a successful send, both drivers' FLAG values are empty, so the next run sends
            // neither.
            Assert.Equal("|", Db.Sqlite3(db, "SELECT group_concat(ifnull(FLAG, ''), '|') FROM [Chauffeurs];"));
        }

        [Theory]
        [InlineData(PrioritaryChoice.CHOICE_SORAYA, "Martin-Local", "Martin-Local")]
        [InlineData(PrioritaryChoice.CHOICE_SMARTVITALE, "Martin-Service", "Martin-Service")]
        public void RecordChangedOnBothSidesFollowsTheChoice(PrioritaryChoice choice, string inAccess, string inService)
        {
            // The service holds pat-1 under another name while the flagged Access row has its own
            // change, so both sides changed the same record.
            File.WriteAllText(m_service.StorePath, "<Synchronisation><Patient><Pat1>pat-1</Pat1><Pat2>185057512345678</Pat2><Pat5>Martin-Service</Pat5></Patient></Synchronisation>");
            WelroTro.Properties.Settings.Default.SynchroComplete = true;
            string db = Db.Create("INSERT INTO [Assurés] (SyncUuid, [N°SS], NomAssuré, FLAG) VALUES ('pat-1', '185057512345678', 'Martin-Local', '1');");
            Manager.globalChoice = choice;

            Synchronise(db);

            // FLAG is cleared either way. With CHOICE_SORAYA the Access value is kept and sent;
            // with CHOICE_SMARTVITALE the service's value overwrites Access.
            Assert.Equal(inAccess + "|", Db.Sqlite3(db, "SELECT NomAssuré, ifnull(FLAG, '') FROM [Assurés];"));
            Assert.Equal(inService, Assert.Single(Stored("Patient")).Element("Pat5").Value);
        }

        [Fact]
        public void RefusedSendIsAFailureThatLeavesTheRowsToSendAgain()
        {
            File.WriteAllText(m_service.StorePath, "<Synchronisation />");
            WelroTro.Properties.Settings.Default.SynchroComplete = true;
            string db = Db.Create("INSERT INTO [Chauffeurs] (SyncUuid, Matricule, NomChauffeur, FLAG) VALUES ('cha-1', 'M1', 'Paul', '1');");

            // The fault comes from the send, after the download has succeeded, because the
            // password is changed only at progress 50.
            FaultException fault = Assert.ThrowsAny<FaultException>(() => Synchronise(db, refusedAtSend: true));

            Assert.Equal("INVALID_PASSWORD", fault.Code.Name);
            // FLAG is still '1', so the failed send did not mark the row as done. The following
            // run, with the right password, stores it.
            Assert.Equal("1", Db.Sqlite3(db, "SELECT FLAG FROM [Chauffeurs];"));
            Synchronise(db);
            Assert.Equal("Paul", Assert.Single(Stored("Chauffeur")).Element("Cha3").Value);
        }

        [Fact]
        public void RejectedPasswordReachesTheWorkAsTheServiceFault()
        {
            // A wrong saved password fails the first call to the service, and the job lets the
            // FaultException through with its code.
            FaultException fault = Assert.ThrowsAny<FaultException>(() => Synchronise(Db.Create(), "faux"));

            Assert.Equal("INVALID_PASSWORD", fault.Code.Name);
        }
    }

    /// <summary>
    /// The synchronisation with no service to answer: out of the "service" collection, it runs
    /// while the stand-in is not started.
    /// </summary>
    public class NoServiceTests
    {
        [Fact]
        public void UnreachableServiceIsAFailure()
        {
            // With no service listening on the port, the job throws an exception whose message
            // says the service's data could not be fetched.
            System.Exception error = Assert.ThrowsAny<System.Exception>(() => ManagerTests.Synchronise(Db.Create()));

            Assert.Equal("Les données du service n'ont pas pu être récupérées.", error.Message);
        }
    }
}
