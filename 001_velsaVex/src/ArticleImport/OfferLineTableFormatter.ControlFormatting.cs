/*
 * Walks a report control tree and prepares each control for printing an offer line. It applies the
 * offer font, replaces the text of tagged controls with a localized label, and sets visibility,
 * image size and colors from the offer settings. FormatControlTree descends through table rows,
 * cells, controls inside cells and panel children, and calls ApplyControlRules on every control it
 * reaches. ApplyControlRules chooses the accessory variant of most visibility flags when
 * accessoryMode is set. Both methods log any exception instead of rethrowing it, so an error stops
 * formatting only for the rest of that call.
 */
using System;
using System.Drawing;
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Report;
using iQuoteReport.Structure;

namespace ArticleImport
{
    internal partial class OfferLineTableFormatter : RptBaseEventi, IDisposable
    {

        /// <summary>
        /// Formats x and then its descendants, passing the same Color and BackColor down every
        /// level. Tables and panels are found by exact type comparison, so a subclass of XRTable or
        /// XRPanel is treated as a plain control and its children are not visited.
        /// </summary>
        private void FormatControlTree(XRControl x, System.Drawing.Color Color, System.Drawing.Color BackColor)
        {
            try
            {
                // The font is set before any recursion, so every control reached gets the offer
                // font even when a later step throws.
                _reportUtils.SetFont(x, _reportUtils.prt.SettingsOfferta.Font);
                if (x.GetType() == typeof(XRTable))
                {
                    XRTable table = (XRTable)x;
                    // Each cell is formatted by the recursive call and then relabelled from its
                    // Tag here. Controls inside the cell are handled the same way. The row is
                    // formatted only after all of its cells.
                    foreach (XRTableRow r in table)
                    {
                        foreach (XRTableCell c in r)
                        {
                            FormatControlTree((XRControl)c, Color, BackColor);
                            // Tag.ToString() is called without a null check. A control with no Tag
                            // throws here, and the catch below then skips the remaining cells and
                            // rows of this table.
                            if (!String.IsNullOrEmpty(c.Tag.ToString()))
                            {
                                c.Text = _reportUtils.GetEtichetta(c.Tag.ToString(), _reportUtils.Culture);
                            }

                            foreach (XRControl x2 in c)
                            {
                                FormatControlTree(x2, Color, BackColor);
                                if (!String.IsNullOrEmpty(x2.Tag.ToString()))
                                {
                                    x2.Text = _reportUtils.GetEtichetta(x2.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
                        }
                        FormatControlTree(r, Color, BackColor);
                    }

                }
                else
                {
                    // A control with an empty tag keeps its designed text, and a non-empty tag is
                    // used as the key for a label in the report culture.
                    if (!String.IsNullOrEmpty(x.Tag.ToString()))
                    {
                        x.Text = _reportUtils.GetEtichetta(x.Tag.ToString(), _reportUtils.Culture);
                    }
                }

                // Rules are applied to the container before its panel children are visited, so a
                // panel's own visibility and colors are set first.
                ApplyControlRules(x, Color, BackColor);

                if (x.GetType() == typeof(XRPanel))
                {
                    foreach (var p in ((XRPanel)x).Controls)
                    {
                        FormatControlTree((XRControl)p, Color, BackColor);
                    }
                }
            }
            catch (Exception ex)
            {

                // The error is written to the log with a fixed message and swallowed, so report
                // generation carries on with a partly formatted tree.
                new WriteLog().WriteToLog($"Errore trovato nelle Impostazioni delle Sezioni", "", ex);
            }
        }
        /// <summary>
        /// Each control is matched by its Name, which is read in two separate switches. The first
        /// switch sets visibility and, for the image, its size. The second sets colors. A name in
        /// neither switch is left unchanged.
        /// </summary>
        private void ApplyControlRules(XRControl x, System.Drawing.Color Color, System.Drawing.Color BackColor)
        {
            try
            {
                switch (x.Name)
                {
                    // The legend table hides whole rows using the same flags that the matching
                    // single-field cases below use. Rows are looked up by name in the table's row
                    // collection.
                    case "Dettaglio_Legenda_Table":
                        ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowBrand"].Visible = _reportUtils.prt.SettingsOfferta.BrandFieldStyle == Utils.BrandFieldStyle.Nessuno ? false : true;
                        ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowPrezzoVendita"].Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights;
                        ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowPrezzoScontato"].Visible = _reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights;
                        // In accessory mode the description, supplier and code rows read the Acc
                        // variants of the settings. Outside that mode they read the plain ones.
                        if (accessoryMode)
                        {
                            ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowDescrizioneCompleta"].Visible = _reportUtils.prt.SettingsOfferta.HasDescrizCompletaAcc;
                            ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowFornitore"].Visible = _reportUtils.prt.SettingsOfferta.HasFornitoreAcc;
                            // The code row is set on every pass. It is hidden when neither the
                            // code nor the alias is printed, and shown otherwise.
                            ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowCodice"].Visible = _reportUtils.prt.SettingsOfferta.HasCodiceAcc || _reportUtils.prt.SettingsOfferta.HasPncAliasAcc;
                        }
                        else
                        {
                            ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowDescrizioneCompleta"].Visible = _reportUtils.prt.SettingsOfferta.HasDescrizCompleta;
                            ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowFornitore"].Visible = _reportUtils.prt.SettingsOfferta.HasFornitore;
                            ((XRControlCollection)((XRTable)x).Rows)["DettaglioTableRowCodice"].Visible = _reportUtils.prt.SettingsOfferta.HasCodice || _reportUtils.prt.SettingsOfferta.HasPncAlias;
                        }
                        break;
                    // The article image follows the complete-description flag and not an image
                    // flag, so it appears only when the full description is printed.
                    case "Dettaglio_ImmagineArticolo":
                    case "ImmagineArticolo":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasDescrizCompletaAcc : _reportUtils.prt.SettingsOfferta.HasDescrizCompleta;
                        break;
                    case "Dettaglio_Fornitore":
                    case "Fornitore":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasFornitoreAcc : _reportUtils.prt.SettingsOfferta.HasFornitore;
                        break;
                    case "Dettaglio_Brand":
                    case "Brand":
                        // Any BrandFieldStyle other than Nessuno shows the brand.
                        x.Visible = _reportUtils.prt.SettingsOfferta.BrandFieldStyle == Utils.BrandFieldStyle.Nessuno ? false : true;
                        break;
                    case "Dettaglio_PrezzoVendita":
                    case "PrezzoVendita":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights;
                        break;
                    case "Dettaglio_PrezzoScontato":
                    case "PrezzoScontato":
                        // The discounted price has no accessory variant, so the same flag applies
                        // in both modes.
                        x.Visible = _reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights;
                        break;
                    case "Dettaglio_PrezzoVenditaPrezzoScontato":
                    case "PrezzoVenditaPrezzoScontato":
                        // The combined price cell is shown if either price is allowed. For
                        // example, if the sale price is denied but the discounted price is
                        // allowed, the cell is still visible.
                        x.Visible = (accessoryMode ? _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights) || _reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights;
                        break;
                    case "Dettaglio_FornitorheBrand":
                    case "FornitorheBrand":
                        // The combined supplier and brand cell is shown when the supplier flag is
                        // set or when any brand style other than Nessuno is chosen.
                        x.Visible = (accessoryMode ? _reportUtils.prt.SettingsOfferta.HasFornitoreAcc : _reportUtils.prt.SettingsOfferta.HasFornitore) || _reportUtils.prt.SettingsOfferta.BrandFieldStyle != Utils.BrandFieldStyle.Nessuno;
                        break;
                    case "Dettaglio_Note":
                    case "Note":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasDatiTecniciAcc : _reportUtils.prt.SettingsOfferta.HasDatiTecnici;
                        break;
                    case "Dettaglio_Alias":
                    case "Alias":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasPncAliasAcc : _reportUtils.prt.SettingsOfferta.HasPncAlias;
                        break;
                    case "Dettaglio_Codice":
                    case "Codice":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasCodiceAcc : _reportUtils.prt.SettingsOfferta.HasCodice;
                        break;
                    case "Dettaglio_Immagine":
                    case "Immagine":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasImmagineAcc : _reportUtils.prt.SettingsOfferta.HasImmagine;
                        // The image is forced to a square whose side is one setting value. An
                        // ImageSize of 120 gives a 120 by 120 control, and ImageSizeAcc is used in
                        // accessory mode.
                        x.SizeF = accessoryMode ? new System.Drawing.SizeF(_reportUtils.prt.SettingsOfferta.ImageSizeAcc, _reportUtils.prt.SettingsOfferta.ImageSizeAcc) : new System.Drawing.SizeF(_reportUtils.prt.SettingsOfferta.ImageSize, _reportUtils.prt.SettingsOfferta.ImageSize);
                        break;
                    case "Dettaglio_Modello":
                    case "Modello":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasModelloAcc : _reportUtils.prt.SettingsOfferta.HasModello;
                        break;
                    case "Dettaglio_Posizione":
                    case "Posizione":
                        x.Visible = accessoryMode ? _reportUtils.prt.SettingsOfferta.HasPosizioneAcc : _reportUtils.prt.SettingsOfferta.HasPosizione;
                        break;
                    default:
                        break;
                }

                // Colors are applied whether or not the first switch hid the control. Descrizione
                // and TipoArea get the foreground color here even though they have no visibility
                // rule.
                switch (x.Name)
                {
                    case "Dettaglio_Codice":
                    case "Codice":
                    case "Dettaglio_Brand":
                    case "Brand":
                    case "Dettaglio_PrezzoVendita":
                    case "PrezzoVendita":
                    case "Dettaglio_PrezzoScontato":
                    case "PrezzoScontato":
                    case "Dettaglio_PrezzoVenditaPrezzoScontato":
                    case "PrezzoVenditaPrezzoScontato":
                    case "Dettaglio_FornitorheBrand":
                    case "FornitorheBrand":
                    case "Dettaglio_Fornitore":
                    case "Fornitore":
                    case "Dettaglio_Note":
                    case "Note":
                    case "Dettaglio_Descrizione":
                    case "Descrizione":
                    case "Dettaglio_Alias":
                    case "Alias":
                    case "Dettaglio_Modello":
                    case "Modello":
                    case "Dettaglio_TipoArea":
                    case "TipoArea":
                    case "Dettaglio_Posizione":
                    case "Posizione":
                        x.ForeColor = Color;
                        break;
                    case "Dettaglio_DescrizioneTable":
                    case "DescrizioneTable":
                        // The report's current data row is cast to OffertaRiga. If it is another
                        // type, the cast throws and the catch logs the error.
                        var row = (OffertaRiga)x.Report.GetCurrentRow();
                        // Only Area rows get the background color. Other rows leave BackColor as
                        // it was, while the border color is set for every row.
                        if (row.TipoRigaGenerico == RowType.Area)
                        {
                            x.BackColor = BackColor;
                        }
                        x.BorderColor = Color;
                        break;
                }
            }
            catch (Exception ex)
            {

                // As in FormatControlTree, the failure is logged and not rethrown, so the caller
                // keeps processing the other controls.
                new WriteLog().WriteToLog($"Errore trovato nelle Impostazioni delle Sezioni", "", ex);
            }
        }
    }
}
