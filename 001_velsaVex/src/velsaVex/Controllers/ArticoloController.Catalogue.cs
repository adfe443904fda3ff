using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>What the raw article export reads: the controller and price list, the current version, the requested descriptions and the languages by id.</summary>
        private sealed partial class ExportState
        {
            internal ExportContext Context;
            internal Guid LookupId;
            internal DataTable ArticoloIdTable;
            internal Dictionary<Guid, Lingua> LinguaById;

            private static int GetColumnOrdinal(string name, ref ReaderHolder holder) => holder.Reader.GetOrdinal(name);
        }

        private sealed class ExportContext
        {
            internal ArticoloController Owner;
            internal Guid ParentId;
        }

        private struct ReaderHolder
        {
            internal SqlDataReader Reader;
        }
    }
}
