/*
 * Adds one navigation branch: it creates a section-type article for the brand, fills it from obj
 * and links a new navigation node under padre. Failures are counted and logged, and the method
 * then returns null instead of throwing.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Data.SqlClient;

namespace ArticleImport
{
    internal partial class LanlaliaProductImport : DataExchangeBaseController
    {
        private Navigazione AddRamo(object obj, Navigazione padre, NavigazioneTestata nt, Brand br, IQuoteContext db,ref int warnings, Guid? ThreadID )
        {
            Navigazione nR = null;
            try
            {
                Navigazione ultimoRamo = FindLastNavigazione(padre);

                Articolo artr = new Articolo { Id = Guid.NewGuid(), Type = TipoArticolo.Sezione, RifBrand_Id = br.Id, LastUpdateVersion = br.LastUpdateVersion };
                CurrentExchange.Articolo.Lista.Add(artr);

                // The dynamic cast picks the saveValue overload by obj's runtime type, and a null
                // brand version is passed as 0. The article is already listed, so a throw here
                // leaves it there with no node.
                saveValue((dynamic)obj, artr, db, br.LastUpdateVersion ?? 0);
                // Next_Id points at the node FindLastNavigazione returns for padre, and root
                // branches get a null Parent_Id.
                nR = new Navigazione { Id = Guid.NewGuid(), RadiceNavigazione_Id = nt.Id, Articolo_Id = artr.Id, Parent_Id = padre?.Id, Next_Id = ultimoRamo?.Id };
                CurrentExchange.Navigazione.Lista.Add(nR);

            } catch (Exception e)
            {
                warnings++;


                // With a ThreadID, a thread-tagged entry is written in addition to the general
                // one.
                if (ThreadID.HasValue)
                {
                    new DataExchangeWriteLog(ThreadID, null, true) { ProcessName = "ArticoloController.DerivazioneArticolo", ErrorID = 4344, ErrorMessage = string.Format("Errore Documentale:{0}", e.Message) }.WriteLogEntry();
                }
                new DataExchangeWriteLog { ProcessName = "ArticoloController.DerivazioneArticolo", ErrorID = 4344, ErrorMessage = string.Format("Errore Documentale:{0}", e.Message) }.WriteLogEntry();

                // Null tells the caller that no branch was added.
                return null;

            }

            return nR;
        }


    }

}
