/*
 * Provides report helpers that shrink a control's font until its text fits the control's width,
 * and fill {{...}} placeholders in a rich-text control's RTF from the offer on the report's
 * current row. The Structure.Utils instance passed to the constructor is the only shared state; it
 * supplies the chosen offer date and the report preferences. AutoscaleControlText calls
 * MeasureTextWidthPixels once per size step. ReplaceRtfTags reads the report's current row, so it
 * only works while the report is positioned on a row whose object is an RptOffertaDataSource.
 */
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Structure;
using System;
using System.Data.Entity;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Mail;
using System.Web;
using DevExpress.Drawing;
using System.Drawing;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Class used too handle standard events for reports
    /// </summary>
    public class RptBaseEventi 
    {
        

        /// <summary>
        /// Read by ReplaceRtfTags for OffertaReportChoosenDateTime and ReportPreferences; it is
        /// dereferenced without a null check, so a null value ends that method in its silent catch.
        /// </summary>
        protected Structure.Utils _reportUtils;

        /// <summary>
        /// Constructor
        /// </summary>
        public RptBaseEventi(Structure.Utils reportUtils)
        {
            _reportUtils = reportUtils;
        }





        #region "Helpers used to autoscale controls"


        /// <summary>
        /// Lowers the font size in 0.1-point steps until the measured text width no longer exceeds
        /// the control's width. For example, a 10-point text measuring 120 units in a 100-unit-wide
        /// control is retried at 9.9, 9.8 and so on until it fits. Any exception is logged, and the
        /// font stays at the last size set.
        /// </summary>
        protected virtual void AutoscaleControlText(XRControl control)
        {
            try
            {
                // Gives the control a new DXFont with the same name, size and style before the
                // loop starts changing its size.
                control.Font = new DXFont(control.Font.Name, control.Font.Size, control.Font.Style);
                var controlWidth = control.SizeF.Width;
                // The report's ReportUnit is passed so the measurement comes back in the same
                // units as SizeF.Width. If the measurement fails it returns 0, which also ends the
                // loop.
                while (MeasureTextWidthPixels(((XtraReport)control.Report.Report).ReportUnit, control.Text, (System.Drawing.Font)control.Font) > controlWidth)
                {
                    control.Font = new DXFont(control.Font.Name, control.Font.Size - 0.1f, control.Font.Style);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(typeof(RptBaseEventi).Name, "", ex, 1, true);
            }
        }


        /// <summary>
        /// Measures the text in inches or millimetres on a screen Graphics, then scales the result
        /// to report units. For example, 1.5 inches becomes 150 hundredths of an inch, and 25 mm
        /// becomes 250 tenths of a millimetre. Every unit other than HundredthsOfAnInch is treated
        /// as tenths of a millimetre. Returns 0 after logging any failure.
        /// </summary>
        protected virtual float MeasureTextWidthPixels(ReportUnit unit, string text, System.Drawing.Font font)
        {
            try
            {
                var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
                int dpi;
                if (unit == ReportUnit.HundredthsOfAnInch)
                {
                    graphics.PageUnit = System.Drawing.GraphicsUnit.Inch;
                    dpi = 100;
                }
                else
                {
                    graphics.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                    dpi = 10;
                }
                var size = graphics.MeasureString(text, font);
                graphics.Dispose();

                return size.Width * dpi;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(typeof(RptBaseEventi).Name, "", ex, 1, true);
                return 0;
            }
        }


        #endregion


        /// <summary>
        /// Replaces placeholder tags in the control's RTF with values from the offer and its
        /// customer, address and default terms. A missing value becomes an empty string, so the tag
        /// disappears rather than staying in the text.
        /// </summary>
        protected virtual void ReplaceRtfTags(XRRichText RichText, OffertaTestata offerta)
        {
            try
            {




                // The offer is taken from the report's current row. A row of any other type throws
                // here and the method exits through the empty catch without replacing any tag.
                OffertaTestata offertaDaUsare = ((RptOffertaDataSource)RichText.Report.GetCurrentRow()).Offerta;

                // A date chosen in the report utilities takes priority. Otherwise the offer's
                // DataModifica is used, falling back to DateTime's default value when DataModifica
                // is null.
                DateTime offertaDatadaUsare = (_reportUtils.OffertaReportChoosenDateTime == null) ? 
                            offertaDaUsare.DataModifica.GetValueOrDefault() : 
                            (DateTime)_reportUtils.OffertaReportChoosenDateTime; 

                // Every branch below overwrites this value, so {{TODAY}} ends up holding the offer
                // date chosen above.
                string today = DateTime.Today.ToString();
                // The forced format pads day and month, so day 7 of month 3 prints as "07/03/"
                // followed by the four-digit year.
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasForceDDMMYYYYDateFormat)
                    today = offertaDatadaUsare.ToString("dd/MM/yyyy");
                
                else
                {
                    CultureInfo culturaInfo = null;
                    try
                    {
                        // If the offer's language has no LCID, 1033 (en-US) is used. An unknown
                        // LCID or a null RifLanguage throws, and the catch falls back to 1033.
                        culturaInfo = CultureInfo.GetCultureInfo(offertaDaUsare.RifLanguage.Lcid ?? 1033);
                    }
                    catch
                    {
                        culturaInfo = CultureInfo.GetCultureInfo(1033);
                        
                    }

                    // The culture's short date pattern is used. For 1033 this is M/d/yyyy, so the
                    // same date prints as 3/7/yyyy. In the other branch, a null DataModifica gives
                    // null, and String.Replace with null removes the tag.
                    if(culturaInfo != null && culturaInfo.DateTimeFormat != null && culturaInfo.DateTimeFormat.ShortDatePattern != null)
                        today = offertaDatadaUsare.ToString(culturaInfo.DateTimeFormat.ShortDatePattern);
                    else
                        today = ((RptOffertaDataSource)RichText.Report.GetCurrentRow()).Offerta.DataModifica != null ? string.Format("{0:dd/MM/yyyy}", ((RptOffertaDataSource)RichText.Report.GetCurrentRow()).Offerta.DataModifica) : null;

                }


                // Plain string replacement on the raw RTF. A tag matches only where it appears as
                // one unbroken run of characters in the RTF source.
                RichText.Rtf = RichText.Rtf.Replace("{{TODAY}}", today);

                RichText.Rtf = RichText.Rtf.Replace("{{OGGETTO}}", string.IsNullOrEmpty(offertaDaUsare.Oggetto) ? "" : offertaDaUsare.Oggetto.Replace("_", "_"));

                // The customer and the address can each be null. The null-conditional chains below
                // then yield an empty string for every related tag.
                Anagrafica cliente = offertaDaUsare.AnaCliente;
                var indirizzo = offertaDaUsare.AnaClienteIndirizzo;

                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_RAGIONE_SOCIALE}}", cliente?.Ragionesociale ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_KEY_ACCOUNT}}", cliente?.KeyAccountCode ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_TELEFONO}}", cliente?.Telefono ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_EMAIL}}", cliente?.Email ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_MOBILE}}", cliente?.Mobile ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_PEC}}", cliente?.Pec ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_SDI}}", cliente?.Sdi ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_PIVA}}", cliente?.Partitaiva ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CLIENTE_WEBSITE}}", cliente?.Website ?? "");

                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_INDIRIZZO}}", indirizzo?.Indirizzo ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_CAP}}", indirizzo?.Cap ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_LOCALITA}}", indirizzo?.Localita ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_STATE}}", indirizzo?.RifCountry?.Descrizione ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_NOMINATIVO}}", indirizzo?.Nominativo ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_PROVINCIA}}", indirizzo?.Provincia ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{INDIRIZZO_INTESTAZIONE}}", indirizzo?.Intestazione ?? "");





                // For the operator and the salesperson, the localized description from the related
                // record wins, and the raw field is the fallback.
                string operatore = offertaDaUsare.DefOperatore_Informazione?.DescrizioneLocalizzata ?? offertaDaUsare.DefOperatore;    
                string commerciale = offertaDaUsare.DefCommerciale_Informazione?.DescrizioneLocalizzata ?? offertaDaUsare.DefCommerciale;

                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_OPERATORE}}", operatore ?? "");
                // The offer number is CrmId when the preferences select CodeFieldName.CrmId, and
                // Codice in every other case. A null value gives an empty string.
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_NUMERO_OFFERTA}}",
                    _reportUtils.ReportPreferences.SettingsOfferta.OfferCodeField == Structure.Utils.CodeFieldName.CrmId ? offertaDaUsare.CrmId ?? "" : offertaDaUsare.Codice ?? "");
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_COMMERCIALE}}", commerciale ?? "");
                // The terms below use the opposite order: a non-empty raw field wins, and the
                // localized description is used only when the field is null or empty. If both are
                // missing, the tag is replaced with an empty string.
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_VALIDITA}}", string.IsNullOrEmpty(offertaDaUsare.Defvalidita) ? offertaDaUsare.Defvalidita_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.Defvalidita);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_ONERI_BANCARI}}", string.IsNullOrEmpty(offertaDaUsare.DefOneriBancari) ? offertaDaUsare.DefOneriBancari_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefOneriBancari);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_SUPERVISIONE}}", string.IsNullOrEmpty(offertaDaUsare.DefSupervisione) ? offertaDaUsare.DefSupervisione_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefSupervisione);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_RICAMBISTICA}}", string.IsNullOrEmpty(offertaDaUsare.DefRicambistica) ? offertaDaUsare.DefRicambistica_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefRicambistica);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_ALIMENTAZIONE_VOLTAGGIO}}", string.IsNullOrEmpty(offertaDaUsare.DefAlimentazione) ? offertaDaUsare.DefAlimentazione_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefAlimentazione);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_TRASPORTO}}", string.IsNullOrEmpty(offertaDaUsare.DefTrasporto) ? offertaDaUsare.DefTrasporto_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefTrasporto);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_IMBALLO}}", string.IsNullOrEmpty(offertaDaUsare.DefImballo) ? offertaDaUsare.DefImballo_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefImballo);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_PAGAMENTO}}", string.IsNullOrEmpty(offertaDaUsare.DefPagamento) ? offertaDaUsare.DefPagamento_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefPagamento);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_GARANZIA}}", string.IsNullOrEmpty(offertaDaUsare.DefGaranzia) ? offertaDaUsare.DefGaranzia_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefGaranzia);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_CONSEGNA_IMPIANTO}}", string.IsNullOrEmpty(offertaDaUsare.DefConsegna) ? offertaDaUsare.DefConsegna_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefConsegna);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_TIPO_PREZZO}}", string.IsNullOrEmpty(offertaDaUsare.DefTipoPrezzo) ? offertaDaUsare.DefTipoPrezzo_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefTipoPrezzo);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_INSTALLAZIONE}}", string.IsNullOrEmpty(offertaDaUsare.DefInstallazione) ? offertaDaUsare.DefInstallazione_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefInstallazione);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_PERSONALIZZ_1}}", string.IsNullOrEmpty(offertaDaUsare.DefPersonalizz1) ? offertaDaUsare.DefPersonalizz1_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefPersonalizz1);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_PERSONALIZZ_2}}", string.IsNullOrEmpty(offertaDaUsare.DefPersonalizz2) ? offertaDaUsare.DefPersonalizz2_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefPersonalizz2);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_PERSONALIZZ_3}}", string.IsNullOrEmpty(offertaDaUsare.DefPersonalizz3) ? offertaDaUsare.DefPersonalizz3_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefPersonalizz3);
                RichText.Rtf = RichText.Rtf.Replace("{{CUSTOM_PERSONALIZZ_4}}", string.IsNullOrEmpty(offertaDaUsare.DefPersonalizz4) ? offertaDaUsare.DefPersonalizz4_Informazione?.DescrizioneLocalizzata ?? "" : offertaDaUsare.DefPersonalizz4);

            }
            catch (Exception) { }
        }

    }
}
