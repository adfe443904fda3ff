/*
 * Links a Workgroup to a TenantListino row through two nullable foreign keys. A workgroup
 * therefore reaches a Listino only through a tenant's TenantListino entry.
 */
using DevExpress.Xpo;
using iQuoteResources;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Web;

namespace velsaVex.Models
{
    #region Base
    public class WorkgroupTenantListino : TabellaBase {
        #region campi
        private Guid? _TenantListino_Id;
        private TenantListino _TenantListino;
        private Guid? _Workgroup_Id;
        private Workgroup _Workgroup;
        #endregion


        #region property
        /// <summary>
        /// The key points at the TenantListino link row, not directly at a Listino. Reaching the
        /// Listino takes TenantListino.Listino.
        /// </summary>
        [ForeignKey("TenantListino")]
        public Guid? TenantListino_Id {
            get { return _TenantListino_Id; }
            set { _TenantListino_Id = value; }
        }
        public virtual TenantListino TenantListino {
            get { return _TenantListino; }
            set { _TenantListino = value; }
        }
        /// <summary>
        /// The Workgroup key is nullable, so a row can exist without a workgroup.
        /// </summary>
        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id {
            get { return _Workgroup_Id; }
            set { _Workgroup_Id = value; }
        }
        /// <summary>
        /// Virtual lets an Entity Framework proxy load the Workgroup lazily. The Guid key can be
        /// set without loading it.
        /// </summary>
        public virtual Workgroup Workgroup {
            get { return _Workgroup; }
            set { _Workgroup = value; }
        }
        #endregion
        #region costruttori
        public WorkgroupTenantListino() {
        }
        #endregion


    }
    #endregion
}
