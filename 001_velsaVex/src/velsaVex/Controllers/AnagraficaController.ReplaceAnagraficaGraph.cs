/*
 * Overwrites an existing Anagrafica record and its bank, contact and address rows with a source
 * record's values and the supplied lists. Every change is only staged on the passed context, which
 * is not saved here. Scalar fields are copied first, then the scope is optionally reassigned, then
 * each child set is emptied and refilled with clones pointed at the target's Id. A private request
 * class carries import parameters and exposes several of its fields again under other names for
 * the resolution of duplicates.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        /// <summary>
        /// Callers must save the context afterwards. The three lists must not be null, since
        /// foreach over null throws, while an empty list leaves that child set with no rows.
        /// </summary>
        private void ReplaceAnagraficaGraph(IQuoteContext db,
                                        Anagrafica aAnagraficaTarget,
                                        Anagrafica aAnagraficaSource,
                                        List<AnagraficaBanca> aBanche,
                                        List<AnagraficaContatto> aContatti,
                                        List<AnagraficaIndirizzo> aIndirizzi,
                                        AmbitoImportAnagrafica ambitoImport,
                                        Guid currentWorkgroupId,
                                        bool aImpostaAmbitoCorrente)
        {
            // === Campi scalari principali ===
            aAnagraficaTarget.Codice = aAnagraficaSource.Codice;
            aAnagraficaTarget.Ragionesociale = aAnagraficaSource.Ragionesociale;
            aAnagraficaTarget.Partitaiva = aAnagraficaSource.Partitaiva;
            aAnagraficaTarget.Codicefiscale = aAnagraficaSource.Codicefiscale;
            aAnagraficaTarget.Telefono = aAnagraficaSource.Telefono;
            aAnagraficaTarget.Telefax = aAnagraficaSource.Telefax;
            aAnagraficaTarget.Email = aAnagraficaSource.Email;
            aAnagraficaTarget.Pec = aAnagraficaSource.Pec;
            aAnagraficaTarget.Sdi = aAnagraficaSource.Sdi;
            aAnagraficaTarget.Mobile = aAnagraficaSource.Mobile;
            aAnagraficaTarget.Website = aAnagraficaSource.Website;
            aAnagraficaTarget.Annotazioni = aAnagraficaSource.Annotazioni;
            aAnagraficaTarget.KeyAccountCode = aAnagraficaSource.KeyAccountCode;

            // assegnamento ambito corrente
            if (aImpostaAmbitoCorrente)
            {
                // Only one scope survives. With Workgroup, Workgroup_Id gets currentWorkgroupId
                // and Tenant_Id becomes null. With Tenant it is the reverse, using the context's
                // current tenant. Any other value clears both. When the flag is false, both keep
                // their old values.
                aAnagraficaTarget.Workgroup_Id = (ambitoImport == AmbitoImportAnagrafica.Workgroup)
                    ? currentWorkgroupId : null;

                aAnagraficaTarget.Tenant_Id = (ambitoImport == AmbitoImportAnagrafica.Tenant)
                    ? db.CurrentTenant.Id : null;
            }

            // === Collezioni figlie ===

            // Banche
            db.AnagraficheBanche.RemoveRange(db.AnagraficheBanche.Where(a => a.Anagrafica_Id == aAnagraficaTarget.Id).ToList());
            
            // Aggiungi le nuove collezioni
            foreach (var banca in aBanche)
            {
                var lAnagraficaBanca = banca.Clone();
                // Nulling the navigation keeps Add from also bringing the referenced Anagrafica
                // into the context, so the link rests on Anagrafica_Id alone.
                lAnagraficaBanca.Anagrafica = null;
                lAnagraficaBanca.Anagrafica_Id = aAnagraficaTarget.Id;
                    
                // The removal query for this set was materialized with ToList before this loop, so
                // rows added here are not among those removed.
                db.AnagraficheBanche.Add(lAnagraficaBanca);
            }

            // Contatti
            db.AnagraficheContatti.RemoveRange(db.AnagraficheContatti.Where(a => a.Anagrafica_Id == aAnagraficaTarget.Id).ToList());
            foreach (var contatto in aContatti)
            {
                var lAnagraficaContatto = contatto.Clone();
                lAnagraficaContatto.Anagrafica = null;
                lAnagraficaContatto.Anagrafica_Id = aAnagraficaTarget.Id;

                db.AnagraficheContatti.Add(lAnagraficaContatto);
            }

            // Indirizzi
            db.AnagraficheIndirizzi.RemoveRange(db.AnagraficheIndirizzi.Where(a => a.Anagrafica_Id == aAnagraficaTarget.Id).ToList());
            foreach (var indirizzo in aIndirizzi)
            {
                var lAnagraficaIndirizzo = indirizzo.Clone();
                lAnagraficaIndirizzo.Anagrafica = null;
                lAnagraficaIndirizzo.Anagrafica_Id = aAnagraficaTarget.Id;

                db.AnagraficheIndirizzi.Add(lAnagraficaIndirizzo);
            }
        }


        /// <summary>Classe di supporto</summary>
        private class ImportRequest
        {
            /// <summary>
            /// These are plain public fields with no checks; the properties below read them rather
            /// than store values of their own.
            /// </summary>
            public string Codice;
            public string RagioneSociale;
            public string PartitaIva;
            public Guid AnagraficaId;
            public Guid WorkgroupId;
            public AmbitoImportAnagrafica Ambito;
            public bool TenantWide;
            public List<Guid> TenantIds;
            public DateTime ImportedAt;
            // Set by the import when it stops for the user's decision on duplicates.
            public string FileName;
            public string CurrentTenant;
            public string Password;
            public Guid UserId;
            public bool modalitaTest;
            public List<Guid> lstAccountId;
            public DateTime Scadenza;
            // Names the resolution of the duplicates reads them under.
            public Guid WorkGroupId { get => WorkgroupId; set => WorkgroupId = value; }
            /// <summary>
            /// This is a relative path under WorkingData: a FileName of a.xlsx gives
            /// WorkingData\a.xlsx, and a null FileName leaves only the folder prefix.
            /// </summary>
            public string FileLocation => @"WorkingData\" + FileName;
            /// <summary>
            /// Returns the value held in the Password field under this name.
            /// </summary>
            public string CategoriaAnagraficaIdDownload => Password;
            // In test mode nothing was imported, so the resolution goes through the whole file;
            // otherwise only through the records held for a decision.
            public bool SoloFasciaAdmin => modalitaTest;
            /// <summary>
            /// Returns the same list instance as lstAccountId, so changes made through either name
            /// are shared.
            /// </summary>
            public List<Guid> TenantAnagraficaIds => lstAccountId;
            /// <summary>
            /// Reads WorkgroupId, the same field that WorkGroupId exposes.
            /// </summary>
            public Guid Categoriaanagrafica_Id => WorkgroupId;
        }
    }
}
