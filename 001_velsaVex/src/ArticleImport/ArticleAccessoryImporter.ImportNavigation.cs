/*
 * Reads a brand's navigation table into the current exchange. It finds or creates the brand's
 * navigation header, stamps it with the brand's update version and builds a lookup of the brand's
 * type-0 articles by description. The rows, sorted by JOIN_CLASS, then go to the row-level
 * ImportNavigation overload, after which the table is disposed and an end time logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleAccessoryImporter : DataExchangeBaseController { 
        internal void ImportNavigation(System.Data.DataTable navigationTable, velsaVex.Models.Brand brand, velsaVex.DAL.IQuoteContext context) {
            // Without a brand the error and end-of-read messages are logged and nothing is
            // imported.
            if(brand == null) { 
            new DataExchangeWriteLog { ProcessName = CategorieVociProcessName, RowNumber = -1, ErrorMessage = string.Format("Errori nella lettura dei dati dell'Attore: {0}", (brand?.Descrizione))}.Insert(); 
            new DataExchangeWriteLog().Write(String.Format("Termine lettura delle Categorie e dei Contenuti del Brand alle: {0}", DateTime.UtcNow)); 
            return;
            }
            DbSet<NavigazioneTestata> db = context.NavigazioniTestate;
            NavigazioneTestata testataNavigazione;
            // The header is read without tracking; a brand with no header gets a new one with a
            // fresh Guid.
            testataNavigazione = db.Include(j=>j.Brand).Where(i => i.Brand.Id==brand.Id).AsNoTracking().FirstOrDefault();
            if(testataNavigazione == null) {
				testataNavigazione = new NavigazioneTestata { Id=Guid.NewGuid(), Brand=brand, LastUpdateVersion = brand.LastUpdateVersion };
            }
            testataNavigazione.LastUpdateVersion = brand.LastUpdateVersion;
            CurrentExchange.NavigazioneTestata.Lista.Add(testataNavigazione);
               
			DataTable tabellaNavigazione = navigationTable;
			// Both variables refer to the same DataTable, so disposing one disposes both.
			DataTable tabellaNavigazioneSenzaLinee = navigationTable;
            
            // Articles sharing a description collapse to the first one found, giving one
            // dictionary entry per description.
            var articoliBrand = context.Articoli
            .Include(i => i.RifBrand)
            .Where(i=>i.RifBrand!=null && i.RifBrand.Id == brand.Id && i.Type==0)
            .Distinct()
            .AsNoTracking()
            .ToList()
            .Where(i => i.Descrizione != null)
            .GroupBy(i => i.Descrizione)
            .ToDictionary(g => g.Key, g => g.First())
            ;
            DataRow[] lstNotFiglioDiClass;
            // A null filter keeps every row; only the sort applies.
            lstNotFiglioDiClass = tabellaNavigazione.Select(null, "JOIN_CLASS");
            // A brand with no version passes 1.
            ImportNavigation(lstNotFiglioDiClass,tabellaNavigazioneSenzaLinee, CurrentExchange, testataNavigazione, context, brand.LastUpdateVersion.GetValueOrDefault(1), articoliBrand);
            tabellaNavigazione.Dispose();
            tabellaNavigazione = null;
            new DataExchangeWriteLog().Write(String.Format("Termine lettura delle Categorie e dei Contenuti del Brand alle: {0}", DateTime.UtcNow));
            }
    }
}
