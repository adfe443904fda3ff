/*
 * Holds the per-report settings that report code shares: culture, number format, report
 * preferences, the loaded label list and fallback languages. Helpers built on these settings
 * format numbers, turn bytes or files into images, replace a report's layout with a stored one,
 * parse hex colours, look up localised labels and swap fonts on report controls. Each method
 * catches its own exceptions, logs them through WriteLog and returns null, false or a default
 * instead of throwing. LoadEtichetteReport has to run first, or GetEtichetta finds no labels and
 * returns null. The nested wrapper classes pair an enum value with a description that ToString
 * shows.
 */
using DevExpress.XtraReports.UI;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace iQuoteReport.Structure
{
    public class Utils
    {
        /// <summary>
        /// Read by FormatDec. GetEtichetta has a parameter of the same name that hides this
        /// property inside that method.
        /// </summary>
        private System.Globalization.CultureInfo _Culture;
        public System.Globalization.CultureInfo Culture
        {
            get { return _Culture; }
            set { _Culture = value; }
        }
        /// <summary>
        /// Same storage as prt, so setting either one changes both. OverrideReportLayout reads its
        /// ReportFile list.
        /// </summary>
        public PreferenzeReportTemp ReportPreferences;
        public PreferenzeReportTemp prt
        {
            get { return ReportPreferences; }
            set { ReportPreferences = value; }
        }
        /// <summary>
        /// Passed to double.ToString. A null or empty value gives the general "G" format.
        /// </summary>
        public string FormatString;
        /// <summary>
        /// Filled and cached by LoadEtichetteReport and searched by GetEtichetta.
        /// </summary>
        public List<ValoreLocalizzato> Etichette;
        /// <summary>
        /// Fallback languages, tried in list order by GetEtichetta when the requested culture has
        /// no text.
        /// </summary>
        public List<Lingua> LingueDefault;
        private DateTime? _OffertaReportChoosenDateTime;
        public DateTime? OffertaReportChoosenDateTime
        {
            get { return _OffertaReportChoosenDateTime; }
            set { _OffertaReportChoosenDateTime = value; }
        }
        private Lingua _LinguaSceltaPerCatalogoReport;
        public Lingua LinguaSceltaPerCatalogoReport
        {
            get { return _LinguaSceltaPerCatalogoReport; }
            set { _LinguaSceltaPerCatalogoReport = value; }
        }
        /// <summary>
        /// A null value is formatted as 0. With DefaultDecimals the "f" format uses the culture's
        /// default decimal digits, so 3.14159 under en-US gives "3.14". Otherwise FormatString
        /// applies. If Culture is null, the current culture is used. Returns null only when
        /// formatting throws.
        /// </summary>
        public string FormatDec(double? Valore, bool DefaultDecimals = false)
        {
            try
            {
                if (!Valore.HasValue)
                    Valore = 0;

                if (DefaultDecimals)
                    return ((double)Valore).ToString(@"f", Culture);

                return ((double)Valore).ToString(FormatString, Culture);
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("FormatDec", "", ex, 1, true);
                return null;
            }
        }

        /// <summary>
        /// A null array gives null. Invalid image data is logged and also gives null.
        /// </summary>
        public System.Drawing.Image ByteArrayToImage(byte[] byteArrayIn)
        {
            try
            {
                if (byteArrayIn == null)
                    return null;
                // The stream stays open on purpose: GDI+ needs the source stream for as long as
                // the image lives.
                MemoryStream ms = new MemoryStream(byteArrayIn);
                return System.Drawing.Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("ByteArrayToImage", "", ex, 1, true);
                return null;
            }
        }
        /// <summary>
        /// A null name, a missing file and a read error all give null, so callers cannot tell these
        /// cases apart.
        /// </summary>
        public byte[] FileToByteArray(string FileName)
        {
            try
            {
                if(FileName == null)
                    return null;
                if (!File.Exists(FileName))
                    return null;
                return File.ReadAllBytes(FileName);
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("FileToByteArray", "", ex, 1, true);
                return null;
            }
        }
        /// <summary>
        /// Loads the first stored layout file whose upper-cased Name equals ReportFileName. The
        /// comparison upper-cases only the stored name, so the caller must pass the name already in
        /// upper case. For example, a stored "Offerta.repx" matches only "OFFERTA.REPX". With no
        /// match, no body or no file list, the report keeps the layout it already had.
        /// </summary>
        public void OverrideReportLayout(string ReportFileName, XtraReport Report)
        {
            // Registered before the try block, so ArticoloLegameAccessorio is allowed during
            // DevExpress layout deserialization even if loading later fails.
            DevExpress.Utils.DeserializationSettings.RegisterTrustedClass(typeof(ArticoloLegameAccessorio));
            try
            {
                if (this.ReportPreferences.ReportFile != null)
                {
                    var ReportFile = this.ReportPreferences.ReportFile.Where(x => x.Name.ToUpper() == ReportFileName).FirstOrDefault();
                    if (ReportFile != null)
                    {
                        if (ReportFile.Body != null)
                            Report.LoadLayout(new MemoryStream(ReportFile.Body));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("OverrideReportLayout", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Accepts RRGGBB or AARRGGBB, with or without '#'. Alpha is 255 unless eight digits are
        /// given. For example, "#80FF0000" gives a=128, r=255, g=0, b=0. Any other length of six or
        /// more reads only the first six digits as RGB. A shorter or null string throws and returns
        /// the default Color, with all four channels at 0.
        /// </summary>
        public System.Windows.Media.Color ConvertStringToColor(string hex)
        {
            try
            {
                hex = hex.Replace("#", "");
                byte a = 255;
                byte r = 255;
                byte g = 255;
                byte b = 255;
                int start = 0;

                if (hex.Length == 8)
                {
                    a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                    start = 2;
                }

                r = byte.Parse(hex.Substring(start, 2), System.Globalization.NumberStyles.HexNumber);
                g = byte.Parse(hex.Substring(start + 2, 2), System.Globalization.NumberStyles.HexNumber);
                b = byte.Parse(hex.Substring(start + 4, 2), System.Globalization.NumberStyles.HexNumber);

                return System.Windows.Media.Color.FromArgb(a, r, g, b);
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("ConvertStringToColor", "", ex, 1, true);
                return new System.Windows.Media.Color();
            }
        }
        /// <summary>
        /// Returns true at once when a non-empty list is already cached, so tenantName is ignored
        /// on later calls. The method has no awaits, so it runs synchronously even though it is
        /// async. Returns false when retrieval gives null, an empty list or an exception.
        /// </summary>
        public async Task<bool> LoadEtichetteReport(string tenantName = null)
        {
            try
            {
                if (this.Etichette != null)
                {
                    if (this.Etichette.Count > 0)
                        return true;
                }
                ReportUtilities ru = new ReportUtilities(this, null);
                this.Etichette = ru.RetrieveLabelReport(tenantName);
                if (this.Etichette == null)
                    return false;
                if (this.Etichette != null)
                {
                    if (this.Etichette.Count == 0)
                        return false;
                }
                // Set only when still null, so fallback languages that a caller assigned earlier
                // are kept.
                if (this.LingueDefault == null)
                    this.LingueDefault = new List<Lingua>() { IQuoteContext.LangDefault };
                return true;
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("LoadEtichette", "", ex, 1, true);
                return false;
            }
        }
        /// <summary>
        /// Returns null when labels are not loaded or are empty, when the tag is empty or when
        /// Culture is null.
        /// </summary>
        public string GetEtichetta(string ReportTag, System.Globalization.CultureInfo Culture)
        {
            try
            {
                if (this.Etichette != null)
                {
                    if(this.Etichette.Count == 0 || string.IsNullOrEmpty(ReportTag) || Culture == null)
                        return null;
                }
                else
                    return null;
                // "FIX-" is removed before comparing, so "#FIX-OFF-TOTALE#" and "#OFF-TOTALE#"
                // both match the tag "TOTALE". Offer-specific "#OFF-" labels take priority over
                // generic "#GEN-" ones.
                var Etichetta = this.Etichette.Where(x => x.DescrizioneBase != null && x.DescrizioneBase.Replace("FIX-", "") == $"#OFF-{ReportTag}#").FirstOrDefault();
                if (Etichetta == null)
                    Etichetta = this.Etichette.Where(x => x.DescrizioneBase != null && x.DescrizioneBase.Replace("FIX-", "") == $"#GEN-{ReportTag}#").FirstOrDefault();
                if (Etichetta != null)
                {
                    if (Etichetta.Descrizioni != null)
                    {
                        if (Etichetta.Descrizioni.Count > 0)
                        {
                            // Text is chosen in this order: the requested culture's LCID, then
                            // each default language by Id, then LCID 1033 (en-US), then the
                            // label's first description in any language.
                            var Descrizione = Etichetta.Descrizioni.Where(x => x.Lingua != null && x.Lingua.Lcid == Culture.LCID).FirstOrDefault();
                            if (Descrizione != null)
                                return Descrizione.Descrizione;
                            if (this.LingueDefault != null)
                            {
                                foreach (Lingua Lang in this.LingueDefault)
                                {
                                    Descrizione = Etichetta.Descrizioni.Where(x => x.Lingua != null && x.Lingua.Id == Lang.Id).FirstOrDefault();
                                    if (Descrizione != null)
                                        return Descrizione.Descrizione;
                                }
                            }
                            // This test is always true here, because any earlier match has already
                            // returned.
                            if (Descrizione == null)
                            {
                                Descrizione = Etichetta.Descrizioni.Where(x => x.Lingua != null && x.Lingua.Lcid == 1033).FirstOrDefault();
                                if (Descrizione == null)
                                    return Etichetta.Descrizioni.FirstOrDefault()?.Descrizione;
                                return Descrizione.Descrizione;
                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("LoadEtichetta", "", ex, 1, true);
                return null;
            }
        }
        /// <summary>
        /// Replaces only the font family and keeps each control's size and style. A control with a
        /// null Font is left unchanged, and a table with a null Font has none of its cells visited.
        /// </summary>
        public void SetFont(XRControl control, string FontName)
        {
            try
            {
                if (control == null)
                    return;
                if (string.IsNullOrEmpty(FontName))
                    return;
                if (control.Font != null)
                {
                    float orgHeight = control.Font.Height;
                    float size = control.Font.Size;
                    DevExpress.Drawing.DXFontStyle fStyle = control.Font.Style;
                    string bs = control.Text;
                    control.Font = new DevExpress.Drawing.DXFont(FontName, size, fStyle);
                    // Each cell of a table is handled recursively, so every cell keeps its own
                    // size and style under the new family.
                    if(control is XRTable Table)
                    {
                        if(Table != null)
                        {
                            if(Table.Rows != null)
                            {
                                foreach (XRTableRow Row in Table.Rows)
                                    if (Row.Cells != null)
                                        foreach (XRTableCell Cell in Row.Cells)
                                            SetFont(Cell, FontName);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("SetFont", "", ex, 1, true);
            }
        }
        /// <summary>
        /// ToString returns Description, so a list of these shows descriptions while Id carries the
        /// value. The nullable Id allows an item with no value.
        /// </summary>
        public class TextRotationWrapper
        {
            public TextRotation? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class TextAlignWrapper
        {
            public TextAlign? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class TextFontStyleWrapper
        {
            public System.Drawing.FontStyle? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class LongTextWrapper
        {
            public LongTextStyle? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class CodeLabelFieldWrapper
        {
            public CodeLabelFieldName? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class CodeFieldWrapper
        {
            public CodeFieldName? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class PdfImageQualityWrapper
        {
            public PdfImageQuality? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class TOSPositionWrapper
        {
            public TOSPosition? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class PanelInfoPositionWrapper
        {
            public PanelInfoPosition? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        public class BrandFieldStyleWrapper
        {
            public BrandFieldStyle? Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        /// <summary>
        /// Unlike the other wrappers, Id is a non-nullable int, so every item carries a number.
        /// </summary>
        public class FieldLocationWrapper
        {
            public int Id { set; get; }
            public string Description { set; get; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        /// <summary>
        /// Pairs a file name with its raw contents.
        /// </summary>
        public class ByteArrayFile
        {
            public byte[] Body { set; get; }
            public string Name { set; get; }
        }
        /// <summary>
        /// Nessuno = 0 is the default of an unset field.
        /// </summary>
        public enum TextAlign
        {
            Nessuno = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 3,
            BottomRight = 4
        }
        /// <summary>
        /// Member values are sequential indexes from 0 to 2, not the degree amounts their names
        /// show.
        /// </summary>
        public enum TextRotation
        {
            Degrees0 = 0,
            Degrees90 = 1,
            Degrees270 = 2,
        }
        public enum LongTextStyle
        {
            Multirow = 0,
            Resize = 1,
            Truncate = 2
        }
        public enum CodeLabelFieldName
        {
            Offerta = 0,
            Ordine = 1,
            Custom = 2
        }
        public enum CodeFieldName
        {
            Codice = 0,
            CrmId = 1,
            CodiceECrmId = 2
        }
        /// <summary>
        /// Values run from 10 to 100 rather than as indexes, so casting a member to int gives that
        /// number.
        /// </summary>
        public enum PdfImageQuality
        {
            Lowest = 10,
            Low = 25,
            Medium = 50,
            High = 75,
            Highest = 100
        }
        /// <summary>
        /// None is 3, not 0, so an unset field defaults to Top.
        /// </summary>
        public enum TOSPosition
        {
            Top = 0,
            Bottom = 1,
            Pdf = 2,
            None = 3
        }
        public enum PanelInfoPosition { 
            Header = 0,
            Footer = 1
        }
        /// <summary>
        /// The date a print shows, by the index of the date button that asks for it (PrintTemplateBLL.GetDataOfferta).
        /// </summary>
        public enum DataRichiesta
        {
            /// <summary>
            /// The only member starts at 1, so default(DataRichiesta), which is 0, matches no named
            /// member.
            /// </summary>
            Offerta = 1
        }
        /// <summary>
        /// Nessuno = 0 is the default of an unset field.
        /// </summary>
        public enum BrandFieldStyle
        {
            Nessuno = 0,
            Parent_Child = 1,
            Parent = 2,
            Child = 3
        }
    }
}
