-- Stand-in for the desktop software's Access database: the tables and columns that WelroTro
-- names, for the Jet stand-in (OleDb.cs) over SQLite. Make a database with
--   sqlite3 base.db < stubs/Jet/schema.sql
-- Access types: Date/Time is DATETIME, Yes/No is YESNO (never Null), AutoNumber is
-- INTEGER PRIMARY KEY AUTOINCREMENT. FLAG marks a row changed by the desktop software.

CREATE TABLE [Assurés] (
  [CodeAssuré] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [FLAG] TEXT, [Archive] YESNO NOT NULL DEFAULT 0,
  [N°SS] TEXT, [CodeCivilité] INTEGER, [PrénomAssuré] TEXT, [NomAssuré] TEXT, [NomUsage] TEXT, [Mail] TEXT,
  [NuméroTélAssuré] TEXT, [TelPortable] TEXT, [DateNaissance] DATETIME, [Etranger] INTEGER, [DateNaissEtr] TEXT,
  [JustifExo] INTEGER, [NatureAssurance] INTEGER, [Taux] INTEGER, [Datefindroits] DATETIME, [NaturePièceJustif] INTEGER,
  [RemarquesAssuré] TEXT, [AdresseAssuré] TEXT, [Adresse2Assuré] TEXT, [DateAccident] DATETIME, [NumeroAccident] TEXT,
  [CPAssuré] TEXT, [VilleAssuré] TEXT, [CodePrescripteur] INTEGER, [CodeOrganisme] TEXT, [CodeOrganismeSpéc] TEXT,
  [GrandRégime] TEXT, [CaisseCAS] TEXT, [CentreCAS] TEXT, [Complementaire] INTEGER, [TeleCopie] TEXT, [TypeContrat] TEXT
);

CREATE TABLE [Ayant Droit] (
  [CodeAyantDroit] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [FLAG] TEXT, [CodeAssuré] INTEGER,
  [DateNaissanceAyantdroit] DATETIME, [DteNaisAyantDroitEtranger] TEXT, [RangNais] INTEGER, [NomAyantdroit] TEXT,
  [PrenomAyantdroit] TEXT, [DateDroitsAyantdroit] DATETIME, [TauxAyantdroit] INTEGER, [LienPar] TEXT
);

CREATE TABLE [RPPS] (
  [SyncUuid] TEXT, [FLAG] TEXT, [RPPS] TEXT, [NomRPPS] TEXT, [CodePrescripteur] INTEGER
);

CREATE TABLE [Prescripteur] (
  [CodePrescripteur] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [FLAG] TEXT,
  [IdentifiantPrescripteur] TEXT, [NomPrescripteur] TEXT
);

CREATE TABLE [Organisme] (
  [CodeOrganisme] TEXT, [SyncUuid] TEXT, [FLAG] TEXT, [NomOrganisme] TEXT
);

CREATE TABLE [Complementaire] (
  [Complementaire] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [FLAG] TEXT, [NumeroTeleDefaut] TEXT,
  [CompNom] TEXT, [CompAdresse] TEXT, [CompAdresse2] TEXT, [CompCP] TEXT, [CompVille] TEXT, [CompTel] TEXT,
  [ImpressionDateNaissance] TEXT, [Fax] TEXT, [Email] TEXT, [TypeContrat] TEXT
);

CREATE TABLE [Chauffeurs] (
  [CodeChauffeur] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [FLAG] TEXT, [Matricule] TEXT, [NomChauffeur] TEXT
);

CREATE TABLE [Véhicule] (
  [CodeVehicule] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [FLAG] TEXT, [NomVehicule] TEXT,
  [Immatriculation] TEXT, [N°Stationnement] TEXT
);

-- A transport: the outbound half, and the return half in the R-prefixed twins of its columns.
CREATE TABLE [SerieAttente2] (
  [CodeSérie] INTEGER PRIMARY KEY AUTOINCREMENT, [SyncUuid] TEXT, [RSyncUuid] TEXT, [FLAG] TEXT,
  [Selection] YESNO NOT NULL DEFAULT 0, [RSelection] YESNO NOT NULL DEFAULT 0, [CodeSerieAttente] INTEGER,
  [DépartDate] DATETIME, [DépartHeure] DATETIME, [DépartLieu] TEXT, [ArrivéeDate] DATETIME, [ArrivéeHeure] DATETIME, [ArrivéeLieu] TEXT,
  [A] YESNO NOT NULL DEFAULT 0, [B] YESNO NOT NULL DEFAULT 0, [C] YESNO NOT NULL DEFAULT 0, [D] YESNO NOT NULL DEFAULT 0, [NV] YESNO NOT NULL DEFAULT 0,
  [Distance] DOUBLE, [DistanceNuit] DOUBLE, [Péage] DOUBLE, [Compteur] DOUBLE, [NbreMaladeS] INTEGER,
  [CodeChauffeur] INTEGER, [CodeVehicule] INTEGER,
  [RDépartDate] DATETIME, [RDépartHeure] DATETIME, [RDépartLieu] TEXT, [RArrivéeDate] DATETIME, [RArrivéeHeure] DATETIME, [RArrivéeLieu] TEXT,
  [RA] YESNO NOT NULL DEFAULT 0, [RB] YESNO NOT NULL DEFAULT 0, [RC] YESNO NOT NULL DEFAULT 0, [RD] YESNO NOT NULL DEFAULT 0, [RNV] YESNO NOT NULL DEFAULT 0,
  [RDistance] DOUBLE, [RDistanceNuit] DOUBLE, [RPéage] DOUBLE, [RCompteur] DOUBLE, [RNbreMaladeS] INTEGER,
  [RCodeChauffeur] INTEGER, [RCodeVehicule] INTEGER
);

-- The series of a patient (or of one of its beneficiaries) that its transports belong to.
CREATE TABLE [ListeSerieAttente] (
  [CodeSerieAttente] INTEGER PRIMARY KEY AUTOINCREMENT, [CodeAssuré] INTEGER, [TotalFacture] DOUBLE, [Remise] DOUBLE,
  [AyantDroit] YESNO NOT NULL DEFAULT 0, [CodeAyantDroit] INTEGER
);

CREATE TABLE [Mode de Règlement] (
  [SyncUuid] TEXT, [FLAG] TEXT, [LibelléReglement] TEXT, [CodeBQC] INTEGER
);

CREATE TABLE [BanqueCaisse] (
  [SyncUuid] TEXT, [FLAG] TEXT, [Libellé] TEXT, [Compte Comptable] TEXT, [Journal] TEXT, [RIB] TEXT, [Domiciliation] TEXT
);

CREATE TABLE [CoursesTradi] (
  [SyncUuid] TEXT, [FLAG] TEXT, [Montant] DOUBLE, [Libelle] TEXT, [Date] DATETIME, [Vehicule] TEXT, [TypeReglement] TEXT,
  [Destination] TEXT, [CodeBQC] INTEGER, [Comptabilisé] TEXT, [Monétaire] TEXT, [DateReg] DATETIME
);
