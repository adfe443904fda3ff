using velsaVex.DataExchange;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class ThreadManagerController: ControllerBase<ThreadManagerController.ThreadInfo>
    {
        public ThreadManagerController(): base()
        {
        }

        public ThreadManagerController(string tenantName) : base(tenantName)
        {
        }

        public ThreadManagerController(velsaVex.DAL.IQuoteContext db) : base(db)
        {

        }

        #region Internal members
        /// <summary>
        /// Dizionario dei processi monitorati
        /// </summary>
        static Dictionary<Guid, ThreadInfo> Threads = new Dictionary<Guid, ThreadInfo>();

        /// <summary>
        /// Oggetto di sincronizzazione per l'accesso al dizionario dei processi
        /// </summary>
        private static readonly object ThreadsLock = new object();

        /// <summary>
        /// Dizionario delle chiamate di import marche in corso, indicizzato per label marca, con valore l'id della marca. 
        /// Il dizionario serve a impedire import concorrenti della stessa marca (che possono creare problemi nello stesso thread), 
        /// ma consente import contemporanei di marche diverse. La sincronizzazione dei thread è gestita dal ConcurrentDictionary. È 
        /// possibile che due richieste di import concorrenti della stessa marca raggiungano questo controllo contemporaneamente, dando 
        /// quindi entrambe l'impressione che non ci siano altre richieste dello stesso tipo attive, ma l'uso di ContainsKey e 
        /// TryUpdate/TryAdd assicura che solo il primo thread che raggiunge l'aggiornamento insieme ad un altro thread riesca.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Guid> brandsProcessingDictionary = new ConcurrentDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registrazione del tentativo di import di una marca
        /// </summary>
        /// <param name="brandLabel"></param>
        /// <param name="processId"></param>
        internal static void RegisterBrandImport(string brandLabel, Guid processId)
        {
            if (!string.IsNullOrEmpty(brandLabel))
            {
                // The indexer overwrites an existing entry. Registering the same label twice
                // replaces the process id instead of failing. Labels that differ only in case
                // count as the same brand.
                brandsProcessingDictionary[brandLabel] = processId;
            }
        }

        /// <summary>
        /// Cancella marca dal dizionario nel tempo stabilito
        /// </summary>
        /// <param name="brandLabel"></param>
        internal static void UnregisterBrandImport(string brandLabel)
        {
            if (!string.IsNullOrEmpty(brandLabel))
            {
                // The entry is removed whatever process id registered it. Null or empty labels are
                // ignored.
                brandsProcessingDictionary.TryRemove(brandLabel, out _); //non è un errore se non ci riesce, perché può darsi proprio che non vi sia più il record nel dizionario
            }
        }

        public static bool IsBrandImporting(string brandLabel)
        {
            // A null or empty label never counts as importing.
            return !string.IsNullOrEmpty(brandLabel) && brandsProcessingDictionary.ContainsKey(brandLabel);
        }
        #endregion

        #region API
        /// <summary>
        /// Ottiene i dati di un thread secondo l'id del processo
        /// </summary>
        /// <param name="Id"></param>
        [HttpGet]
        [Route("api/ThreadManager/GetThread/{Id}")]
        public ThreadInfo GetThread(Guid Id)
        {
            try
            {
                // An unknown or empty id returns null. The Thread property is left out of the
                // serialized response by JsonIgnore.
                return FindThread(Id);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog() { ErrorID = 3522, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return null;
            }
        }


        /// <summary>
        /// Ammazza un processo
        /// </summary>
        /// <param name="IdThread">Id del processo</param>
        [HttpGet]
        [Route("api/ThreadManager/KillThread/{IdThread}")]
        public ThreadInfo KillThread(Guid IdThread)
        {
            // An unknown id returns null. A known id returns the entry, marked finished if the
            // abort succeeded.
            return AbortThread(IdThread);
        }
        #endregion

        /// <summary>
        /// Esegue un metodo in un thread che viene aggiunto alla lista dei thread attivi.
        /// </summary>
        /// <param name="MethodName">Nome del metodo da eseguire</param>
        /// <param name="typeAssembly">Assembly</param>
        /// <param name="parameters">Parametri del metodo</param>
        internal Guid StartBackgroundMethod(string tenantName, string MethodName, object typeAssembly, params object[] parameters)
        {
            return StartBackgroundMethodWithId(tenantName, MethodName, typeAssembly, Guid.NewGuid(), parameters);
        }

        /// <summary>
        /// Esegue un metodo in un thread che viene aggiunto alla lista dei thread attivi.
        /// </summary>
        /// <param name="MethodName">Nome del metodo da eseguire, il thraed viene chiamato come MethodName-iid</param>
        /// <param name="typeAssembly">Assembly</param>
        /// <param name="parameters">Parametri del metodo</param>
        /// <param name="GUID">ID del thread</param>
        internal Guid StartBackgroundMethodWithId(string tenantName, string MethodName, object typeAssembly, Guid GUID, params object[] parameters)
        {
            var log = new DataExchangeWriteLog() { ErrorID = 5134 };
            log.ProcessName = string.Format(lang.INTL_GENERIC_THR, MethodName ?? lang.INTL_UNKNOWN, GUID);
            // Only entries with a non-null value that are not finished are counted in this log
            // line.
            lock (ThreadsLock)
                log.ErrorMessage = string.Format(lang.INTL_THREAD_COUNT, Threads?.Count(pr => pr.Value?.Finito == false));
            log.WriteLogEntry();

            try
            {
                cleanMemoryCache();

                Guid retval = Guid.Empty;
                try
                {
                    var arguments = parameters.ToList();
                    // The process id is always passed as the first argument. The target method
                    // must take a Guid first, so it can report progress and completion for its own
                    // entry. The arity check below counts this extra argument.
                    arguments.Insert(0, GUID);
                    // A fresh instance of the passed object's runtime type is created, and the
                    // method runs on that instance rather than on the object passed in. The type
                    // therefore needs a parameterless constructor.
                    var typeAssembly_object = Activator.CreateInstance(typeAssembly.GetType());
                    var method = FindBestMatchingMethod(typeAssembly_object.GetType(), MethodName, arguments);

                    var task = new Thread(delegate ()
                    {
                        try
                        {
                            method.Invoke(typeAssembly_object, arguments.ToArray());
                        }
                        catch (Exception exThread)
                        {
                            new DataExchangeWriteLog() { ErrorID = 5299, ProcessName = string.Format(lang.INTL_GENERIC_THR, MethodName ?? lang.INTL_UNKNOWN, GUID), ErrorMessage = exThread.ToString() }.WriteLogEntry();
                            // Only the failure path marks the entry finished here. On a normal
                            // return the invoked method has to call CompleteThread itself.
                            // Otherwise the entry stays unfinished until its timeout aborts it, or
                            // forever if its timeout is -1 or its name is not in ThreadMethods.
                            CompleteThread(GUID, null);
                        }
                    }
                    );
                    // The apartment state can only be set before Start.
                    task.SetApartmentState(ApartmentState.STA);
                    // A background thread does not keep the process alive when the application
                    // shuts down.
                    task.IsBackground = true;

                    // The entry is registered before Start so that progress updates and
                    // CompleteThread issued by the new thread find its key. Add throws on a GUID
                    // that is already present. The catch below then logs it and returns
                    // Guid.Empty, and the thread is never started.
                    lock (ThreadsLock)
                    Threads.Add(GUID,
                        new ThreadInfo()
                        {
                            Id = GUID,
                            TenantName = tenantName,
                            Thread = task,
                            MethodName = MethodName,
                            ProgressMain = 0,
                            ProgressMinor = 0,
                            Result = null,
                        });

                    task.Start();

                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog() { ErrorID = 5299, ProcessName = string.Format(lang.INTL_INIT_THR, MethodName ?? lang.INTL_UNKNOWN), ErrorMessage = ex.ToString() }.WriteLogEntry();
                    // Guid.Empty is the only failure signal returned to callers. No entry is
                    // registered when setup fails before Add.
                    return Guid.Empty;
                }

                retval = GUID;
                return retval;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3509, ErrorMessage = ex.Message }.WriteLogEntry();
                return Guid.Empty;
            }
            
        }

        /// <summary>
        /// Esegue un metodo in un thread che viene aggiunto alla lista dei thread attivi.
        /// </summary>
        /// <param name="MethodName">Nome del metodo da eseguire, il thraed viene chiamato come MethodName-iid</param>
        /// <param name="typeAssembly">Assembly</param>
        /// <param name="parameters">Parametri del metodo</param>
        /// <param name="GUID">ID del thread</param>
        internal Guid StartBackgroundTypeMethod(string tenantName, string MethodName, Type typeAssembly, Guid GUID, params object[] parameters)
        {
            var log = new DataExchangeWriteLog() { ErrorID = 5285 };
            log.ProcessName = string.Format(lang.INTL_GENERIC_THR, MethodName ?? lang.INTL_UNKNOWN, GUID);
            lock (ThreadsLock)
                log.ErrorMessage = string.Format(lang.INTL_THREAD_COUNT, Threads?.Count(pr => !(pr.Value?.Finito ?? false)) ?? 0);
            log.WriteLogEntry();

            try
            {
                cleanMemoryCache();

                Guid retval = Guid.Empty;
                try
                {
                    var arguments = parameters.ToList();
                    arguments.Insert(0, GUID);
                    // The type must have a parameterless constructor. A failure here is caught
                    // below, logged under 5298, and Guid.Empty is returned.
                    var typeAssembly_object = Activator.CreateInstance(typeAssembly);
                    var method = FindBestMatchingMethod(typeAssembly_object.GetType(), MethodName, arguments);

                    var task = new Thread(delegate ()
                    {
                        try
                        {
                            method.Invoke(typeAssembly_object, arguments.ToArray());
                        }
                        catch (Exception exThread)
                        {
                            new DataExchangeWriteLog() { ErrorID = 5298, ErrorMessage = exThread.ToString() }.WriteLogEntry();
                            CompleteThread(GUID, null);
                        }
                    }
                                    );
                    task.SetApartmentState(ApartmentState.STA);
                    task.IsBackground = true;

                    lock (ThreadsLock)
                    Threads.Add(GUID,
                        new ThreadInfo()
                        {
                            Id = GUID,
                            Thread = task,
                            TenantName = tenantName,
                            MethodName = MethodName,
                            ProgressMain = 0,
                            ProgressMinor = 0,
                            Result = null,
                        });

                    task.Start();

                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog() { ErrorID = 5298, ErrorMessage = ex.ToString() }.WriteLogEntry();
                    // Guid.Empty is the only failure signal. When Add is the step that fails, no
                    // entry is registered.
                    return Guid.Empty;
                }

                retval = GUID;
                return retval;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5286, ErrorMessage = ex.Message }.WriteLogEntry();
                return Guid.Empty;
            }
            
        }

        /// <summary>
        /// Trova il metodo che meglio corrisponde al nome e ai parametri forniti,
        /// anche quando i parametri scalari sono nullable o i valori sono null.
        /// </summary>
        private static MethodInfo FindBestMatchingMethod(Type type, string methodName, List<object> args)
        {
            // Only non-public instance methods are searched. A public or static method with the
            // requested name raises MissingMethodException.
            var candidates = type
                .GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.Name == methodName)
                .ToList();

            if (candidates.Count == 0)
                throw new MissingMethodException(type.FullName, methodName);

            // A single method with this name is returned without checking its arity or parameter
            // types. A mismatch then fails inside Invoke on the background thread, where it is
            // logged and the entry is completed with a null Result.
            if (candidates.Count == 1)
                return candidates[0];

            // Primo filtro: numero di parametri
            var sameArity = candidates
                .Where(m => m.GetParameters().Length == args.Count)
                .ToList();

            if (sameArity.Count == 0)
                throw new MissingMethodException(
                    type.FullName,
                    $"{methodName} with {args.Count} parameters");

            if (sameArity.Count == 1)
                return sameArity[0];

            // Secondo filtro: parametri compatibili col tipo
            var compatible = sameArity
                .Where(m =>
                {
                    var parameters = m.GetParameters();
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        var paramType = parameters[i].ParameterType;
                        var arg = args[i];

                        // Se il parametro è nullable e l'argomento è null → ok
                        if (arg == null)
                            continue;

                        // There is no numeric widening in this check. A boxed int does not match a
                        // long parameter.
                        if (!paramType.IsInstanceOfType(arg))
                            return false;
                    }
                    return true;
                })
                .ToList();

            if (compatible.Count == 1) return compatible[0];

            // When no overload is compatible, the exception lists every overload with the same
            // arity. When more than one is compatible, it lists only those.
            var results = compatible.Count > 0 ? compatible : sameArity;

            throw new System.Reflection.AmbiguousMatchException(string.Concat(results.Count, " matching overloads found for method '", methodName, "' in type '", type.FullName, "' with ", args.Count, " parameters: ", string.Join(", ", results.Select(m => m.ToString()))));
        }


        /// <summary>
        /// Aggiorna la percentuale di avanzamento di un processo, anche se il processo è stato ammazzato siccome si vuole comunque bloccare in sicurezza il processo
        /// </summary>
        /// <param name="Id">Id del processo MAIN (La barra principale della progressione) </param>
        /// <param name="ProgressMain">Valore percentuale MAIN (0 - 100), se il processo viene ammazzato si ferma il monitoraggio in software e si fa andare avanti il processo in background</param>
        #region Metodi da utilizzare nei thread
        internal static bool UpdateMainProgress(Guid? Id, double ProgressMain)
        {
            // This is meant to be called from inside the background method with the id it received
            // as its first argument.
            try
            {
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {                        
                        var thread = Threads[(Guid)Id];

                        // Values of 100 or more are stored as 100. Negative values are stored as
                        // given.
                        if (ProgressMain < 100)
                            thread.ProgressMain = ProgressMain;
                        else
                            thread.ProgressMain = 100;

                        // The progress is still written after the entry is finished. A false
                        // return tells the worker that the entry was completed or aborted, for
                        // example by KillThread or by a timeout, so it can stop. An unknown or
                        // empty id returns true.
                        if (thread.Finito)
                            return false; //Se il processo è stato finito 
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3510, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return true;

        }

        /// <summary>
        /// Aggiorna la percentuale di avanzamento di un processo, anche se il processo è stato ammazzato siccome si vuole comunque bloccare in sicurezza il processo
        /// </summary>
        /// <param name="Id">Id del processo MAIN (La barra principale della progressione) </param>
        /// <param name="ProgressMain">Valore incrementale percentuale MAIN (0 - 100), se il processo viene ammazzato si ferma il monitoraggio in software e si fa andare avanti il processo in background</param>
        internal static bool IncrementMainProgress(Guid? Id, double ProgressMain = 1)
        {
            try
            {
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        // The cap is checked before adding, so the value can pass 100. For
                        // example, 99 + 5 gives 104, and only the next call resets it to 100.
                        if (Threads[(Guid)Id].ProgressMain < 100)
                        {
                            Threads[(Guid)Id].ProgressMain += ProgressMain;
                        }
                        else
                        {
                            Threads[(Guid)Id].ProgressMain = 100;
                        }

                        if (Threads[(Guid)Id].Finito)
                            return false; //Se il processo è stato finito 
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3511, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return true;

        }

        /// <summary>
        /// Aggiorna la percentuale di avanzamento di un processo, anche se il processo è stato ammazzato siccome si vuole comunque bloccare in sicurezza il processo
        /// </summary>
        /// <param name="Id">Id del processo Minor (Barra secondaria che esprime il progresso di una subroutine) </param>
        /// <param name="ProgressMinor">Valore percentuale Minor (0 - 100), se il processo viene ammazzato si ferma il monitoraggio in software e si fa andare avanti il processo in background</param>
        internal static bool UpdateMinorProgress(Guid? Id, double ProgressMinor)
        {
            try
            {

                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        var thread = Threads[(Guid)Id];

                        if (ProgressMinor < 100)
                            thread.ProgressMinor = ProgressMinor;
                        else
                            thread.ProgressMinor = 100;

                        if (thread.Finito)
                            return false; //Se il processo è stato finito 
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3512, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return true;

        }

        /// <summary>
        /// Aggiorna la percentuale di avanzamento di un processo, anche se il processo è stato ammazzato siccome si vuole comunque bloccare in sicurezza il processo
        /// </summary>
        /// <param name="Id">Id del processo Minor (Barra secondaria che esprime il progresso di una subroutine) </param>
        /// <param name="ProgressBar">Valore incrementale percentuale Minor (0 - 100), se il processo viene ammazzato si ferma il monitoraggio in software e si fa andare avanti il processo in background</param>
        internal static bool IncrementMinorProgress(Guid? Id, double ProgressBar)
        {
            try
            {
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        // The same rule applies as for the main bar: 98 + 10 gives 108 here, and
                        // only the next call resets it to 100.
                        if (Threads[(Guid)Id].ProgressMinor < 100)
                            Threads[(Guid)Id].ProgressMinor += ProgressBar;
                        else
                            Threads[(Guid)Id].ProgressMinor = 100;

                        if (Threads[(Guid)Id].Finito)
                            return false; //Se il processo è stato finito
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3513, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return true;

        }

        /// <summary>
        /// Aggiorna il nome del file da mandare in output
        /// </summary>
        /// <param name="Id">Id del processo </param>
        /// <param name="FileName">Nome del File</param>
        internal static void SetFileName(Guid? Id, string FileName)
        {
            try
            {
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        // An unknown or empty id is ignored without logging.
                        Threads[(Guid)Id].FileName = FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3514, ErrorMessage = ex.Message }.WriteLogEntry();
            }

        }
        /// <summary>
        /// Aggiorna la percentuale di avanzamento di un processo, anche se il processo è stato ammazzato siccome si vuole comunque bloccare in sicurezza il processo
        /// </summary>
        /// <param name="Id">Id del processo </param>
        /// <param name="IsJob">Valore Job false: se questo parametro non viene utilizzato o viene inserito a false, se è true il processo è sotto gestione della Coda dei Job</param>
        internal static void SetIsJob(Guid? Id, bool IsJob)
        {
            try
            {
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        // IsJob has to be set before CompleteThread, because it is only read there
                        // to decide whether to advance the job queue.
                        Threads[(Guid)Id].IsJob = IsJob;
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 4284, ErrorMessage = ex.Message }.WriteLogEntry();
            }

        }

        /// <summary>
        /// Ottiene i dati del thread secondo l'id
        /// </summary>
        /// <param name="Id">Id del processo</param>
        internal static ThreadInfo FindThread(Guid? Id)
        {
            try
            {
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        return Threads[(Guid)Id];
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3515, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }

        }

        /// <summary>
        /// Ottiene i dati del thread secondo il Thread
        /// </summary>
        internal static ThreadInfo FindThreadByThread(Thread ThreadToGet)
        {
            try
            {
                if (ThreadToGet != null)
                {
                    lock (ThreadsLock)
                    {
                        var le = Threads.FirstOrDefault(pr => (pr.Value.Thread != null) && pr.Value.Thread.Equals(ThreadToGet)); //anche la KeyValuePair è un value type e non può essere null
                        // When no entry holds this thread, FirstOrDefault yields a default pair
                        // whose Value is null, so null is returned.
                        return le.Value;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3515, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }

        }

        /// <summary>
        /// Imposta il finito del processo //NOTA: può succedere che il thread in esecuzione rimanga in memoria perpetuando il suo lavoro nefasto e rallentando il pc - attenzione!!!
        /// </summary>
        /// <param name="Id">Id del Thread da inserire con Id nuovo reale settato</param>
        /// <param name="Result">Risultato da inviare al server per le operazioni eseguite dal server</param>
        internal static void CompleteThread(Guid? Id, object Result)
        {
            try
            {
                // Cleanup runs before this entry is marked finished, so this call never removes
                // the entry it completes.
                cleanMemoryCache();
                if (Id.HasValue && Id != Guid.Empty)
                {
                    if (Threads.ContainsKey((Guid)Id))
                    {
                        new DataExchangeWriteLog()
                        {
                            ErrorID = 5135,
                            ProcessName = string.Format(lang.INTL_THREAD_END, Threads[(Guid)Id].MethodName ?? lang.INTL_UNKNOWN, Id),
                            ErrorMessage = ""
                        }.WriteLogEntry();

                        Threads[(Guid)Id].Result = Result;
                        Threads[(Guid)Id].ProgressMain = 100;
                        Threads[(Guid)Id].ProgressMinor = 100;
                        // Result and both progress bars are written before Finito is set. Setting
                        // Finito stamps EndDate, which starts the 30-second retention window in
                        // cleanMemoryCache.
                        Threads[(Guid)Id].Finito = true;

                        // The job queue is advanced only for entries flagged with SetIsJob before
                        // completion, and only when AllowJobQueue is on.
                        if (Threads[(Guid)Id].IsJob)
                        {
                            if (velsaVex.DAL.IQuoteContext.AllowJobQueue)
                            {
                                JobController.ProcessJobQueue();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3516, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Setta lo stato di un thread
        /// </summary>
        /// <param name="Id">Id del processo</param>
        /// <param name="Stato">Stato da settatre da mostrare al Client</param>
        internal static void SetStatus(Guid? Id, string Stato)
        {
            if (Id.HasValue && Id != Guid.Empty)
            {
                if (Threads.ContainsKey((Guid)Id))
                {
                    Threads[(Guid)Id].Stato = Stato;
                }
            }

        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Pulisce il dizionario rimuovendo le chiavi+values cui il thread è finito e cambia lo stato dei thread lasciati, infine se ci sono thread rimasti
        /// </summary>
        private static void cleanMemoryCache()
        {
            try
            {

                if (Threads == null || !Threads.Any())
                {
                    return;
                }
                List<KeyValuePair<Guid, ThreadInfo>> RemoveThreads;
                lock (ThreadsLock)
                    RemoveThreads = Threads.Where(pr => pr.Value != null && !pr.Value.Finito).ToList();

                if (RemoveThreads != null && RemoveThreads.Any())
                {

                    foreach (var thread in RemoveThreads)
                    {
                        ThreadInfo.ThreadMethods methodInfo;

                        // Only entries whose MethodName parses as a ThreadMethods member can time
                        // out. Any other method name runs with no time limit. The parse is
                        // case-sensitive.
                        if (Enum.TryParse(thread.Value.MethodName, out methodInfo))
                        {
                            // Every ThreadMethods member needs an entry in ThreadMethodsTimeouts.
                            // A missing key throws KeyNotFoundException, which the outer catch
                            // logs under 3518, and the rest of this cleanup pass is skipped,
                            // including the removal of finished entries.
                            int timeout = ThreadInfo.ThreadMethodsTimeouts[methodInfo];

                            if (timeout > 0) //valori <= 0 non processabili con questa logica
                            {
                                // The timeouts are in seconds, so the elapsed time is taken in
                                // seconds as well. For example, ImportBrandInternal allows 3600
                                // seconds: an entry started 3601 seconds ago is aborted, one
                                // started 3599 seconds ago is left alone.
                                var minutes = (DateTime.UtcNow - thread.Value.StartDate).TotalSeconds; //TotalMinuts è impreciso se si fanno frazioni di minuto, poi ovviamente Utc

                                if (minutes > timeout) 
                                {
                                    AbortThread(thread.Key);
                                }
                            }
                        }
                    }

                }

                // Finished entries are kept for 30 seconds after EndDate so that clients polling
                // GetThread can still read Result and FileName. An entry finished 31 seconds ago
                // is removed here, one finished 20 seconds ago stays. Cleanup only runs when a
                // thread starts or completes, so an entry can stay longer than 30 seconds.
                lock (ThreadsLock)
                    RemoveThreads = Threads.Where(pr => pr.Value != null && pr.Value.Finito && DateTime.UtcNow.Subtract(pr.Value.EndDate).TotalSeconds > 30).ToList(); //alcuni sono finiti forzatamente 

                if (RemoveThreads != null && RemoveThreads.Count() > 0)
                {
                    foreach (var thread in RemoveThreads)
                    {
                        RemoveThread(thread.Key);
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3518, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Rimuove un thread dal dizionario
        /// </summary>
        /// <param name="Id"></param>
        internal static bool RemoveThread(Guid Id)
        {
            try
            {
                if (Threads.ContainsKey(Id))
                {
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 5843,
                        ProcessName = string.Format(lang.INTL_THREAD_REMOVE, Threads[Id].MethodName ?? lang.INTL_UNKNOWN, Id),
                        ErrorMessage = ""
                    }.WriteLogEntry();

                    var thr = Threads[Id];
                    // References are cleared before removal, so a ThreadInfo still held elsewhere
                    // no longer keeps the result or the thread object alive.
                    thr.Result = null;
                    thr.Thread = null;
                    bool rem;
                    lock (ThreadsLock)
                        rem = Threads.Remove(Id);
                    
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5844, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            // True is also returned when the id was not present. False is returned only when an
            // exception was logged.
            return true;
        }

        /// <summary>
        /// Forza il termine del thread in esecuzione e imposta il finito del processo
        /// </summary>
        /// <param name="Id">Id del Thread da killare</param>
        internal static ThreadInfo AbortThread(Guid Id)
        {
            try
            {
                if (Threads.ContainsKey(Id))
                {

                    new DataExchangeWriteLog()
                    {
                        ErrorID = 5136,
                        ProcessName = string.Format(lang.INTL_THREAD_KILL, Threads[Id].MethodName ?? lang.INTL_UNKNOWN, Id),
                        ErrorMessage = ""
                    }.WriteLogEntry();

                    var thread = Threads[Id];
                    if (thread != null)
                    {
                        var id = thread.Id;
                        if (thread.Id != Guid.Empty)
                        {
                            // Finito is set only after Abort returns. If Abort throws, the entry
                            // stays unfinished, the exception is logged under 3525, and null is
                            // returned.
                            thread.Thread.Abort();
                            // Once Thread is null, the entry can no longer be found through
                            // FindThreadByThread.
                            thread.Thread = null;
                            thread.Finito = true;
                        }
                    }

                    // The aborted entry stays in the dictionary. It is removed by a later cleanup
                    // pass once 30 seconds have passed since EndDate.
                    return thread;

                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3525, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return null;
        }

        /// <summary>
        /// Ritorna true se sta lavorando un processo
        /// </summary>
        internal static bool HasActiveJobs
        {
            get
            {
                // Entries with a null value are not counted as active.
                lock (ThreadsLock)
                    return Threads.Values.Any(pr => pr?.Finito == false);
            }
        }
        #endregion

        #region Thread Info class
        // ThreadInfo augmented for new functionalities in IQL: holding data on running processes or storing results to be polled for completion
        public class ThreadInfo
        {
            public ThreadInfo()
            {
                // StartDate is taken when the entry is built, just before the thread starts. It is
                // the reference point for the timeouts in cleanMemoryCache.
                StartDate = DateTime.UtcNow;
            }
            //currently used to setup Default Timeout
            public enum ThreadMethods
            {
                /// <summary>
                /// The member names must match the background method names exactly, because
                /// cleanMemoryCache parses MethodName into this enum to find a timeout.
                /// </summary>
                ExportBrandInternal,
                ImportBrandInternal,
                ImportData,
                GeneraFileDati,
                GeneraZipFileAggiornamentoInternal,
                UpdateDB3,
                InstallBackOffice,
                OttieniFileBrand,
                ScaricaFileAggiornamento,
                RichiediAggiornamentiFiles,
                RichiediAggiornamentiFilesGalrotroStation,
                GetDescrizioniInLinguaInternal,
                ScaricaInfoAggiornamentiNew,
                ScaricaInfoAggiornamentiNewLight,
                CaricaInformazioniAggiornamento,
                CheckFile,
                CheckFileForGalrotroStation,
                CheckFileForVodafoneStation,
                Reindex,
                CreazioneRigheDaCodiciArticoloInternal,
                CreazioneRigheDaCodiciArticoloInternalNew,
                ExecuteReindexInternal,
                PuliziaLingue,
                PuliziaLingueNew,
                OttimizzaDatabaseInternal,
                GenerateAllBrandDescriptionsInternal,
                AutoUpdate,
                AggiornaFileAggiuntivi,
                AvviaAggiornamentoAutomatico,
                ClearOldVersionsInternal,
                RunBulkUpdate,
                CreateAndLaunchBulkRequest,
                Test,
                InternalEseguiAggiornamentoDiretto,
                InternalImportaListino,
                RetrieveSimilarRowsInOfferInternal,
                InternalImportDataFromKCAD,
                InternalImportaListinoIQL,
                InternalSendItemStatistics,
                UpdateStats,
                ImportFile,
                internalCheckAndRefuseNotAnswered,
                ExportTenantInternal,
                ImportTenantInternal,
                ImportCustomBrandInternal,
                ImportOfferInternal,
                ImportAnagraficaInternal,
                RisolviDoppioniAnagraficaInternal,
            };
            /// <summary>
            /// The values are seconds: 60*60 is 3600, one hour, and 1440*60 is 86400, one day. A
            /// value of -1, or any value of 0 or below, means the entry is never aborted by
            /// timeout.
            /// </summary>
            public static Dictionary<ThreadMethods, int> ThreadMethodsTimeouts = new Dictionary<ThreadMethods, int>
            {
                //toplimits are in seconds
                [ThreadMethods.ExportBrandInternal] = 60*60, //1 hour
                [ThreadMethods.ImportBrandInternal] = 60*60, //1 hour
                [ThreadMethods.ImportData] = -1,
                [ThreadMethods.GeneraFileDati] = -1, 
                [ThreadMethods.GeneraZipFileAggiornamentoInternal] = -1,
                [ThreadMethods.UpdateDB3] = 120*60,
                [ThreadMethods.InstallBackOffice] = 15*60,
                [ThreadMethods.OttieniFileBrand] = 120*60,
                [ThreadMethods.ScaricaFileAggiornamento] = 120*60, //2 hours
                [ThreadMethods.RichiediAggiornamentiFiles] = -1,
                [ThreadMethods.RichiediAggiornamentiFilesGalrotroStation] = -1,
                [ThreadMethods.GetDescrizioniInLinguaInternal] = 120*60,
                [ThreadMethods.ScaricaInfoAggiornamentiNew] = 60*60,
                [ThreadMethods.ScaricaInfoAggiornamentiNewLight] = 60*60,
                [ThreadMethods.CaricaInformazioniAggiornamento] = 50*60,
                [ThreadMethods.CheckFile] = 90*60,
                [ThreadMethods.CheckFileForGalrotroStation] = 90*60,
                [ThreadMethods.CheckFileForVodafoneStation] = 90*60,
                [ThreadMethods.Reindex] = 30*60,
                [ThreadMethods.CreazioneRigheDaCodiciArticoloInternal] = 60*60,
                [ThreadMethods.CreazioneRigheDaCodiciArticoloInternalNew] = 60*60,
                [ThreadMethods.ExecuteReindexInternal] = 30*60,
                [ThreadMethods.PuliziaLingue] = 120*60,
                [ThreadMethods.PuliziaLingueNew] = 60*60,
                [ThreadMethods.OttimizzaDatabaseInternal] = 120*60,
                [ThreadMethods.GenerateAllBrandDescriptionsInternal] = 240*60,
                [ThreadMethods.AutoUpdate] = 240*60,
                [ThreadMethods.AggiornaFileAggiuntivi] = 1440*60, //una volta al giorno
                [ThreadMethods.AvviaAggiornamentoAutomatico] = 120*60,
                [ThreadMethods.ClearOldVersionsInternal] = 30 * 60,
                [ThreadMethods.RunBulkUpdate] = 30 * 60,
                [ThreadMethods.CreateAndLaunchBulkRequest] = 30 * 60,
                [ThreadMethods.Test] = 120*60,
                [ThreadMethods.InternalEseguiAggiornamentoDiretto] = 30*60,
                [ThreadMethods.InternalImportaListino] = -1,
                [ThreadMethods.RetrieveSimilarRowsInOfferInternal] = 30*60,
                [ThreadMethods.InternalImportDataFromKCAD] = 30*60,
                [ThreadMethods.InternalImportaListinoIQL] = -1,
                [ThreadMethods.InternalSendItemStatistics] = -1,
                [ThreadMethods.UpdateStats] = -1,
                [ThreadMethods.ImportFile] = -1,
                [ThreadMethods.internalCheckAndRefuseNotAnswered] = -1,
                [ThreadMethods.ExportTenantInternal] = 60*60, //1 hour
                [ThreadMethods.ImportTenantInternal] = 60*60, //1 hour
                [ThreadMethods.ImportCustomBrandInternal] = 60*60, //1 hour
                [ThreadMethods.ImportOfferInternal] = 60*60, //1 hour
                [ThreadMethods.ImportAnagraficaInternal] = 60*60, //1 hour
                [ThreadMethods.RisolviDoppioniAnagraficaInternal] = 60*60, //1 hour
            };
            /// <summary>
            /// The Thread object is excluded from serialization, so API responses carry only the
            /// data fields.
            /// </summary>
            [JsonIgnore]
            public Thread Thread { get; set; }
            public Guid Id { get; set; }
            public DateTime StartDate { get; private set; }
            public DateTime EndDate { get; private set; }
            public double ProgressMain { get; set; } = 0;
            public double ProgressMinor { get; set; } = 0;
            public object Result { get; set; }
            public string Stato { get; set; }
            public string FileName { get; set; }
            public bool IsJob { get; set; } = false;
            public string MethodName { get; set; }
            private bool _finito { get; set; } = false;
            public bool Finito
            {
                get
                {
                    return _finito;
                }
                set
                {
                    // EndDate is stamped only on the false-to-true transition. Setting Finito to
                    // true again keeps the first EndDate, and setting it back to false does not
                    // clear it.
                    if (value != _finito)
                    {
                        _finito = value;
                        if (value)
                        {
                    
                            EndDate = DateTime.UtcNow;
                        }
                    }

                }
            }
            public string TenantName { get; set; }
        }

        #endregion
    }
}
