using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller dell'entity navigazione custom
    /// </summary>
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        public class ArticoloComparer : IEqualityComparer<Articolo>
        {
            public bool Equals(Articolo x, Articolo y)
            {
                // A null on either side, including two nulls, never counts as equal.
                if (x == null || y == null)
                {
                    return false; 
                }
                return x.Id == y.Id; 
            }

            public int GetHashCode(Articolo obj)
            {
                return obj.Id.GetHashCode();
            }
        }
        //Uso questa classe, perchè l'eClass con UPS differisce solo nell'articolo. Quindi in base a come vado a costruire il Distinct() di LINQ l'eClass
        //con =UPS potrebbe non entrare MAI nei record di navigazione con la combinazione Famiglia/Brand/Tipo.
        //Soluzioni:
        //-SBAGLIATA: Unire questi due eClass. Può andare bene solo se l'utente seleziona da partners=QUALSIASI
        //-Creo una classe di appoggio con gli elementi necessari e faccio un distinct con questa classe
        private class NavigazioneEqualityComparer : IEqualityComparer<Navigazione>
        {
            public bool Equals(Navigazione x, Navigazione y)
            {
                try
                {
                    // Entries without an article never match anything, not even each other, so
                    // Distinct keeps every one of them. Only the article Id counts, and all other
                    // fields are ignored.
                    return x != null && y != null && x.Articolo != null && y.Articolo != null && x.Articolo.Id == y.Articolo.Id;
                }
                catch (Exception e)
                {
                    // Logs the error and reports the pair as not equal, so the comparison does not
                    // throw.
                    new DataExchangeWriteLog { ErrorID = 3303, ErrorMessage = e.Message }.WriteLogEntry();
                    return false;
                }
            }
            public int GetHashCode(Navigazione obj)
            {
                try
                {
                    // A missing entry or article hashes like Guid.Empty. Those entries share a
                    // bucket but still never compare equal. Equal article Ids always give equal
                    // hashes.
                    return obj?.Articolo?.Id.GetHashCode() ?? Guid.Empty.GetHashCode();
                }
                catch (Exception e)
                {
                    new DataExchangeWriteLog { ErrorID = 3304, ErrorMessage = e.Message }.WriteLogEntry();
                    return 0;
                }
            }
        }
    }

}
