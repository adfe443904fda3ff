using System;
using System.Linq;

namespace velsaVex.Controllers
{
    /// <summary>Conditional steps of a query, as the offer loaders chain their includes.</summary>
    internal static class QueryableIf
    {
        /// <summary>The query with apply done to it when condition holds, else the query as it is.</summary>
        internal static IQueryable<T> If<T>(this IQueryable<T> query, bool condition, Func<IQueryable<T>, IQueryable<T>> apply)
        {
            return condition ? apply(query) : query;
        }
    }
}
