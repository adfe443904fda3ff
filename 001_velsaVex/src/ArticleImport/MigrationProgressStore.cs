/*
 * Keeps one MigrationProgress per user as JSON in a PreferenzeUtenti row that has a null Utente_Id
 * and a key built from the user's Guid. LoadProgress returns that state only if it deserializes
 * and matches the expected backend version. SaveProgress inserts the row or overwrites it, and
 * ClearProgress deletes it. Each method opens its own IQuoteContext, so the database row is the
 * only state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using Newtonsoft.Json;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>
    /// Persistenza dello stato di avanzamento su PreferenzeUtenti, con chiave per UserId.
    /// </summary>
    internal static class MigrationProgressStore
    {
        private static string ChiaveDb( Guid userId )
        {
            // The "N" format gives 32 hex digits with no hyphens or braces, so each user gets one
            // distinct key after the shared prefix.
            return StringTable.GetParameterName( 1019806 ) + userId.ToString( "N" );
        }

        internal static MigrationProgress LoadProgress( Guid userId, int versioneBackendAttesa )
        {
            string chiave = ChiaveDb( userId );

            using ( IQuoteContext c = new IQuoteContext() )
            {
                // The row is read but never changed here, so it is not tracked. The user appears
                // only in the key, never in Utente_Id.
                PreferenzeUtente row = c.PreferenzeUtenti.AsNoTracking().FirstOrDefault( x => x.Utente_Id == null && x.Chiave == chiave );
                // A missing row or a blank value both count as no saved progress.
                if ( row == null || string.IsNullOrWhiteSpace( row.Valore ) ) return null;
                MigrationProgress data;
                try
                {
                    data = JsonConvert.DeserializeObject<MigrationProgress>( row.Valore );
                }
                catch ( Exception )
                {
                    // Malformed JSON is treated like missing progress instead of failing the load.
                    return null;
                }
                // Progress saved for another version is dropped. For example, a stored
                // TargetVersion of 3 with 4 expected returns null. A stored "null" value also ends
                // here as null.
                return ( data != null && data.TargetVersion == versioneBackendAttesa ) ? data : null;
            }
        }

        internal static void SaveProgress( Guid userId, MigrationProgress data )
        {
            string chiave = ChiaveDb( userId );

            using ( IQuoteContext c = new IQuoteContext() )
            {
                // This query tracks the row so that the new Valore is written by SaveChanges.
                PreferenzeUtente row = c.PreferenzeUtenti.FirstOrDefault( x => x.Utente_Id == null && x.Chiave == chiave );

                if ( row == null )
                {
                    // Utente_Id is left unset, so the new row matches the Utente_Id == null filter
                    // used by the lookups.
                    row = new PreferenzeUtente { Id = Guid.NewGuid(), Chiave = chiave };
                    c.PreferenzeUtenti.Add( row );
                }

                row.Valore = JsonConvert.SerializeObject( data );
                SalvaModifiche( c );
            }
        }

        internal static void ClearProgress( Guid userId )
        {
            string chiave = ChiaveDb( userId );

            using ( IQuoteContext c = new IQuoteContext() )
            {
                PreferenzeUtente row = c.PreferenzeUtenti.FirstOrDefault( x => x.Utente_Id == null && x.Chiave == chiave );
                // With no row there is nothing to delete, so nothing is saved.
                if ( row != null )
                {
                    c.PreferenzeUtenti.Remove( row );
                    SalvaModifiche( c );
                }
            }
        }

        /// <summary>
        /// Wrapper di SaveChanges: gli errori di validazione delle entita' diventano
        /// un messaggio leggibile.
        /// </summary>
        private static void SalvaModifiche( IQuoteContext c )
        {
            try
            {
                c.SaveChanges();
            }
            catch ( DbEntityValidationException ex )
            {
                // Builds entries like "PreferenzeUtente.Chiave: message" for every failing
                // property, joined with "; ".
                string detail = string.Join( "; ", ex.EntityValidationErrors.SelectMany( er => er.ValidationErrors.Select( e => $"{er.Entry.Entity.GetType().Name}.{e.PropertyName}: {e.ErrorMessage}" ) ) );
                // The original exception is kept as the inner exception.
                throw new Exception( "Validation/SaveChanges failure: " + detail, ex );
            }
        }
    }
}
