using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace velsaVex.Models
{
    public partial class OffertaTestata
    {
        /// <summary>
        /// Ricalcola Costo e Vendita dei costi aggiuntivi che hanno una formula (FormulaCosto,
        /// FormulaVendita), come le formule dei listini con @Articolo.Campo: ogni @Offerta.Campo
        /// vale il campo numerico della testata (Importo, ImportoCosto, ImportoListino, ...),
        /// poi l'espressione viene calcolata. Esempio: "@Offerta.Importo * 3 / 100".
        /// Un costo senza formula tiene il valore inserito; i totali della testata non cambiano.
        /// </summary>
        public void CalcolaCostiAggiuntivi()
        {
            foreach (CostoAggiuntivo costo in CostiAggiuntivi ?? new List<CostoAggiuntivo>())
            {
                if (!string.IsNullOrWhiteSpace(costo.FormulaCosto))
                    costo.Costo = CalcolaFormula(costo.FormulaCosto);
                if (!string.IsNullOrWhiteSpace(costo.FormulaVendita))
                    costo.Vendita = CalcolaFormula(costo.FormulaVendita);
            }
        }

        double CalcolaFormula(string formula)
        {
            string espressione = Regex.Replace(formula, @"@Offerta\.(\w+)", m =>
            {
                object valore = GetType().GetProperty(m.Groups[1].Value)?.GetValue(this);
                return Convert.ToDouble(valore ?? 0D, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            });
            return Convert.ToDouble(new DataTable().Compute(espressione, null), CultureInfo.InvariantCulture);
        }
    }
}
