namespace ArticleImport
{
    // Classe interna che gestisce gli eventi di stampa (BeforePrint) del report dei costi aggiuntivi dell'offerta.
    // Implementa IDisposable per liberare le risorse (handler eventi).
    internal class OfferReportBinder : iQuoteReport.Report.RptBaseEventi, System.IDisposable
    {
        // Report dei costi aggiuntivi associato.
        private iQuoteReport.Report.RptOffertaCostiAggiuntivi _RptOffertaCostiAggiuntivi;
        /// <summary>
        /// Handlers are attached only to labels that are found, and a missing label is skipped
        /// silently. Dispose repeats the same lookups, so it detaches exactly what was attached
        /// here.
        /// </summary>
        public OfferReportBinder(iQuoteReport.Report.RptOffertaCostiAggiuntivi report, iQuoteReport.Structure.Utils _p) : base(_p)
        {
            // Costruttore: memorizza il report e aggiunge gli handler degli eventi di stampa.
            try
            {
                _RptOffertaCostiAggiuntivi = report;
                _RptOffertaCostiAggiuntivi.BeforePrint += eventBeforePrint;
                // If a control with this name is not an XRLabel, the cast throws
                // InvalidCastException. That ends the constructor and leaves the price handler
                // unattached.
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)_RptOffertaCostiAggiuntivi.FindControl(StringTable.GetParameterName(1192058), false);
                if (label != null)
                {
                    label.BeforePrint += label_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRLabel lblPrezzo = (DevExpress.XtraReports.UI.XRLabel)_RptOffertaCostiAggiuntivi.FindControl(StringTable.GetParameterName(1192025), false);
                if (lblPrezzo != null)
                {
                    lblPrezzo.BeforePrint += lblPrezzo_BeforePrint;
                }
            }
            catch (System.Exception ex)
            {
                // Gestione delle eccezioni durante il caricamento dei metodi del report.
                // Salva l'errore nel log ma non blocca l'applicazione.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1192142), "", ex, 1, true);
            }
        }

        // Proprietà che permette l'accesso all'istanza del report RptOffertaCostiAggiuntivi associata.
        public iQuoteReport.Report.RptOffertaCostiAggiuntivi Report
        {
            get
            {
                return _RptOffertaCostiAggiuntivi;
            }
        }

        /// <summary>
        /// Runs once per detail row. The localized description is used when the cost has an
        /// information record; otherwise the cost's own Descrizione is printed.
        /// </summary>
        void label_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel currentControl = (DevExpress.XtraReports.UI.XRLabel)sender;
                // The current row must be a CostoAggiuntivo. Any other row type throws, the error
                // is logged, and the label keeps its previous text.
                velsaVex.Models.CostoAggiuntivo currentRow = (velsaVex.Models.CostoAggiuntivo)currentControl.Report.GetCurrentRow();
                if (currentRow.Descrizione_Informazione != null)
                {
                    currentControl.Text = currentRow.Descrizione_Informazione.DescrizioneLocalizzata;
                }
                else
                {
                    currentControl.Text = currentRow.Descrizione;
                }
            }
            catch (System.Exception ex)
            {
                // Gestione delle eccezioni durante il caricamento dei metodi del report.
                // Salva l'errore nel log ma non blocca l'applicazione.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1192087), "", ex, 1, true);
            }
        }

        void lblPrezzo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel currentControl = (DevExpress.XtraReports.UI.XRLabel)sender;
                velsaVex.Models.CostoAggiuntivo currentRow = (velsaVex.Models.CostoAggiuntivo)currentControl.Report.GetCurrentRow();
                // Prints the selling price Vendita as formatted by the report utilities.
                currentControl.Text = string.Format(_reportUtils.FormatDec(currentRow.Vendita, false));
            }
            catch (System.Exception ex)
            {
                // Gestione delle eccezioni durante il caricamento dei metodi del report.
                // Salva l'errore nel log ma non blocca l'applicazione.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1192098), "", ex, 1, true);
            }
        }
        

        /// <summary>
        /// Runs once before the report prints and restyles every control in every band and sub-band
        /// from the offer settings.
        /// </summary>
        void eventBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The colors are parsed first, so an invalid hex string throws before any control
                // is styled and the whole pass is skipped.
                System.Drawing.Color ColoreLinee = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
                System.Drawing.Color ColoreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);

                foreach (DevExpress.XtraReports.UI.Band rBand in ((iQuoteReport.Report.RptOffertaCostiAggiuntivi)sender).Bands)
                {
                    foreach (DevExpress.XtraReports.UI.SubBand sBand in ((DevExpress.XtraReports.UI.Band)rBand).SubBands)
                    {
                        foreach (DevExpress.XtraReports.UI.XRControl control in sBand.Controls)
                        {
                            SetControlData(control, ColoreLinee);
                        }
                    }
                    // Enumerating a band yields only its direct controls. Controls nested in
                    // panels are reached through the recursion in SetControlData.
                    foreach (DevExpress.XtraReports.UI.XRControl control in rBand)
                    {
                        SetControlData(control, ColoreLinee);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Gestione delle eccezioni durante il caricamento dei metodi del report.
                // Salva l'errore nel log ma non blocca l'applicazione.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1192109), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Applies the offer font, then the tagged label text, then recurses into panels. Each call
        /// has its own catch, so one failing control does not stop its siblings.
        /// </summary>
        private void SetControlData(DevExpress.XtraReports.UI.XRControl control, System.Drawing.Color ColoreLinee)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                // This is an exact type comparison, so classes derived from XRTable or XRPanel
                // take the plain-control path and are not walked.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
                {
                    foreach (DevExpress.XtraReports.UI.XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control)
                    {
                        foreach (DevExpress.XtraReports.UI.XRTableCell cell in row)
                        {
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    // A null Tag throws here. The catch logs it, and for a panel its children are
                    // then not visited.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                    {
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                    }
                }

                SetSingleControl(control, ColoreLinee);

                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
                {
                    foreach (DevExpress.XtraReports.UI.XRControl control1 in ((DevExpress.XtraReports.UI.XRPanel)control).Controls)
                    {
                        SetControlData(control1, ColoreLinee);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Gestione delle eccezioni durante il caricamento dei metodi del report.
                // Salva l'errore nel log ma non blocca l'applicazione.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1192120), "", ex, 1, true);
            }
        }

        private void SetSingleControl(DevExpress.XtraReports.UI.XRControl control, System.Drawing.Color ColoreLinee)
        {
        }

        // Implementazione del metodo Dispose() dell'interfaccia IDisposable.
        // Rimuove i gestori dell'evento BeforePrint per liberare risorse e prevenire memory leak.
        public void Dispose()
        {
            try
            {
                // Removing a handler that was never attached leaves the event unchanged, so
                // repeated Dispose calls or a partly failed constructor need no special handling.
                if (_RptOffertaCostiAggiuntivi != null)
                {
                    // Rimozione del gestore per l'evento BeforePrint del report.
                    _RptOffertaCostiAggiuntivi.BeforePrint -= eventBeforePrint;

                    // Dispose Custom Events
                    DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)_RptOffertaCostiAggiuntivi.FindControl(StringTable.GetParameterName(1192058), false);
                    if (label != null)
                    {
                        label.BeforePrint -= label_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRLabel lblPrezzo = (DevExpress.XtraReports.UI.XRLabel)_RptOffertaCostiAggiuntivi.FindControl(StringTable.GetParameterName(1192025), false);
                    if (lblPrezzo != null)
                    {
                        lblPrezzo.BeforePrint -= lblPrezzo_BeforePrint;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Gestione delle eccezioni durante il dispose delle risorse.
                // Registra l'errore nel log ma non interrompe il processo di dispose.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1192131), "", ex, 1, true);
            }
        }
    }
}
