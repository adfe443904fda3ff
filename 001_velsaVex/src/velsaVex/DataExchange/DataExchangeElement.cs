/*
 * A list wrapper tagged with an operation that merges in other items by Id, skipping any whose Id
 * is already held, so callers can gather entities without repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace velsaVex.DataExchange
{
    public class DataExchangeElement<T> where T : class
    {
        public List<T> Lista;
        public DataExchangeOperation Operation;
        public DataExchangeElement()
        {
            Lista = new List<T>();
        }

        /// <summary>
        /// Both overloads cast each element to Models.TabellaBase to read its Id, so T must be a
        /// TabellaBase subtype. The Id set is built once from the current items and is not updated
        /// while adding, so two items with the same new Id in the incoming list are both added.
        /// </summary>
        public void UnionWith(DataExchangeElement<T> obj)
        {
            var IDList = new HashSet<Guid>(Lista.Select(c => (c as Models.TabellaBase).Id));
            Lista.AddRange(obj.Lista.Where(c => !IDList.Contains((c as Models.TabellaBase).Id)));
        }

        public void UnionWith(List<T> obj)
        {
            var IDList = new HashSet<Guid>(Lista.Select(c => (c as Models.TabellaBase).Id));
            Lista.AddRange(obj.Where(c => !IDList.Contains((c as Models.TabellaBase).Id)));
        }
    }
}
