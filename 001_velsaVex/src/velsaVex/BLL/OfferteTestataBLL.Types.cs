/*
 * Declares the enums and row classes that OfferteTestataBLL's data-source methods and the
 * back-office pages pass around, plus one conversion helper and one price-list extension. Several
 * classes carry [Serializable] so a page can keep them in view state; where such a class holds
 * another class, that inner class carries the attribute too, because binary serialization walks
 * the whole object graph. BrandState and BrandWithState are what GetBrands fills and then filters.
 * The types hold no shared state, and nothing here depends on an order of calls.
 */
using System;
using System.Collections.Generic;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.BLL
{
    /// <summary>
    /// Values and rows the pages' data sources hand over.
    /// </summary>
    public partial class OfferteTestataBLL
    {
        /// <summary>
        /// Which kind of object a description belongs to.
        /// </summary>
        public enum TipoDescrizione
        {
            /// <summary>
            /// Members take the numbers 0 to 7 in listed order: Proprieta is 0 and
            /// ValoreLocalizzatoInformazione is 7. Inserting or reordering a member shifts every
            /// later number, so any stored or passed integer would then name a different kind.
            /// </summary>
            Proprieta,
            ValoreLocalizzato,
            TipoAllacciamento,
            Navigazione,
            DescrizioneBreve,
            DescrizioneLunga,
            SchedaTecnica,
            ValoreLocalizzatoInformazione
        }

        /// <summary>
        /// State of a brand's library for a customer.
        /// </summary>
        public enum BrandState
        {
            /// <summary>
            /// GetBrands reads this enum as follows: a request with a null Stato becomes Pending,
            /// an accepted one Accettato, and any other Rifiutato. Its toRequest filter keeps
            /// NonAncoraRichiesto and FreeDaScaricare, and its acquired filter keeps Accettato and
            /// FreeScaricato.
            /// </summary>
            NonAncoraRichiesto,
            Richiedibile,
            Requestable,
            Pending,
            UnderRequest,
            Accettato,
            Rifiutato,
            /// <summary>
            /// GetBrands uses these two states only for brands shared as FreeScaricabile. It sets
            /// FreeScaricato when the user's workgroup has the brand assigned, and FreeDaScaricare
            /// when it does not or when the user has no workgroup.
            /// </summary>
            FreeDaScaricare,
            FreeScaricato,
            SenzaListini,
            Cancellato
        }

        /// <summary>
        /// State of a user's access to a brand.
        /// </summary>
        public enum BrandStateUser
        {
            NonAttivo,
            Attivo,
            Pending
        }

        /// <summary>
        /// Which finished jobs a job list shows.
        /// </summary>
        public enum TerminatedJobs
        {
            LastDay,
            Last10Days,
            All
        }

        public partial class AllacciamentoSimboloFile
        {
            /// <summary>
            /// Each property reads and writes a field of this same class. Immagine wraps symbolPath
            /// and Blocco wraps symbolCode, so the property names do not match their fields.
            /// </summary>
            public Lingua Lingua { get => language; set => language = value; }
            public string Simbolo { get => symbolName; set => symbolName = value; }
            public TipoLivello Level { get => levelType; set => levelType = value; }
            /// <summary>File name of the symbol's image in the language's folder.</summary>
            public string Immagine { get => symbolPath; set => symbolPath = value; }
            /// <summary>File name of the symbol's block in the language's folder.</summary>
            public string Blocco { get => symbolCode; set => symbolCode = value; }
        }

        /// <summary>A language as a page keeps it in its view state.</summary>
        [Serializable]
        public class SerializableLanguage
        {
            /// <summary>
            /// The attribute is needed because LanguageDescription, kept in view state, holds this
            /// type. Without it, serializing a LanguageDescription throws a SerializationException.
            /// </summary>
            public Guid Id { get; set; }
        }

        /// <summary>A translation being edited on the descriptions page, kept in its view state until saved.</summary>
        [Serializable]
        public class LanguageDescription
        {
            public SerializableLanguage Language { get; set; }
            public string Traduzione { get; set; }
            /// <summary>
            /// Saving uses this id to update the existing description row in this language instead
            /// of creating a new one.
            /// </summary>
            public Guid ValoreLocalizzatoDescrizioneId { get; set; }
        }

        /// <summary>A language and whether it is selected, as the languages page lists them.</summary>
        public class LinguaWithGrantRevoke
        {
            public Guid Id { get; set; }
            public bool Grant { get; set; }
        }

        /// <summary>
        /// GetBrands copies Parent, FileTypes and Languages from RifBrand and derives LogoPath from
        /// it. A brand with a null RifBrand would therefore throw a NullReferenceException there.
        /// </summary>
        public class BrandWithState
        {
            public Guid Id { get; set; }
            /// <summary>
            /// GetBrands overwrites this only for free brands and for brands the user has
            /// requested; every other brand keeps the value it was loaded with. A null Stato
            /// matches none of GetBrands' state filters, so such a brand survives only when
            /// IsFather is true.
            /// </summary>
            public BrandState? Stato { get; set; }
            public string Descrizione { get; set; }
            public Brand RifBrand { get; set; }
            /// <summary>The group brand this brand is listed under.</summary>
            public Brand Parent { get; set; }
            public string LogoPath { get; set; }
            public string FileTypes { get; set; }
            public string Languages { get; set; }
            /// <summary>When the user last asked for the brand.</summary>
            public DateTime? Data_Richiesta { get; set; }
            public bool IsGroupBrand { get; set; }
            /// <summary>True for a group brand, listed above the brands under it.</summary>
            public bool IsFather { get; set; }
            /// <summary>The library notes of the brand's settings.</summary>
            public List<string> Note { get; set; }
        }

        public class ListinoSerializable
        {
            public Guid Id { get; set; }
            public string Descrizione { get; set; }
            public string RifDescrizioneBrand { get; set; }
            public string Class { get; set; }
            public string Valuta { get; set; }
            public string TipoListino { get; set; }
            /// <summary>The list type as its number (TipoListino: 0 price, 1 cost).</summary>
            public int TipoListinoInt { get; set; }
            public string DataValidita { get; set; }
        }

        public class ListinoWithGrantRevoke
        {
            public ListinoSerializable Listino { get; set; }
            public bool Grant { get; set; }
            public Guid? WorkgroupTenantListinoId { get; set; }
            public Guid? WorkgroupId { get; set; }
            public bool IsGrouped { get; set; }
        }

        [Serializable]
        public class JobTypeSerializable
        {
            public string JobName { get; set; }
            public bool Hidden { get; set; }
        }

        [Serializable]
        public class JobParameterSerializable
        {
            public double? DblValue { get; set; }
            public string InternalName { get; set; }
            public int? IntValue { get; set; }
            public int? Order { get; set; }
            public string StrValue { get; set; }
            public ValueTypes ValueType { get; set; }
        }

        /// <summary>
        /// A job holds a JobTypeSerializable and a list of JobParameterSerializable. All three
        /// classes carry [Serializable], which binary serialization of a whole job requires, since
        /// it walks into the type and every parameter.
        /// </summary>
        [Serializable]
        public class JobSerializable
        {
            public Guid Id { get; set; }
            public Guid? RifUtenteCreazioneId { get; set; }
            public string RifUtenteCreazioneNomeCognome { get; set; }
            public DateTime DataCreazione { get; set; }
            public DateTime? ExecutionDate { get; set; }
            public JobStatus? JobStatus { get; set; }
            public int? Priority { get; set; }
            public int? ReturnCode { get; set; }
            public bool? Requeued { get; set; }
            public double? ThreadProgress { get; set; }
            public JobTypeSerializable JobType { get; set; }
            public List<JobParameterSerializable> Parameters { get; set; }
            public string ParametersString { get; set; }
        }

        public class CampoAggiunte
        {
            public string Text { get; set; }
            public int Value { get; set; }
        }

        public class WorkgroupTree
        {
            public Guid Id { get; set; }
            public Guid? Parent { get; set; }
            public string Descrizione { get; set; }
        }

        public class ModuloLicenza
        {
            public TipoSoftware TipoModulo { get; set; }
            public bool Grant { get; set; }
        }

        public class CountrySerializable
        {
            public Guid Id { get; set; }
            public string Descrizione { get; set; }
            public bool Grant { get; set; }
            public Guid CountryManagementId { get; set; }
        }

        public class BrandManagementSerializable
        {
            public Guid BrandId { get; set; }
            public Guid BrandManagementId { get; set; }
            public bool Grant { get; set; }
            public bool IsDefault { get; set; }
            public string DescrizioneBrand { get; set; }
            public string DescrizioneParentBrand { get; set; }
        }

        /// <summary>
        /// PermessoSerializable must also stay [Serializable], because serializing this wrapper
        /// serializes its Permesso as well.
        /// </summary>
        [Serializable]
        public class PermessoWithGrantRevoke
        {
            public Guid Id { get; set; }
            public PermessoSerializable Permesso { get; set; }
            public bool Grant { get; set; }
        }

        /// <summary>A permission as the pages keep it in view state.</summary>
        [Serializable]
        public class PermessoSerializable
        {
            public Guid Id { get; set; }
            public string Codice { get; set; }
            public string Descrizione { get; set; }
        }

        /// <summary>
        /// The result is a new object holding only Id, Codice and Descrizione, so a page can put it
        /// in view state without carrying the entity itself. A null permesso throws a
        /// NullReferenceException on the first property read.
        /// </summary>
        public static PermessoSerializable ConvertToPermessoSerializable(Permesso permesso)
        {
            return new PermessoSerializable { Id = permesso.Id, Codice = permesso.Codice, Descrizione = permesso.Descrizione };
        }

        /// <summary>A row of a customer's brands list: one per user and brand.</summary>
        public class LoginUsersAndBrands
        {
            public string Id { get; set; }
            public Guid RifAnagraficaId { get; set; }
            public string ParentId { get; set; }
            public string BrandId2 { get; set; }
            public string DescrizioneBrand { get; set; }
            public string ParentBrand { get; set; }
            public string ParentBrandId { get; set; }
            public bool IsLoginUser { get; set; }
            public bool EditButtonVisible { get; set; }
            /// <summary>
            /// StatoBrand is the typed state, while StatoBrandString, StatoBrand2String and
            /// BrandStateColor are the texts and colour a grid row shows for it. Keep them
            /// consistent when changing how the state is set.
            /// </summary>
            public BrandStateUser? StatoBrand { get; set; }
            public string StatoBrandString { get; set; }
            public string StatoBrand2String { get; set; }
            public System.Drawing.Color BrandStateColor { get; set; }
            public Guid? RichiestaAccettataId { get; set; }
            public Guid? RichiestaPendingId { get; set; }
            public string RequestOwner { get; set; }
            public string CognomeNomeRifManagerPending { get; set; }
            public DateTime? DataRichiestaPending { get; set; }
        }

        /// <summary>A row of a customer's licences list: a licence group or one of its licences.</summary>
        public class LicenseGroupAndUser
        {
            public Guid Id { get; set; }
            /// <summary>
            /// True marks a licence group row, false one of its licences; the fields that apply
            /// depend on which kind the row is.
            /// </summary>
            public bool IsGroup { get; set; }
            public StatoLicenza? Stato { get; set; }
            public string DataScadenza { get; set; }
            public string SerialNumber { get; set; }
            public string TemporarySN { get; set; }
            public string ScadenzaTemporarySN { get; set; }
            public TipoSoftware? TipoApplicazione { get; set; }
            public TipoLicenza? TipoLicenza { get; set; }
            public string Note { get; set; }
            public string Modules { get; set; }
            public string LicenseGroupCognomeNomeRif { get; set; }
            public string SerialNumberToShow { get; set; }
            public string IsChiaveHardware { get; set; }
            public string TipoLicenzaForDIM { get; set; }
            public System.Drawing.Color StateColorForDIM { get; set; }
            public string StateForDIM { get; set; }
            public string DateToShowForDIM { get; set; }
            public string NoteForDIM { get; set; }
        }

        public class RichiestaBrandWithAnagrafica
        {
            public Guid Id { get; set; }
            public DateTime? Data_Richiesta { get; set; }
            public Brand RifBrand { get; set; }
            public LoginUser RifManager { get; set; }
            public LoginUser RifUser { get; set; }
            public StatoRichiesta? Stato { get; set; }
            public Anagrafica RifAnagrafica { get; set; }
            public string RagioneSocialeToShow { get; set; }
            public string NazioneToShow { get; set; }
            public string CittaToShow { get; set; }
            public string IndirizzoToShow { get; set; }
            public string ProvinciaToShow { get; set; }
        }

        public class Attachment
        {
            public string Description { get; set; }
            public string Link { get; set; }
        }

        public class ListinoWrapper
        {
            public Guid Id { get; set; }
            public string Descrizione { get; set; }
            public string DescrizioneBrand { get; set; }
        }

        public class ConfigurazioneUnitaMisuraItemWrapper
        {
            public string Id { get; set; }
            public string PropertyName { get; set; }
            public string UMName { get; set; }
            public Guid IdGrandezza { get; set; }
            public ConfigurazioneUnitaMisuraItem ConfUM { get; set; }
            public TipoLivello Level { get; set; }
        }
    }

    /// <summary>
    /// Light copies of price lists for the pages' data sources.
    /// </summary>
    public static class ListinoWrapperExtensions
    {
        /// <summary>
        /// Only Id, Descrizione and the brand's description are copied. When RifIdBrand is null,
        /// the null-conditional operator leaves DescrizioneBrand null instead of throwing. A null
        /// listino still throws a NullReferenceException, because an extension method runs on a
        /// null receiver and then reads listino.Id.
        /// </summary>
        public static OfferteTestataBLL.ListinoWrapper ToListinoWrapperLight(this Listino listino)
        {
            return new OfferteTestataBLL.ListinoWrapper { Id = listino.Id, Descrizione = listino.Descrizione, DescrizioneBrand = listino.RifIdBrand?.Descrizione };
        }
    }
}
