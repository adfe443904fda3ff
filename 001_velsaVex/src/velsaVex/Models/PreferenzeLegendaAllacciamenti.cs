/*
 * Entity Framework entity for a legend preference record, holding a localized name, an XML payload
 * and a legend type. Its nullable foreign keys optionally tie it to a workgroup, a tenant and a
 * login user.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace velsaVex.Models
{
    public class PreferenzeLegendaAllacciamenti : TabellaBase
    {
        public PreferenzeLegendaAllacciamenti()
        {
        }
        /// <summary>
        /// Each ForeignKey attribute names the navigation property that this id backs; a null id
        /// leaves that link unset.
        /// </summary>
        [ForeignKey("Nome")]
        public Nullable<Guid> Nome_Id { get; set; }
        public virtual ValoreLocalizzato Nome { get; set; }
        /// <summary>
        /// Mapped to a database column of type xml rather than plain text.
        /// </summary>
        [Column(TypeName = "xml")]
        public string XmlParse { get; set; }
        public TipoLegendaAllacciamenti TipoLegendaAllacciamenti { get; set; }
        [ForeignKey("Workgroup")]
        public Nullable<Guid> Workgroup_Id { get; set; }
        public virtual Workgroup Workgroup { get; set; }
        [ForeignKey("Tenant")]
        public Nullable<Guid> Tenant_Id { get; set; }
        public virtual Tenant Tenant { get; set; }
        [ForeignKey("LoginUser")]
        public Nullable<Guid> LoginUser_Id { get; set; }
        public virtual LoginUser LoginUser { get; set; }
    }




}
