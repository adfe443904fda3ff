using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;
using velsaVex.Clients.Util;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Base of the entity controllers: list, read, create, update and delete of T on IQuoteContext,
    /// reached through the route "DefaultApi" (api/{controller}/{id}).
    /// </summary>
    public abstract class ControllerBase<T> : ApiController where T : class
    {
        #region Construct

        public IQuoteContext db { get; set; }

        protected ControllerBase()
        {
            db = new IQuoteContext();
        }

        protected ControllerBase(string tenantName)
        {
            db = new IQuoteContext(tenantName: tenantName);
        }

        /// <summary>With the caller's context; a caller that has none (null: the offer lists find no context of the session) gets its own.</summary>
        protected ControllerBase(IQuoteContext db)
        {
            this.db = db ?? new IQuoteContext();
        }

        #endregion

        #region Members

        // GET: api/{controller}
        public virtual IQueryable<T> GetRecords()
        {
            return db.Set<T>();
        }

        // GET: api/{controller}/{id}
        public virtual IHttpActionResult GetRecord(Guid id)
        {
            T record = EntityIncludesThenIncludes(db.Set<T>()).FirstOrDefault(ById(id));
            if (record == null)
            {
                return NotFound();
            }

            return Ok(record);
        }

        // DELETE: api/{controller}/{id}
        public IHttpActionResult DeleteRecord(Guid id)
        {
            if (CanSoftDelete())
            {
                return SoftDelete(id);
            }

            T record = db.Set<T>().Find(id);
            if (record == null)
            {
                return NotFound();
            }

            db.Set<T>().Remove(record);
            db.SaveChanges();

            return Ok(record);
        }

        /// <summary>
        /// True when DeleteRecord only marks the record as Cancellato (SoftDelete).
        /// </summary>
        [NonAction]
        public virtual bool CanSoftDelete()
        {
            return false;
        }

        /// <summary>
        /// Sets Status to Cancellato on a record that has one, else deletes it.
        /// </summary>
        protected virtual IHttpActionResult SoftDelete(Guid id)
        {
            T record = db.Set<T>().Find(id);
            if (record == null)
            {
                return NotFound();
            }

            var status = typeof(T).GetProperty("Status");
            if (status != null && (status.PropertyType == typeof(Stato) || status.PropertyType == typeof(Stato?)))
            {
                status.SetValue(record, Stato.Cancellato);
            }
            else
            {
                db.Set<T>().Remove(record);
            }
            db.SaveChanges();

            return Ok(record);
        }

        protected virtual bool RecordExists(Guid id)
        {
            return db.Set<T>().Count(ById(id)) > 0;
        }

        protected IHttpActionResult _PostRecord(T record)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            db.Set<T>().Add(record);
            db.SaveChanges();

            return CreatedAtRoute("DefaultApi", new { id = typeof(T).GetProperty("Id")?.GetValue(record) }, record);
        }

        protected IHttpActionResult _PutRecord(Guid id, T record)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            if (!id.Equals(typeof(T).GetProperty("Id")?.GetValue(record)))
            {
                return BadRequest();
            }

            T element = db.Set<T>().Find(id);
            if (element == null)
            {
                return NotFound();
            }

            var entry = db.Entry(element);
            entry.CurrentValues.SetValues(record);
            entry.State = EntityState.Modified;

            try
            {
                db.SaveChanges();
            }
            catch (DbUpdateConcurrencyException)
            {
                if (!RecordExists(id))
                {
                    return NotFound();
                }
                throw;
            }

            return Ok(entry.Entity);
        }

        /// <summary>
        /// Adds an Include for each path of includeProperties.
        /// </summary>
        [NonAction]
        public virtual IQueryable<T> GetByIncludeExpressions(IQueryable<T> query, string[] includeProperties)
        {
            if (includeProperties != null)
            {
                foreach (string path in includeProperties)
                {
                    query = query.Include(path);
                }
            }
            return query;
        }

        /// <summary>
        /// The related data GetRecord loads with the record.
        /// </summary>
        protected virtual IQueryable<T> EntityIncludesThenIncludes(IQueryable<T> query)
        {
            return query;
        }

        /// <summary>
        /// The records the SQL query queryString (with its values parms) selects, or all records
        /// when there is none, loaded with the paths of includes.
        /// </summary>
        [NonAction]
        public virtual IQueryable<T> GetByQueryParam(QueryParam param)
        {
            IQueryable<T> query = GetByIncludeExpressions(db.Set<T>(), param?.includes);
            if (!string.IsNullOrEmpty(param?.queryString))
            {
                var id = typeof(T).GetProperty("Id");
                List<Guid> ids = db.Set<T>().SqlQuery(param.queryString, param.parms ?? new object[0]).AsNoTracking()
                    .ToList().Select(e => (Guid)id.GetValue(e)).ToList();
                var e = Expression.Parameter(typeof(T), "e");
                var contains = Expression.Call(typeof(Enumerable), "Contains", new[] { typeof(Guid) }, Expression.Constant(ids), Expression.Property(e, "Id"));
                query = query.Where(Expression.Lambda<Func<T, bool>>(contains, e));
            }
            return query;
        }

        /// <summary>
        /// POST api/{controller}/{function} (a last segment that is no id) answers with the
        /// records GetByQueryParam gives for the QueryParam in the body.
        /// </summary>
        public override Task<HttpResponseMessage> ExecuteAsync(HttpControllerContext controllerContext, CancellationToken cancellationToken)
        {
            object function;
            IHttpRoute defaultApi;
            if (controllerContext.Request.Method == HttpMethod.Post
                && controllerContext.Configuration.Routes.TryGetValue("DefaultApi", out defaultApi)
                && controllerContext.RouteData.Route == defaultApi
                && controllerContext.RouteData.Values.TryGetValue("id", out function)
                && function is string name && !Guid.TryParse(name, out Guid _))
            {
                Initialize(controllerContext);
                QueryParam param = controllerContext.Request.Content.ReadAsAsync<QueryParam>(Configuration.Formatters, cancellationToken).Result;
                return Task.FromResult(Request.CreateResponse(HttpStatusCode.OK, GetByQueryParam(param).ToList()));
            }
            return base.ExecuteAsync(controllerContext, cancellationToken);
        }

        protected static Expression<Func<T, bool>> ById(Guid id)
        {
            var e = Expression.Parameter(typeof(T), "e");
            return Expression.Lambda<Func<T, bool>>(Expression.Equal(Expression.Property(e, "Id"), Expression.Constant(id)), e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && db != null)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Request values

        /// <summary>
        /// Values of the current request: its headers, its query string and, from a Basic
        /// Authorization header "workgroup|user|password", the workgroup (key 26334) and the
        /// user (key 25028). Keys compare case-insensitively.
        /// </summary>
        public static Dictionary<string, string> ReadAuthHeaders()
        {
            var res = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var request = HttpContext.Current?.Request;
            if (request == null)
            {
                return res;
            }

            foreach (string key in request.Headers.AllKeys)
            {
                res[key] = request.Headers[key];
            }
            foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
            {
                res[key] = request.QueryString[key];
            }

            string auth = request.Headers["Authorization"];
            if (auth != null && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split('|');
                if (parts.Length >= 2)
                {
                    res[ResourceStrings.StringTable.GetParameterName(26334)] = parts[0];
                    res[ResourceStrings.StringTable.GetParameterName(25028)] = parts[1];
                }
            }
            return res;
        }

        /// <summary>
        /// checkValue true: the null token of a request value becomes null. false: null becomes
        /// the null token, to be sent in a request.
        /// </summary>
        public static string TranslateNullTokens(string value, bool checkValue)
        {
            if (checkValue)
            {
                return value == ConstStrings.NullString ? null : value;
            }
            return value ?? ConstStrings.NullString;
        }

        #endregion
    }
}
