using System;
using System.Data.SqlClient;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class TenantController : ControllerBase<Tenant>
    {
        /// <summary>
        /// The tests the tenant import sorts the archive's packages and brands with. A package
        /// belongs to a group when its name holds the group's marker; the markers take their own
        /// names, as the sources show no other value.
        /// </summary>
        private sealed class DelegateCache
        {
            internal static readonly DelegateCache Instance = new DelegateCache();

            internal bool ContainsFirstMarker(string package) => package.Contains(nameof(ContainsFirstMarker));
            internal bool ContainsSecondMarker(string package) => package.Contains(nameof(ContainsSecondMarker));
            internal bool ContainsThirdMarker(string package) => package.Contains(nameof(ContainsThirdMarker));
            internal bool ContainsFourthMarker(string package) => package.Contains(nameof(ContainsFourthMarker));
            internal bool BrandDescrizioneStartsWith(Brand brand) => brand.Descrizione != null && brand.Descrizione.StartsWith(nameof(BrandDescrizioneStartsWith));
        }

        /// <summary>
        /// The record's Id and whether it is still to be written: true when no row of its table
        /// has that Id (the command counts the rows with @Id).
        /// </summary>
        private Tuple<bool, Guid> ControllaIdReadonly(object record, SqlCommand command)
        {
            Guid id = (Guid)record.GetType().GetProperty("Id").GetValue(record);
            command.Parameters["@Id"].Value = id;
            return Tuple.Create((int)command.ExecuteScalar() == 0, id);
        }
    }
}
