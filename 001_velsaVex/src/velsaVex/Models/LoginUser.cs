using ArticleImport;
using velsaVex.Enums;
using iQuoteResources;
using System;
using System.Collections.Generic;
using static velsaVex.Models.TabellaBase;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace velsaVex.Models
{
    /// <summary> Classe di PERSISTENZA UTENTI SW </summary>
    public class LoginUser : TabellaBase
    {
        /// <summary>
        /// Password
        /// </summary>
        [NotMapped]
        public string LogPwd
        {
            // Not stored itself: it writes Password through Encrypt and reads it back through
            // Decrypt, so the 255 limit on Password applies to the encrypted text.
            get { return Decrypt(this.Password); }
            set { this.Password = Encrypt(value); }
        }

        /// <summary>
        /// login nome utente
        /// </summary>
        [MaxLength(303)]
        public string LogName { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        [MaxLength(255)]
        public string Password { get; set; }

        /// <summary>
        /// Nome utente
        /// </summary>
        [MaxLength(25)]
        public string Nome { get; set; }

        /// <summary>
        /// Cognome utente
        /// </summary>
        [MaxLength(25)]
        public string Cognome { get; set; }

        /// <summary>
        /// Obbligo cambio password
        /// </summary>
        public bool? CambioPassword { get; set; }

        /// <summary>
        /// Status. per impostazione degli utenti non ancora approvati
        /// </summary>
        public Stato? Status { get; set; }

        /// <summary>
        /// Ultima operazione eseguita
        /// </summary>
        public DateTime? LastOperationDate { get; set; }

        /// <summary>
        /// Email utente
        /// </summary>
        [MaxLength(300)]
        public string Email { get; set; }

        /// <summary>
        /// data di creazine utente
        /// </summary>
        public DateTime? DataCreazione { get; set; }

        /// <summary>
        /// Token di autorizzazione
        /// </summary>
        [MaxLength(10)]
        public string Token { get; set; }

        /// <summary>
        /// Cloud Tenant abilitato
        /// </summary>
        public Guid? CloudTenant_Id { get; set; }

        /// <summary>
        /// Permessi Utente
        /// </summary>
        [InverseProperty("Utente")]
        public List<PermessoUtente> Permessi { get; set; }

        /// <summary>
        /// Riferimento a id gruppoLicenze di appartenenzaa
        /// </summary>
		[InverseProperty("RifUser")]
        public List<LicenseGroup> LicenzeGruppoUtente { get; set; }

        /// <summary>
        /// Riferimento ai Workgroup di appartenenza
        /// </summary>
        [InverseProperty("LoginUser")]
        public List<WorkgroupUtente> Workroups {get; set;}

        /// <summary>
        /// Riferimento al padre null=superAdmin
        /// </summary>
        [ForeignKey("Parent")]
        public Guid? Parent_Id { get; set; }

        /// <summary>
        /// Riferimento al padre null=superAdmin
        /// </summary>
        public virtual LoginUser Parent { get; set; }

        /// <summary>
        /// Tipo di login user
        /// </summary>
        public TipoUser? Tipo { get; set; }

        /// <summary>
        /// Se vero, viene mandata via mail in automatico la login e la password per accedere su richiesta.
        /// </summary>
        public bool SendEmail { get; set; }

        /// <summary>
        /// Riferimenti ai figli
        /// </summary>
        [InverseProperty("Parent")]
        public List<LoginUser> Childrens { get; set; }

        /// <summary>
        /// Cognome e nome nel formato  {0} {1} per nome per cognome
        /// </summary>
        [NotMapped]
        public string CognomeNome
        {
            // A null Nome or Cognome becomes empty, so a missing Nome leaves a trailing space.
            get { return $"{Cognome} {Nome}"; }
        }

        /// <summary>
        /// Not persisted. It holds only what code sets on this instance.
        /// </summary>
        [NotMapped]
        public string BrandManagerReferencedBrand { get; set; }

        [NotMapped]
        public string CognomeNomeMail
        {
            // Keeps two spaces before the parenthesis. A null Email prints as "()".
            get { return $"{Cognome} {Nome}  ({Email})"; }
        }

        [NotMapped]
        public string ElencoPermessi
        {
            get
            {
                // A null Permessi stops the whole chain, ForEach included, and leaves an empty
                // string.
                string pr = "";
                (this.Permessi?.OrderBy(x => x.Permesso?.Codice))
                    ?.ToList()
                        .ForEach(cont => {
                            pr += $", {cont.Permesso?.Codice}";
                        });
                // Every entry is written with a leading ", ", so dropping the first two characters
                // gives a list such as "A, B".
                if (pr.StartsWith(", ")) { pr = pr.Substring(2); }
                return pr;
            }
        }

        [NotMapped]
        public string ElencoWorkgroups
        {
            get 
            {
                // A null Workroups gives an empty string, as with Permessi.
                string wr = "";
                (this.Workroups?.OrderBy(x => x.Workgroup?.Descrizione))
                    ?.ToList()
                        .ForEach(cont => {
                            // A missing role still prints the arrow, for example "Sales -> ".
                            wr += $", {cont.Workgroup?.Descrizione} -> {cont.Ruolo?.Descrizione ?? ""}";
                        });
                if (wr.StartsWith(", ")) { wr = wr.Substring(2); }
                return wr;
            }
        }

        /// <summary>
        /// Not persisted, unlike LastOperationDate. It is empty unless code fills it.
        /// </summary>
        [NotMapped]
        public DateTime? LastAccess { get; set; }
        [NotMapped]
        public bool HasStrongPassword
        {
            // Decrypts the stored password on every read, and only a VeryStrong score counts as
            // strong.
            get { return CustomerLogger.GetPasswordScore(this.LogPwd) == PasswordScore.VeryStrong; }
        }
    }
}
