/*
 * Requests update file information from the consortium group service for the current user and
 * polls the resulting server job every five seconds until it finishes. The finished job's JSON
 * array is returned as a list of FileAggiornamento. Any failure along the way, including the
 * errors thrown here, ends in an empty list.
 */
using DocumentFormat.OpenXml;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace velsaVex.DataExchange {
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController {
      public enum FolderType {
        Configurators,
        Connections,
        Local
      }

      public async Task<List<FileAggiornamento>> GetInformazioniAggiornamento(DAL.IQuoteContext context, string token) {
        try {
          Clients.GenericClient client = null;
          // Credentials come from the context's group user, so a context without one cannot
          // request updates.
          if (!string.IsNullOrEmpty(context.GroupUser)) {
            client = new Clients.GenericClient(context.GroupUser, context.GroupPassword);
          } else {
            throw new Exception("Ambiente di sviluppo non abilitato all'aggiornamento in tempo reale perché non \u00E8 as-sociato ad un gruppo consortile.");
          }

          string dllVersion = null;

          try {
            // If the assembly version cannot be read, dllVersion stays null and the request is
            // still sent.
            dllVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
          } catch (Exception) { }

          var threadId = await client.GetInformazioniAggiornamentoNew(token, dllVersion);
          // An empty Guid means the service started no job to poll.
          if (threadId == Guid.Empty) {
            throw new Exception("Errore nella richiesta al gruppo consortile, aggiornamento impossibile");
          }

          while (true) {
            // The loop has no attempt limit and ends only by returning or by an exception.
            Thread.Sleep(1000 * 5);
            var thread = await client.GetThread(threadId);

            if (thread != null) {
              // A finished job whose status is empty or anything but "In lavorazione" counts as
              // done, and its Result must be a JArray.
              if (thread.Finito && (string.IsNullOrEmpty(thread.Stato) || thread.Stato != "In lavorazione")) {
                JArray jarray = (Newtonsoft.Json.Linq.JArray)thread.Result;
                var arrFiles = jarray.ToObject<List<FileAggiornamento>>();
                client = null;
                return arrFiles;
              } else if (thread.Finito && (!string.IsNullOrEmpty(thread.Stato) && thread.Stato == "In lavorazione")) {
                throw new Exception("Controlla se esiste un file chiamato 'ClientLoader.exe' all'interno della cartella 'iMagik\\Redirect'. In caso contrario \u00E8 necessario farne una copia da uno degli altri client. Se non sei in grado di risolvere chiedi aiuto al CED.");
              }
            } else {
              throw new Exception("Errore durante la lettura del gruppo di lavoro");
            }
          }
        } catch (Exception) {
          // Callers cannot tell a failure from an update with no files.
          return new List<FileAggiornamento>();
        }
      }
    }
}
