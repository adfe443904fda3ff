/*
 * Turns one data row of language-specific columns into localized value records and their
 * per-language descriptions, appended to the lists of a `DataExchange` result.
 * `ImportLocalizedRow` reads each column listed in `descriptionColumns` and skips rows where every
 * value matches an empty Italian short description. It then passes the values to
 * `SplitAndAddValues`, which cuts each one into segments. `CreateLocalizedValue` builds a value
 * per segment and records it under a category key in `valoriTipo`. `AddLocalizedDescriptions`
 * attaches one description per language code, resolving each code to a language id through
 * `TranslateCode`.
 */
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lapis;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace ArticleImport
{
    internal partial class AccessoryLinkImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Picks the column to read from the description kind and language suffix, for example
        /// `DescrizioneBreve` with "IT" reads "DESCRBreve_IT". `Field&lt;string&gt;` yields null
        /// for a DBNull cell, so the result can be null.
        /// </summary>
        private string GetDescriptionField(TipoDescrizione tipo, DataRow materiale, string lingua)
        {
            string descrizione = null;
            switch (tipo)
            {
                case TipoDescrizione.DescrizioneBreve:
                    descrizione = materiale.Field<string>(string.Format("DESCRBreve_{0}", lingua));
                    break;
                case TipoDescrizione.DescrizioneLunga:
                    descrizione = materiale.Field<string>(string.Format("MemoTesto_{0}", lingua));
                    break;
                // The technical sheet column suffix comes from `documentPaths`, not directly from
                // `lingua`, so `lingua` must be a key there or the lookup throws.
                case TipoDescrizione.SchedaTecnica:
                    var originalFile = materiale.Field<string>(string.Format("NomeFileScheda_{0}", documentPaths[lingua]));
                    if (!string.IsNullOrWhiteSpace(originalFile))
                    {
                        // Keeps only the file name, so "docs\\a\\sheet.pdf" becomes "sheet.pdf";
                        // null or blank values pass through unchanged.
                        originalFile = Path.GetFileName(originalFile);
                    }
                    descrizione = originalFile;
                    break;
                default:
                    // For any other kind, `lingua` is used as the whole column name.
                    descrizione = materiale.Field<string>(lingua);
                    break;
            }

            return descrizione;
        }

        /// <summary>
        /// Each key of `descriptionColumns` becomes both a dictionary key and the column suffix,
        /// read from column "{tabella}_{key}". The keys must include "DESCRBreve_IT",
        /// "DESCRBreve_UK", "DESCRBreve_FR", "MemoTesto_IT" and "MemoTesto_UK", because later steps
        /// index them directly.
        /// </summary>
        private void ImportLocalizedRow(DataRow materiale, string tabella, Dictionary<string, ValoreLocalizzato> valoriTipo, velsaVex.DataExchange.DataExchange esito, ref bool NoStampato)
        {
            Dictionary<string, string> valori = new Dictionary<string, string>();

            foreach (var item in descriptionColumns.Keys)
            {
                valori.Add(item, materiale.Field<string>(string.Format("{0}_{1}", tabella, item)));
            }

            if (tabella == "OPZ")
            {
                if (!string.IsNullOrEmpty(valori["DESCRBreve_IT"]))
                {
                    if (valori["DESCRBreve_IT"].Contains("n"))
                    {
                        NoStampato = true;
                    }
                }
            }

            // True when every collected value equals the Italian short description, ignoring case;
            // two nulls also count as equal.
            bool ValoriSonoUguali = IsFirstValueUnique(valori);

            if (ValoriSonoUguali)
            {
                // A row is dropped only when all values agree and the Italian short description is
                // null or empty, so nothing is added to `esito` for it.
                if (ShouldSkipEmptyRow(valori, ValoriSonoUguali)) return;
            }

            // "OPZ" rows are split on '§' and every other table on '-', so a hyphen inside an
            // option text does not create a new segment.
            if (tabella == "OPZ")
            {
                SplitAndAddValues(valori, '§', esito, tabella, valoriTipo);
            }
            else
                SplitAndAddValues(valori, '-', esito, tabella, valoriTipo);


        }


        /// <summary>
        /// Compares each value against the Italian short description and stops at the first
        /// mismatch. Despite the name, the result means "all values are equal", not "the first
        /// value is unique".
        /// </summary>
        private bool IsFirstValueUnique(Dictionary<string, string> valori)
        {
            bool ValoriSonoUguali = true;
            string lingua = valori["DESCRBreve_IT"];
            foreach (var item in valori.Values)
            {
                if (!string.Equals(item, lingua, StringComparison.OrdinalIgnoreCase))
                {
                    ValoriSonoUguali = false;
                    break;
                }
            }

            return ValoriSonoUguali;
        }

        /// <summary>
        /// Returns true only when the values were found equal and the Italian short description is
        /// null or empty.
        /// </summary>
        private bool ShouldSkipEmptyRow(Dictionary<string, string> valori, bool ValoriSonoUguali)
        {
            bool blank = false;
            if (ValoriSonoUguali)
            {
                if (string.IsNullOrEmpty(valori["DESCRBreve_IT"]))
                {
                    blank = true;
                }
            }

            return blank;
        }



        private void SplitAndAddValues(Dictionary<string, string> valori, char delimit, velsaVex.DataExchange.DataExchange esito, string tabella, Dictionary<string, ValoreLocalizzato> valoriTipo)
        {
            // A null value is split as an empty string.
            string[] DESCRBreve_IT = (valori["DESCRBreve_IT"] ?? string.Empty).Split(delimit);
            // Every other language is padded to the Italian segment count. For example, IT "A-B-C"
            // and UK "X-Y" give UK ["X","Y",""]. Extra segments beyond the Italian count are never
            // read.
            string[] DESCRBreve_UK = PadSegments((valori["DESCRBreve_UK"] ?? string.Empty).Split(delimit), DESCRBreve_IT.Length);
            string[] DESCRBreve_FR = PadSegments((valori["DESCRBreve_FR"] ?? string.Empty).Split(delimit), DESCRBreve_IT.Length);
            string[] MemoTesto_IT = PadSegments((valori["MemoTesto_IT"] ?? string.Empty).Split(delimit), DESCRBreve_IT.Length);
            string[] MemoTesto_UK = PadSegments((valori["MemoTesto_UK"] ?? string.Empty).Split(delimit), DESCRBreve_IT.Length);

            // The Italian short description sets the segment count. Any other language with fewer
            // segments is padded with empty ones.
            for (int i = 0; i < DESCRBreve_IT.Length; i++)
            {
                // `!=` compares case-sensitively, unlike the whole-row check, so segments that
                // differ only in case still get their own descriptions.
                bool NonDuplicato = false;
                if (DESCRBreve_IT[i] != DESCRBreve_UK[i] || DESCRBreve_IT[i] != MemoTesto_IT[i] || DESCRBreve_IT[i] != DESCRBreve_FR[i] || DESCRBreve_IT[i] != MemoTesto_UK[i])
                {
                    NonDuplicato = true;
                }
                // A value is created and added for every segment, even one whose translations are
                // identical. In that case it simply gets no description records.
                ValoreLocalizzato ValoreLocalizzato = CreateLocalizedValue(DESCRBreve_IT[i], tabella, valoriTipo);
                esito.ValoreLocalizzato.Lista.Add(ValoreLocalizzato);


                if (NonDuplicato)
                {
                    AddLocalizedDescriptions(DESCRBreve_IT[i], "DESCRBreve_IT", esito, ValoreLocalizzato);
                    AddLocalizedDescriptions(DESCRBreve_UK[i], "DESCRBreve_UK", esito, ValoreLocalizzato);
                    AddLocalizedDescriptions(MemoTesto_IT[i], "MemoTesto_IT", esito, ValoreLocalizzato);
                    AddLocalizedDescriptions(MemoTesto_UK[i], "MemoTesto_UK", esito, ValoreLocalizzato);
                    AddLocalizedDescriptions(DESCRBreve_FR[i], "DESCRBreve_FR", esito, ValoreLocalizzato);
                }
            }

        }

        /// <summary>
        /// Returns the input array itself when it is already long enough. Otherwise it builds a new
        /// array of empty strings of length `lunghezza` and copies the existing segments to the
        /// front.
        /// </summary>
        private static string[] PadSegments(string[] segmenti, int lunghezza)
        {
            if (segmenti.Length >= lunghezza) return segmenti;
            string[] risultato = Enumerable.Repeat(string.Empty, lunghezza).ToArray();
            Array.Copy(segmenti, risultato, segmenti.Length);
            return risultato;
        }

        /// <summary>
        /// Chooses the `DescrizioneBase` text and the `valoriTipo` category from the segment
        /// content. Checks run in order and the first match wins, so a segment containing both
        /// ".pdf" and "&lt;a" is filed as "PDF_MATERIALE". `valore` is never null here because
        /// `Split` yields no null entries.
        /// </summary>
        private ValoreLocalizzato CreateLocalizedValue(string valore, string tabella, Dictionary<string, ValoreLocalizzato> valoriTipo)
        {
            ValoreLocalizzato ValoreLocalizzato;
            if (tabella == "OPZ")
            {
                // For "OPZ", a full anchor start "<a href=" is tested before the "../Materiali/"
                // path, so a link pointing into that folder is filed as "COLORE_LINK".
                if (valore.Contains(@"<a href="))
                {
                    ValoreLocalizzato = new ValoreLocalizzato
                    {
                        Id = Guid.NewGuid(),
                        DescrizioneBase = valore
                    };
                    // Assigning by key replaces any earlier entry, so each category holds its
                    // latest value in valoriTipo.
                    valoriTipo["COLORE_LINK"] = ValoreLocalizzato;
                }
                else if (valore.Contains(@"../Materiali/"))
                {
                    ValoreLocalizzato = new ValoreLocalizzato
                    {
                        Id = Guid.NewGuid(),
                        DescrizioneBase = valore
                    };
                    valoriTipo["ARTICOLO"] = ValoreLocalizzato;
                }
                else
                {
                    ValoreLocalizzato = new ValoreLocalizzato
                    {
                        Id = Guid.NewGuid(),
                        DescrizioneBase = valore
                    };
                    valoriTipo["Generico"] = ValoreLocalizzato;
                }
            }
            else if (valore.Contains(".pdf"))
            {
                // Every ".pdf" occurrence is removed before the suffix is appended, so "guide.pdf"
                // becomes "guide_Can".
                ValoreLocalizzato = new ValoreLocalizzato
                {
                    Id = Guid.NewGuid(),
                    DescrizioneBase = valore.Replace(".pdf", "") + "_Can"
                };
                valoriTipo["PDF_MATERIALE"] = ValoreLocalizzato;
            }
            else if (valore.Contains(".html"))
            {
                // The ".html" extension is removed and the value is filed under "PDF_UNICO", for
                // example "page.html" becomes "page".
                ValoreLocalizzato = new ValoreLocalizzato
                {
                    Id = Guid.NewGuid(),
                    DescrizioneBase = valore.Replace(".html", "")
                };
                valoriTipo["PDF_UNICO"] = ValoreLocalizzato;
            }
            else if (valore.Contains("<a"))
            {
                // Reached only for non-"OPZ" values without ".pdf" or ".html"; any "<a" marks the
                // value as an external link.
                ValoreLocalizzato = new ValoreLocalizzato
                {
                    Id = Guid.NewGuid(),
                    DescrizioneBase = valore
                };
                valoriTipo["URL_EXTERN_LINK"] = ValoreLocalizzato;
            }
            else
            {
                ValoreLocalizzato = new ValoreLocalizzato
                {
                    Id = Guid.NewGuid(),
                    DescrizioneBase = valore
                };
                valoriTipo["Generico"] = ValoreLocalizzato;
            }

            return ValoreLocalizzato;
        }

        /// <summary>
        /// `tabella` here is a column key such as "DESCRBreve_UK", and `descriptionColumns` maps it
        /// to one or more language codes. Each code produces its own description record that
        /// carries the same segment text and points back to `ValoreLocalizzato` through
        /// `Valore_Id`.
        /// </summary>
        private void AddLocalizedDescriptions(string valore, string tabella, velsaVex.DataExchange.DataExchange esito, ValoreLocalizzato ValoreLocalizzato)
        {
            foreach (string valoreItaliano in descriptionColumns[tabella])
            {
                esito.ValoreLocalizzatoDescrizione.Lista.Add(new ValoreLocalizzatoDescrizione
                {
                    Id = Guid.NewGuid(),
                    Descrizione = valore,
                    Lingua_Id = esito.Lingua.Lista.FirstOrDefault(x => x.Id.ToString().Equals(TranslateCode(valoreItaliano), StringComparison.OrdinalIgnoreCase)).Id,
                    Valore_Id = ValoreLocalizzato.Id
                });
            }
        }

        /// <summary>
        /// Maps a code to the text form of a language id and returns an empty string for null or
        /// unknown codes. It first switches on length, then on one character, and finally checks
        /// the full string. For example, "IT1" has length 3, its third character '1' selects the
        /// branch, and the exact match sets the id.
        /// </summary>
        private string TranslateCode(string lingua)
        {
            string id = "";

            if (lingua != null)
            {
                switch (lingua.Length)
                {
                    case 3:
                        switch (lingua[2])
                        {
                            case '1':
                                // "IT1", "IT2" and "IT" all resolve to the same id.
                                if (lingua == "IT1")
                                {
                                    id = "E60D1DEB-1B5A-47E1-9D25-3138A74D09C0";
                                }
                                break;
                            case '2':
                                if (lingua == "IT2")
                                {
                                    id = "E60D1DEB-1B5A-47E1-9D25-3138A74D09C0";
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case 4:
                        switch (lingua[0])
                        {
                            case 'A':
                                if (lingua == "Anno")
                                {
                                    id = "A3CFB849-E31C-4CB9-9666-FCECC533A60D";
                                }
                                break;
                            case 'S':
                                if (lingua == "Scadenza")
                                {
                                    id = "50349E22-B87E-4ECD-8DDB-E2DD806B5E9A";
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case 5:
                        switch (lingua[4])
                        {
                            case '1':
                                // "TIPO1" and "TIPO2" share one id, so either code links to the
                                // same language record.
                                if (lingua == "TIPO1")
                                {
                                    id = "4540FBD0-7725-4A0C-A523-FCD93C48E12F";
                                }
                                break;
                            case '2':
                                if (lingua == "TIPO2")
                                {
                                    id = "4540FBD0-7725-4A0C-A523-FCD93C48E12F";
                                }
                                break;
                            default:
                                // Five-character codes whose last character is neither '1' nor '2'
                                // fall through to this exact comparison.
                                if (lingua == @"DE-DE")
                                {
                                    id = @"EB99322C-C293-4AEA-BABE-FC376AA92ACC";
                                }
                                break;
                        }
                        break;
                    case 2:
                        if (lingua == "IT")
                        {
                            id = "E60D1DEB-1B5A-47E1-9D25-3138A74D09C0";
                        }
                        break;
                    case 6:
                        if (lingua == @"DE-DE")
                        {
                            id = @"EB99322C-C293-4AEA-BABE-FC376AA92ACC";
                        }
                        break;
                    case 9:
                        if (lingua == "SchedaTec")
                        {
                            id = "EB12BF13-97AE-44F9-A6BC-509B490BB91D";
                        }
                        break;
                    case 11:
                        if (lingua == "NormaEN81-1")
                        {
                            id = "F9621A5C-3160-4FDC-8B35-21DC68038777";
                        }
                        break;
                    case 12:
                        if (lingua == "NormaEN81-20")
                        {
                            id = "A3CFB849-E31C-4CB9-9666-FCECC533A60D";
                        }
                        break;
                    case 13:
                        if (lingua == "DESCRAggiunge")
                        {
                            id = "0C352480-6C91-4173-A336-6453E47842A2";
                        }
                        break;
                    // Two different eight-character codes share this length, so they are separated
                    // by full comparison rather than by a single character.
                    case 8:
                        if (lingua == "Sommario")
                        {
                            id = "C106778C-95C6-481A-9E14-B053E6E0554D";
                        }
                        else if (lingua == "Scadenza")
                        {
                            id = "50349E22-B87E-4ECD-8DDB-E2DD806B5E9A";
                        }
                        break;

                    default:
                        break;
                }
            }

            // An empty result means no code matched.
            return id;
        }

    }
}
