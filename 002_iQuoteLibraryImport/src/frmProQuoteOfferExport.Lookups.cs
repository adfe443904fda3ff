/*
 * Holds helpers for the offer export form. They map a numeric reference id to an Allacciamento
 * from a supplied list, and build or fill property instances with typed values. They also find or
 * create a supplier Anagrafica by name and switch the form's controls on or off. The export button
 * starts ExportOffersFromPQ on a new thread. DisableAllControls and EnableAllControls route each
 * control change through Control.Invoke, so they can be called from such a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using velsaVex.Models;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        /// <summary>
        /// Most ids select the first item whose ProQuoteIdTipologia is rifId minus one, e.g. 5
        /// gives 4 and 25 gives 24. The exceptions are 1, which looks for 1, and both 2 and 13,
        /// which look for 12. Id 3 does not use ProQuoteIdTipologia at all. The result is null when
        /// no item matches, or when the id is outside 1 to 25.
        /// </summary>
        public static Allacciamento GetIQAllacciamentoFromPQRifId(List<Allacciamento> ListAllacciamento, long rifId)
        {
            switch (rifId)
            {
                case 1:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 1)
                        .FirstOrDefault();

                case 2:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 12)
                        .FirstOrDefault();
                case 3:
                    return ListAllacciamento
                            .Where(r => r.ConnessioneConCodiceArticolo == true && (r.idTipoLegame == 3 || r.idTipoLegame == 6))
                            .FirstOrDefault();
                case 4:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 3)
                        .FirstOrDefault();
                case 5:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 4)
                        .FirstOrDefault();
                case 6:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 5)
                        .FirstOrDefault();
                case 7:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 6)
                        .FirstOrDefault();
                case 8:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 7)
                        .FirstOrDefault();
                case 9:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 8)
                        .FirstOrDefault();
                case 10:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 9)
                        .FirstOrDefault();
                case 11:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 10)
                        .FirstOrDefault();
                case 12:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 11)
                        .FirstOrDefault();
                case 13:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 12)
                        .FirstOrDefault();
                case 14:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 13)
                        .FirstOrDefault();
                case 15:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 14)
                        .FirstOrDefault();
                case 16:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 15)
                        .FirstOrDefault();
                case 17:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 16)
                        .FirstOrDefault();
                case 18:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 17)
                        .FirstOrDefault();
                case 19:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 18)
                        .FirstOrDefault();
                case 20:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 19)
                        .FirstOrDefault();
                case 21:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 20)
                        .FirstOrDefault();
                case 22:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 21)
                        .FirstOrDefault();
                case 23:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 22)
                        .FirstOrDefault();
                case 24:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 23)
                        .FirstOrDefault();
                case 25:
                    return ListAllacciamento
                        .Where(r => r.ProQuoteIdTipologia == 24)
                        .FirstOrDefault();
            }

            // Reached only for ids that have no case above.
            return null;
        }
        /// <summary>
        /// Links a new instance to aro, sets its ValueType, and stores obj in the field that
        /// matches tipo. Because obj is dynamic, the casts are checked at run time. A value with no
        /// conversion to the target type, such as a string for TypeDate, throws, and the catch then
        /// turns the whole result into null. For any other tipo, all value fields stay unset but
        /// the link and ValueType are kept.
        /// </summary>
        private ProprietaIstanzaAllacciamentoRigaOfferta CreaProprietaIstanza(ValueTypes tipo, dynamic obj, AllacciamentoRigaOfferta aro)
        {


            ProprietaIstanzaAllacciamentoRigaOfferta returnValue = new ProprietaIstanzaAllacciamentoRigaOfferta();
            try
            {

                returnValue.AllacciamentoRigaOfferta = aro;
                returnValue.ValueType = tipo;


                switch (tipo)
                {
                    case ValueTypes.TypeDate:
                        returnValue.DateValue = (DateTime?)obj;
                        break;
                    case ValueTypes.TypeDouble:
                        returnValue.DblValue = (double?)obj;
                        break;
                    case ValueTypes.TypeInt:
                        returnValue.IntValue = (int?)obj;
                        break;
                    case ValueTypes.TypeString:
                        // Wraps the string in a new ValoreLocalizzato holding only
                        // DescrizioneBase; unlike
                        // SetValuesOnProprietaIstanzaAllacciamentoArticolo, no Id is assigned
                        // here.
                        returnValue.StrValue = new ValoreLocalizzato { DescrizioneBase = (string)obj };
                        break;
                    default:
                        break;
                }

            }
            catch (Exception exc)
            {
                returnValue = null;
            }

            return returnValue;


        }
        /// <summary>
        /// Returns without change when piaa or its Proprieta is null. Otherwise it writes only the
        /// argument that matches the object's own ValueType, and only the string and double types
        /// get a value.
        /// </summary>
        public static void SetValuesOnProprietaIstanzaAllacciamentoArticolo(ProprietaIstanzaAllacciamentoArticolo piaa, string StrValue = null, double? DblValue = null, DateTime? DateValue = null, bool? BoolValue = null)
        {
            if (piaa == null || (piaa != null && piaa.Proprieta == null))
                return;

            if (piaa.ValueType == ValueTypes.TypeString)
            {
                // Each call builds a new ValoreLocalizzato with a fresh Guid and replaces the
                // previous StrValue instead of editing it. A null StrValue still produces an
                // object, with a null DescrizioneBase.
                ValoreLocalizzato tmpVal = new ValoreLocalizzato()
                {
                    Id = Guid.NewGuid()
                    ,
                    DescrizioneBase = StrValue
                };
                piaa.StrValue = tmpVal;
            }
            // Assigns even when DblValue is null, so calling without that argument clears an
            // existing double value.
            if (piaa.ValueType == ValueTypes.TypeDouble)
                piaa.DblValue = DblValue;
        }
        /// <summary>
        /// A null or empty name returns null. Otherwise the name is compared to Ragionesociale with
        /// string.Equals, which is an exact, case-sensitive ordinal match, and the first hit is
        /// returned.
        /// </summary>
        public Anagrafica GetFornitoreFromPQ(string FornitorePQ, List<Anagrafica> Fornitori)
        {
            if (string.IsNullOrEmpty(FornitorePQ)) return null;

            Anagrafica fornitoreEsistente = Fornitori.Where(r => r.Ragionesociale.Equals(FornitorePQ)).FirstOrDefault();

            if (fornitoreEsistente != null) return fornitoreEsistente;

            Anagrafica newAnag = new Anagrafica()
            {
                Id = Guid.NewGuid()
                ,
                Type = TipoAnagrafica.Fornitore
                ,
                Status = Stato.Attivo
                ,
                Ragionesociale = FornitorePQ
            };

            // The new supplier is added to the caller's list. A later call with the same name and
            // list therefore returns this same object, so two offers from one new supplier share
            // one Anagrafica.
            Fornitori.Add(newAnag);

            return newAnag;
        }
        public void DisableAllControls()
        {
            // Invoke runs each action on the thread that owns the control and blocks until it
            // finishes. When called from the UI thread, it runs the action directly.
            ClientNameTextBox.Invoke(new Action(DisableTitleTextBox));
            OfferNameTextBox.Invoke(new Action(DisableSubtitleTextBox));
            QuoteCodeTextBox.Invoke(new Action(DisableFolderPathTextBox));
            IncludeOptionsCheckBox.Invoke(new Action(DisableExportOptionCheckBox));
            SelectAllCheckBox.Invoke(new Action(DisableSelectAll));
            exportButton.Invoke(new Action(DisableExportButton));
            // The progress bar is shown as the inputs are disabled; EnableAllControls reverses the
            // same seven controls and hides it.
            exportProgressBar.Invoke(new Action(ShowProgressBar));
        }
        public void EnableAllControls()
        {
            ClientNameTextBox.Invoke(new Action(EnableClientNameTextBox));
            OfferNameTextBox.Invoke(new Action(EnableOfferNameTextBox));
            QuoteCodeTextBox.Invoke(new Action(EnableQuoteCodeTextBox));
            IncludeOptionsCheckBox.Invoke(new Action(EnableIncludeOptions));
            SelectAllCheckBox.Invoke(new Action(EnableSelectAll));
            exportButton.Invoke(new Action(EnableExportButton));
            exportProgressBar.Invoke(new Action(HideProgressBar));
        }
        private void ExportButtonClick(object sender, EventArgs e)
        {
            // The handler returns as soon as the thread starts. The thread is neither stored nor
            // joined, so nothing here waits for or tracks the export. As a foreground thread, it
            // keeps the process alive until ExportOffersFromPQ returns.
            System.Threading.Thread t = new Thread(new ThreadStart(this.ExportOffersFromPQ));
            t.Start();



        }
    }
}
