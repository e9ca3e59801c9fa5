/*
 * Runs a two-way synchronisation with a remote SOAP service on a BackgroundWorker, so the form
 * stays responsive. DoSynchronisation stores the view, base path and configuration, then starts
 * the worker. manager_DoWork fetches the service data and lets each table process it and return
 * the rows it wants sent. It merges those rows, sends them back, then clears the sent flags and
 * marks the synchronisation complete. Progress and status text reach the view through
 * ReportProgress. The completion handler exits on success; otherwise it shows a message, clears
 * the stored password on a login fault and re-enables the button.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using System.ComponentModel;
using System.ServiceModel;
using System.IO;

namespace WelroTro.Controller
{
    class Manager
    {
        private Demar m_view;
        private string m_basePath;
        private ConfXML m_conf;
        private int m_progress = 0;
        private BackgroundWorker m_backgroundWorker;
        public static PrioritaryChoice globalChoice = PrioritaryChoice.CHOICE_NONE;

        /// <summary>
        /// Each call overwrites the fields and builds a new worker. The view's button is re-enabled
        /// only in ShowReturnMessage, which runs after an error or after success.
        /// </summary>
        public void DoSynchronisation(Demar view, string basePath, ConfXML conf)
        {
            m_view = view;
            m_basePath = basePath;
            m_conf = conf;
            m_progress = 0;

            m_backgroundWorker = new BackgroundWorker();
            // Without this setting, ReportProgress throws an InvalidOperationException.
            m_backgroundWorker.WorkerReportsProgress = true;
            m_backgroundWorker.DoWork += new DoWorkEventHandler(manager_DoWork);
            m_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(manager_ProgressChanged);
            m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(manager_RunWorkerCompleted);
            // RunWorkerAsync returns at once. When started from the UI thread, the ProgressChanged
            // and RunWorkerCompleted handlers run back on that thread, so they can touch the view.
            m_backgroundWorker.RunWorkerAsync();
        }

        private void manager_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            worker.ReportProgress(5, "Récupération depuis SmartVitale");
            // Any exception thrown here or later in this method ends the worker and reaches the
            // completion handler as e.Error.
            XMLSoap.SendInitFlag(m_conf.Getlogin(), Crypt.Encode64(m_conf.GetMdp()));
            XElement retour = XMLSoap.getXMLSoap(m_conf.Getlogin(), Crypt.Encode64(m_conf.GetMdp()));
            // A null return (service unreachable, wrong SHA-1) is an error for the completion
            // handler, which then shows it and gives the button back.
            if (retour == null) throw new Exception("Les données du service n'ont pas pu être récupérées.");

            XElement dataToSend = new XElement("Synchronisation");

            Table[] tables = new Table[]{
                    new Prescripteur(),
                    new Rpps(),
                    new Organisme(),
                    new Complementaire(),
                    new Patient(),
                    new AyantDroit(),
                    new Chauffeur(),
                    new Vehicule(),
                    new Transport(),
                    new TypeReglement(),
                    new CompteBancaire(),
                    new CourseLibre()
                };

            // With twelve tables, 25 / 12 is 2 in integer division, so this starts at 23 and the
            // first table reports 25. The worker keeps its own count: m_progress belongs to the
            // UI thread, which manager_ProgressChanged runs on.
            int progress = 25 - 25 / tables.Length;
            foreach (Table table in tables)
            {
                // After that first report of 25, each table adds 2, so the twelfth reports 47,
                // just below the 50 used for sending. The label gets the type name with an "s"
                // appended, for example "Patients".
                worker.ReportProgress(progress += 25 / tables.Length, table.GetType().Name + "s");

                XElement tableReturnElement = table.DoSynchro(retour, m_basePath);
                // A null return means the table has nothing to send, so nothing of it is merged.
                if (tableReturnElement == null)
                    continue;
                Tools.JournalisationDebug("Manager", "manager_DoWork", "tableReturnElement", tableReturnElement.ToString());
                dataToSend = Tools.mergeXML(dataToSend, tableReturnElement);
            }

            worker.ReportProgress(50, "Envoi vers SmartVitale");
            // Flags are cleared and SynchroComplete is set only after this call returns. If it
            // throws, both stay as they were, so the same rows are sent again next time.
            XMLSoap.setXMLSoap(worker, m_conf.Getlogin(), Crypt.Encode64(m_conf.GetMdp()), dataToSend);
            // The rows sent are no longer flagged as changed.
            foreach (Table table in tables)
                table.ClearSentFlags();

            // From now on only the rows flagged as changed are sent.
            Properties.Settings.Default.SynchroComplete = true;
            Properties.Settings.Default.Save();
        }

        private void manager_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            m_progress = e.ProgressPercentage;
            m_view.setProgressBarValue(m_progress);

            // UserState may be null. The fallback to an empty string leaves the label unchanged
            // when no text is given.
            String stateText = (String)e.UserState ?? "";
            if (stateText != "")
                m_view.setLabelText("Synchronisation : " + stateText);
        }

        private void manager_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Errors that are not SOAP faults, including the one thrown for a null service
                // return, show this generic text. Their own message goes only to the log file.
                String error = "Une erreur non répertoriée est survenue. Merci de contacter votre support technique.";
                if (e.Error is FaultException)
                {
                    FaultException fault = (FaultException)e.Error;

                    error = e.Error.Message;
                    // Both login faults clear the password in memory and in the saved
                    // configuration. INVALID_XSD replaces the text shown. Any other fault code
                    // shows the service's own message.
                    switch (fault.Code.Name)
                    {
                        case "INVALID_USER":
                        case "INVALID_PASSWORD":
                            m_conf.SetMdp("");
                            m_conf.SetConf(m_conf.Getlogin(), "");
                            break;

                        case "INVALID_XSD":
                            error = "Erreur de format des données. Merci de contacter votre support technique.";
                            break;
                    }
                }
                    ShowReturnMessage(error, e.Error.Message);
            }
            else
            {
                // The message box blocks until it is dismissed, so the user sees 100% before
                // Application.Exit closes the program.
                m_view.setProgressBarValue(100);
                ShowReturnMessage("Synchronisation terminée avec succès !");
                Application.Exit();
            }
        }
        private void ShowReturnMessage(String content, String log = "")
        {
            MessageBox.Show(content);
            m_view.SetButtonEnabled(true);
            try
            {
                // Writes the technical message when one is given, otherwise the displayed text,
                // replacing the previous file. Write failures are swallowed so they cannot disturb
                // the message already shown.
                File.WriteAllText("c:\\xmodem\\welrotro_last_return.txt", log != "" ? log: content);
            }
            catch (Exception)
            {

            }
        }

    }
}
