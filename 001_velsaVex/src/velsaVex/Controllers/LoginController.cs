/*
 * Updates an existing login user from a POST and then inserts its permission rows, using two
 * saves. The posted user is attached as modified, with its parent looked up again among stored
 * users, and its permission list is held back so the first save writes only the user. Each
 * permission row is then tied to the user, the stored permission and the current tenant before the
 * second save. Errors are logged under fixed codes.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class LoginController : ControllerBase<LoginUser>
    {
        #region Constructors
        public LoginController() : base()
        {
        }


        public LoginController(string tenantName)
            : base(tenantName)
        {

        }


        public LoginController(DAL.IQuoteContext db)
            : base(db)
        {
        }
        #endregion

       
        #region Check in quale caso è necessario esporre l'opzione SoftDelete
        // Ritorna true se è necessario "sbloccare" un record prima di poterlo cancellare
        public override bool CanSoftDelete()
        {
            try
            {
                // No record needs unlocking before deletion for this entity.
                return false;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3271, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }
        #endregion

        #region Metodi per i PermessiUtenti

        public IHttpActionResult PostLoginUser(Guid id, LoginUser record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }


                #region Parent
                // The parent is swapped for the stored instance; an unknown parent id leaves
                // Parent and Parent_Id null.
                if (record.Parent != null)
                    record.Parent = db.LoginUsers.Where(d => d.Id == record.Parent.Id).FirstOrDefault();
                record.Parent_Id = record.Parent?.Id;


                var permessiUtenti = record.Permessi;
                // Attach below would attach this graph too, so the permissions are kept aside.
                record.Permessi = null; // Permessi presi in input ma da aggiungere eventualmente solo dopo aver salvato tutto il resto
                #endregion


                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                // Attaching and marking Modified makes SaveChanges update every property of the
                // existing row rather than insert one.
                db.Set<LoginUser>().Attach(record);
                // ho agganciato e dichiarato che tutte le proprietà sono Modificate;
                db.Entry(record).State = System.Data.Entity.EntityState.Modified;

                try
                {
                    // SalvaModifiche
                    var rowsAffected = db.SaveChanges();
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException)
                {
                    // Conflict only if the row exists; otherwise the rethrow reaches the outer
                    // catch and becomes a 500.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                #region Permessi utente
                //PermessiUtente
                if (permessiUtenti != null && permessiUtenti.Count > 0)
                {
                    foreach (PermessoUtente riga in permessiUtenti)
                    {
                        riga.Utente = record;
                        riga.Utente_Id = (Guid)record.Id;

                        // An unknown permission id makes the next line throw after the user row is
                        // already saved.
                        riga.Permesso = db.Permessi.Where(d => d.Id == riga.Permesso.Id).FirstOrDefault();
                        riga.Permesso_Id = riga.Permesso.Id;

                        // The tenant is taken from the context's current tenant, not from the
                        // posted row.
                        riga.Tenant = db.Tenants.FirstOrDefault(d => d.Id == db.CurrentTenant.Id);
                        riga.Tenant_Id = riga.Tenant.Id;

                        var rPermessiUtente = db.PermessiUtenti.Add(riga);
                    }
                }

                record.Permessi = permessiUtenti; // Poiché già impostata a NULL, il valor viene recuperato nella variabile qui sopra
                // This second save inserts the permission rows added above.
                var rowsAffectedRic = db.SaveChanges();
                #endregion

                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                // Any failure answers 500 with the error code itself as the body.
                new DataExchangeWriteLog { ErrorID = 3279, ErrorMessage = (ex.Message) }.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, 3279);
            }
        }

        #endregion
    }
}
