/*
 * Links one Listino to one Tenant through two nullable foreign keys. Either side can be left
 * empty.
 */
using System;
using System.Data.Entity;
using System.Web;
using DevExpress.Xpo;
using System.ComponentModel.DataAnnotations.Schema;


namespace velsaVex.Models {
    #region Base
    public class TenantListino : TabellaBase {
        #region campi
        private Guid? _Listino_Id;
        private Listino _Listino;
        private Guid? _Tenant_Id;
        private Tenant _Tenant;
        #endregion


        #region property
        /// <summary>
        /// ForeignKey names the navigation property that this Guid backs. Setting the Id alone is
        /// enough to save the link without loading the Listino.
        /// </summary>
        [ForeignKey("Listino")]
        public Guid? Listino_Id {
            get { return _Listino_Id; }
            set { _Listino_Id = value; }
        }
        public virtual Listino Listino {
            get { return _Listino; }
            set { _Listino = value; }
        }
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id {
            get { return _Tenant_Id; }
            set { _Tenant_Id = value; }
        }
        /// <summary>
        /// Virtual lets an Entity Framework proxy load the Tenant lazily.
        /// </summary>
        public virtual Tenant Tenant {
            get { return _Tenant; }
            set { _Tenant = value; }
        }
        #endregion
        #region costruttori
        public TenantListino() { 
        }
        #endregion


    }
    #endregion
}
