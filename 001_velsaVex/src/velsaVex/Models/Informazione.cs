/*
 * Defines an Entity Framework entity for an information entry. Each entry has a type, a status, an
 * update date, a localized description, an optional parent that builds a tree, and optional tenant
 * and workgroup scoping. Level and the visibility properties are computed, not persisted. Visible,
 * HiddenForTenant and HiddenForWorkGroup stay null until CheckVisibility is called with the
 * current tenant and optional workgroup. WebInternalName, DescrizioneLocalizzata, Level and
 * CheckVisibility all read navigation objects rather than ids, so those relations must be loaded
 * first or the results fall back to null, empty or System.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Policy;
using System.Web;

namespace velsaVex.Models
{
    public class Informazione : TabellaBase
    {
        public Informazione()
        {
        }

        private TipoInformazione? _type;

        public TipoInformazione? Type
        {
            get
            {
                return _type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>The name the catalogue synchronisation gives Type.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public TipoInformazione? TipoInformazione { get => Type; set => Type = value; }

        private DateTime? _dataupdate;

        public DateTime? Dataupdate
        {
            get
            {
                return _dataupdate;
            }
            set
            {
                this._dataupdate = value;
            }
        }

        private Stato? _status;

        public Stato? Status
        {
            get
            {
                return _status;
            }
            set
            {
                this._status = value;
            }
        }


        private Guid? _Descrizione_Id;

        /// <summary>
        /// Foreign key for the Descrizione navigation below; a null id means the entry has no
        /// description, and WebInternalName then returns null.
        /// </summary>
        [ForeignKey("Descrizione")]
        public Guid? Descrizione_Id
        {
            get
            {
                return _Descrizione_Id;
            }
            set
            {
                this._Descrizione_Id = value;
            }
        }
        private ValoreLocalizzato _Descrizione;

        public virtual ValoreLocalizzato Descrizione
        {
            get
            {
                return _Descrizione;
            }
            set
            {
                _Descrizione = value;
            }
        }

        private Guid? _Parent_Id;

        /// <summary>
        /// Self-referencing key: the parent's InformazioniFiglie collects every entry whose Parent
        /// points to it, which forms the tree.
        /// </summary>
        [ForeignKey("Parent")]
        public Guid? Parent_Id
        {
            get
            {
                return _Parent_Id;
            }
            set
            {
                this._Parent_Id = value;
            }
        }
        private Informazione _Parent;

        public virtual Informazione Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        private Guid? _Tenant_Id;

        [ForeignKey("Tenant")]
        public Guid? Tenant_Id
        {
            get
            {
                return _Tenant_Id;
            }
            set
            {
                this._Tenant_Id = value;
            }
        }
        private Tenant _Tenant;

        public virtual Tenant Tenant
        {
            get
            {
                return _Tenant;
            }
            set
            {
                _Tenant = value;
            }
        }

        private Guid? _Workgroup_Id;

        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id
        {
            get
            {
                return _Workgroup_Id;
            }
            set
            {
                this._Workgroup_Id = value;
            }
        }
        private Workgroup _Workgroup;

        public virtual Workgroup Workgroup
        {
            get
            {
                return _Workgroup;
            }
            set
            {
                _Workgroup = value;
            }
        }

        /// <summary>The entry's language (null: every language); ListInformazioni loads Lingua from LinguaId.</summary>
        public Guid? LinguaId { get; set; }
        [NotMapped]
        public Lingua Lingua { get; set; }

        /// <summary>
        /// Takes the first localized text in Descrizione.Descrizioni and removes every
        /// "&lt;br&gt;", so "Voce&lt;br&gt;A" becomes "VoceA". It falls back to DescrizioneBase
        /// only when that collection is null or empty. If the first entry exists but its text is
        /// null, it returns null without trying DescrizioneBase.
        /// </summary>
        [NotMapped]
        public String WebInternalName
        {
            get
            {
                if (Descrizione == null)
                {
                    return null;
                }
                else
                {
                    if (Descrizione != null)
                    {
                        var valore = Descrizione;
                        if (valore.Descrizioni != null && valore.Descrizioni.Count > 0)
                        {
                            var desc = valore.Descrizioni.FirstOrDefault();
                            if (desc != null && desc.Descrizione != null)
                            {
                                return desc.Descrizione.Replace("<br>", "");
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else if (valore != null && valore.DescrizioneBase != null)
                        {
                            return valore.DescrizioneBase.Replace("<br>", "");
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Workgroup scoping wins over tenant scoping. The check uses the navigation objects, so an
        /// entry whose Workgroup_Id or Tenant_Id is set but not loaded reports a wider level, down
        /// to System.
        /// </summary>
        [NotMapped]
        public TipoLivello Level
        {
            get
            {
                if (this.Workgroup != null)
                {
                    return TipoLivello.Workgroup;
                }
                else if (this.Tenant != null)
                {
                    return TipoLivello.Tenant;
                }
                return TipoLivello.System;
            }
        }

        /// <summary>
        /// Null until CheckVisibility has set both hidden flags; after that it is true only when
        /// neither flag is true.
        /// </summary>
        [NotMapped]
        public bool? Visible
        {
            get
            {
                if (this.HiddenForTenant == null || this.HiddenForWorkGroup == null)
                {
                    return null;
                }
                return HiddenForWorkGroup != true && HiddenForTenant != true;
            }
        }

        private bool? _HiddenForWorkGroup;

        /// <summary>
        /// The setter is private, so only CheckVisibility changes this value.
        /// </summary>
        [NotMapped]
        public bool? HiddenForWorkGroup
        {
            get
            {
                return _HiddenForWorkGroup;
            }
            private set
            {
                this._HiddenForWorkGroup = value;
            }
        }

        private bool? _HiddenForTenant;

        [NotMapped]
        public bool? HiddenForTenant
        {
            get
            {
                return _HiddenForTenant;
            }
            private set
            {
                this._HiddenForTenant = value;
            }
        }

        /// <summary>
        /// First resets both flags to false, so Visible becomes true. An empty or unloaded
        /// InformazioniVisibility then leaves the entry visible. A row whose Workgroup matches
        /// workgroupId hides the entry for the workgroup. Only if the entry is still visible is the
        /// tenant rule applied: a row for the same tenant with no workgroup hides it. Example: a
        /// single row for tenant T with Workgroup null, called with T and workgroup W, gives
        /// HiddenForWorkGroup false, then HiddenForTenant true, so Visible is false.
        /// </summary>
        public void CheckVisibility(Guid tenantId, Guid? workgroupId)
        {
            HiddenForWorkGroup = false;
            HiddenForTenant = false;
            if (InformazioniVisibility == null || InformazioniVisibility.Count == 0)
            {
                return;
            }
            
            if (workgroupId != null)
            {
                HiddenForWorkGroup = this.InformazioniVisibility.Any(x => x.Workgroup != null && x.Workgroup.Id == workgroupId);
            }
            // Both flags are non-null at this point, so this test means "not hidden for the
            // workgroup". A workgroup hide therefore leaves HiddenForTenant false.
            if (Visible == true)
            {
                HiddenForTenant = this.InformazioniVisibility.Any(x => x.Tenant != null && x.Tenant.Id == tenantId && x.Workgroup == null);
            }
        }


        private List<InformazioneVisibility> _InformazioniVisibility;

        /// <summary>
        /// Visibility rows whose Informazione navigation points here. The list is null unless
        /// loaded, and CheckVisibility treats null the same as no rows.
        /// </summary>
        [InverseProperty("Informazione")]
        public List<InformazioneVisibility> InformazioniVisibility
        {
            get
            {
                return _InformazioniVisibility;
            }
            set
            {
                this._InformazioniVisibility = value;
            }
        }

        private List<Informazione> _InformazioniFiglie;

        [InverseProperty("Parent")]
        public List<Informazione> InformazioniFiglie
        {
            get
            {
                return _InformazioniFiglie;
            }
            set
            {
                this._InformazioniFiglie = value;
            }
        }

        /// <summary>
        /// Unlike WebInternalName, this returns an empty string rather than null when there is no
        /// description.
        /// </summary>
        [NotMapped]
        public String DescrizioneLocalizzata
        {
            get
            {
                if (Descrizione != null)
                {
                    return Descrizione.DescrizioneLocalizzata;
                }
                return String.Empty;
            }
        }

    }
}
