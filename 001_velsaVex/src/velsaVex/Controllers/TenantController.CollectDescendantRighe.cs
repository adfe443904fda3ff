/*
 * Flattens one offer's rows into display order: among siblings, the chain starts at the row with
 * no Next and continues to the row whose Next points at the row just added, with each row's
 * children inserted right after it, depth-first.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Http;


namespace velsaVex.Controllers
{
    public partial class TenantController : ControllerBase<Tenant>
    {


        private void CollectDescendantRighe(List<OffertaRiga> rows, ref List<OffertaRiga> result, OffertaRiga row, OffertaRiga parent, Guid idOfferta)
        {
            try
            {
                // With row null the first sibling is the one with no Next; siblings must share the
                // parent, both null or with the same Id.
                OffertaRiga line = rows.FirstOrDefault(xx => xx.RifIdOfferta.Id == idOfferta && (row == null && xx.Next == null || row != null && xx.Next != null && row.Id == xx.Next.Id) && (parent == null && xx.Parent == null || parent != null && xx.Parent != null && xx.Parent.Id == parent.Id));
                while (line != null)
                {
                    result.Add(line);
                    // For siblings A and then B (B.Next is A), the order is A, A's children, then
                    // B.
                    if (rows.Count(xx => xx.Parent != null && xx.Parent.Id == line.Id) > 0) 
                        CollectDescendantRighe(rows, ref result, null, line, idOfferta);
                    // When no sibling names the current row as its Next, the loop ends and control
                    // goes back to the parent's level.
                    line = rows.FirstOrDefault(xx => xx.RifIdOfferta.Id == idOfferta && (line == null && xx.Next == null || line != null && xx.Next != null && line.Id == xx.Next.Id) && (parent == null && xx.Parent == null || parent != null && xx.Parent != null && xx.Parent.Id == parent.Id));
                }

            }
            catch (Exception ex) { throw ex; }
        }
    }
}
