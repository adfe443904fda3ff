/*
 * Links a LoginUser to a Workgroup together with the Ruolo the user holds there. Each link is a
 * nullable foreign key column paired with a virtual navigation property. Because the navigation
 * properties are virtual, Entity Framework can load the related user, workgroup and role lazily
 * through proxies when lazy loading is on. The class declares no index or uniqueness on these
 * columns, and any of the three links may be left empty.
 */
#region

using System;
using System.Data.Entity.Spatial;


#endregion

namespace velsaVex.Models
{
    public class WorkgroupUtente : TabellaBase
    {

        #region fields

        /// <summary>
        /// Nullable, so a row can be saved without a user. The ForeignKey attribute on LoginUser_Id
        /// names the LoginUser property by string, so the key and its navigation must be renamed
        /// together.
        /// </summary>
        private System.Nullable<System.Guid> _LoginUser_Id;
        private LoginUser _LoginUser;

        /// <summary>
        /// Points at a single Workgroup only. The SuperId tree of workgroups is not followed here,
        /// so membership in a parent group is not implied by this row.
        /// </summary>
        private System.Nullable<System.Guid> _Workgroup_Id;
        private Workgroup _Workgroup;

        /// <summary>
        /// The role is kept on the link row rather than on LoginUser, so one user can hold a
        /// different Ruolo in each workgroup.
        /// </summary>
        private System.Nullable<System.Guid> _Ruolo_Id;
        private Ruolo _Ruolo;

        #endregion fields

        #region constructors

        public WorkgroupUtente() : base()
        {



        }
        #endregion constructors

        #region properties


        #region LoginUser
        /// <summary>
        /// Foreign key alla tabella LoginUsers
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("LoginUser")]
        public System.Nullable<System.Guid> LoginUser_Id
        {
            get
            {
                return this._LoginUser_Id;
            }
            set
            {
                this._LoginUser_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati dell'utente della RELAZIONE
        /// </summary>
        public virtual LoginUser LoginUser
        {
            // With lazy loading on, the first read of this property on a proxy may query the
            // database for the user.
            get
            {
                return this._LoginUser;
            }
            set
            {
                this._LoginUser = value;
            }
        }
        #endregion LoginUser

        #region Workgroup
        /// <summary>
        /// Foreign key alla tabella Workgroups
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Workgroup")]
        public System.Nullable<System.Guid> Workgroup_Id
        {
            get
            {
                return this._Workgroup_Id;
            }
            set
            {
                this._Workgroup_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati del workgroup della RELAZIONE
        /// </summary>
        public virtual Workgroup Workgroup
        {
            get
            {
                return this._Workgroup;
            }
            set
            {
                this._Workgroup = value;
            }
        }
        #endregion Workgroup

        #region Ruolo
        /// <summary>
        /// Foreign key alla tabella Ruoli
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Ruolo")]
        public System.Nullable<System.Guid> Ruolo_Id
        {
            get
            {
                return this._Ruolo_Id;
            }
            set
            {
                this._Ruolo_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati del Ruolo della RELAZIONE
        /// </summary>
        public virtual Ruolo Ruolo
        {
            get
            {
                return this._Ruolo;
            }
            set
            {
                this._Ruolo = value;
            }
        }
        #endregion Ruolo
        #endregion properties

    }
}
