/*
 * Business layer for data-bound pages that fetches statistic items, the brand ids a manager can
 * see, and item search results, each by delegating to a controller. The DataObject attribute marks
 * the class for ObjectDataSource selection.
 */
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace velsaVex.BLL
{
    [System.ComponentModel.DataObject]
    public class StatisticsBLL
    {
        public StatisticsBLL()
        { }

        public object GetStatitsticItems(Guid loginUserId, Guid currencyId, string currentLanguage, Guid? brandId = null, Guid? itemId= null, DateTime? startDate = null, DateTime? endDate = null)
        {
            try
            {
                StatisticItemController sc = new StatisticItemController();                                                                
                // The null argument and FilterDateType.RowModDate apply the date range to row
                // modification dates. Any exception yields null rather than an empty result.
                return sc.RetrieveStatisticItems(loginUserId, currencyId, currentLanguage, brandId,itemId, null, startDate, endDate, FilterDateType.RowModDate);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public List<Guid> GetBrandByManager(Guid managerId)
        {
            BrandManagementController brandController = new BrandManagementController();
            List<Brand> brands = brandController.GetBrandsForUser(managerId);
            // A null result from the controller is passed on as null, while an empty brand list
            // gives an empty id list.
            if (brands == null)
                return null;
            return brands.Select(br => br.Id).ToList();
        }

        public List<EquipmentSearch> GetEquipmentSearch(Guid BrandId, string SearchCode)
        {
            ArticoloController articoloController = new ArticoloController();
            List<Articolo> listArt = articoloController.SearchArticoli(SearchCode, BrandId);
            List<EquipmentSearch> eqSearch = new List<EquipmentSearch>();
            // A null search result becomes an empty list, never null.
            if (listArt == null)
                return eqSearch;
            foreach (Articolo art in listArt)
            {
                eqSearch.Add(new EquipmentSearch { Id = art.Id, Codice = art.Codice, Modello = art.Modello });
            }
            return eqSearch;
        }
        /// <summary>
        /// Search result row that carries only the fields listed below, copied from each Articolo.
        /// </summary>
        public class EquipmentSearch
        {
            public Guid Id { get; set; }
            public string Codice { get; set; }
            public string Modello { get; set; }
        }


    }
}
