/*
 * Holds one report layout as an entity: a code, its XML layout text, two images, a report file and
 * an agreement file with their names, an optional report type, and optional links to a Workgroup,
 * a LoginUser and a Tenant. The NotMapped members are computed or in-memory only and are not
 * stored. Dirty and TempXmlParse hold unsaved edits, and FormattedCode, ToString and IsSystem
 * derive display text and flags from Codice and Dirty.
 */
using DevExpress.Xpo;
using iQuoteResources;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    #region Base
    public class PreferenzeReport : TabellaBase {
        #region campi
        private string _Codice;
        private string _XmlParse;
        private byte[] _Image1;
        private byte[] _Image2;
        private string _ReportFileName;
        private byte[] _ReportFile;
        private string _AgreementFileName;
        private byte[] _AgreementFile;
        private TipoReport? _TipoReport;
        private Guid? _Workgroup_Id;
        private Workgroup _Workgroup;
        private Guid? _LoginUser_Id;
        private LoginUser _LoginUser;
        private Guid? _Tenant_Id;
        private Tenant _Tenant;
        private bool _Dirty;
        private string _TempXmlParse;
        #endregion
        #region property
        [MaxLength(50)]
        public string Codice {
            get { return _Codice; }
            set { _Codice = value; }
        }
        /// <summary>
        /// The column is typed as xml, so the stored text must be well-formed XML for the database
        /// to accept it.
        /// </summary>
        [Column(TypeName = "xml")]
        public string XmlParse {
            get { return _XmlParse; }
            set { _XmlParse = value; }
        }
        public byte[] Image1 {
            get { return _Image1; }
            set { _Image1 = value; }
        }
        public byte[] Image2 {
            get { return _Image2; }
            set { _Image2 = value; }
        }
        [MaxLength(255)]
        public string ReportFileName {
            get { return _ReportFileName; }
            set { _ReportFileName = value; }
        }
        public byte[] ReportFile {
            get { return _ReportFile; }
            set { _ReportFile = value; }
        }
        public string AgreementFileName {
            get { return _AgreementFileName; }
            set { _AgreementFileName = value; }
        }
        public byte[] AgreementFile {
            get { return _AgreementFile; }
            set { _AgreementFile = value; }
        }
        public TipoReport? TipoReport {
            get { return _TipoReport; }
            set { _TipoReport = value; }
        }
        /// <summary>
        /// Each ForeignKey attribute pairs a nullable Guid key with the navigation property named
        /// in it. A null key means the report has no link of that kind.
        /// </summary>
        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id {
            get { return _Workgroup_Id; }
            set { _Workgroup_Id = value; }
        }
        /// <summary>
        /// Virtual navigation properties let Entity Framework proxies load the related row lazily;
        /// the Guid key can be set without loading the object.
        /// </summary>
        public virtual Workgroup Workgroup {
            get { return _Workgroup; }
            set { _Workgroup = value; }
        }
        [ForeignKey("LoginUser")]
        public Guid? LoginUser_Id {
            get { return _LoginUser_Id; }
            set { _LoginUser_Id = value; }
        }
        public virtual LoginUser LoginUser {
            get { return _LoginUser; }
            set { _LoginUser = value; }
        }
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id {
            get { return _Tenant_Id; }
            set { _Tenant_Id = value; }
        }
        public virtual Tenant Tenant {
            get { return _Tenant; }
            set { _Tenant = value; }
        }
        #endregion
        #region notmapped

        [NotMapped]
        public bool Dirty {
            get { return _Dirty; }
            set { _Dirty = value; }
        }
        /// <summary>
        /// Reads return the pending edit when one was set and otherwise the stored XmlParse, so
        /// setting it back to null discards the edit.
        /// </summary>
        [NotMapped]
        public string TempXmlParse {
            get { return _TempXmlParse ?? XmlParse; }
            set { _TempXmlParse = value; }
        }
        #endregion
        #region costruttori
        public PreferenzeReport() { }
        #endregion

        /// <summary>Key of the row in the layout lists: the Id as lowercase text.</summary>
        [NotMapped]
        public string DataKey => Id.ToString();

        /// <summary>
        /// A null or empty Codice is returned as it is, with no marker. Otherwise a Dirty report
        /// shows as "--&gt; " plus the code, e.g. "--&gt; ABC" for code "ABC".
        /// </summary>
        [NotMapped]
        public string FormattedCode {
            get {
                if (string.IsNullOrEmpty(Codice)) return Codice;
                return Dirty ? "--> " + Codice : Codice;
            }
        }

        /// <summary>
        /// Lists and controls that show the object as text get the same Dirty marker as
        /// FormattedCode.
        /// </summary>
        public override string ToString() {
            return FormattedCode;
        }


        [NotMapped]
        public string CodicePubblicoPrivato {
            // If no LoginUser object is loaded and the Id is set, Codice is replaced by the result
            // of the format call. In every other case Codice is returned unchanged, including
            // null.
            get {
                string ris = Codice;
                if (this.LoginUser == null && Id != Guid.Empty)
                    ris = string.Format("report-pubblico", Codice);
                return ris;
            }
        }

        [NotMapped]
        public bool IsSystem {
            // The comparison is exact and case-sensitive, so only the codes "QUOTELLA" and
            // "RIEPILOGO_COSTI" count. A null Codice gives false.
            get { return (Codice?.Equals("QUOTELLA") ?? false) || (Codice?.Equals("RIEPILOGO_COSTI") ?? false) ; }
        }

    }
    #endregion

}
