/*
 * Gives the thread-manager operations many extra names, each a one-line forward to
 * UpdateMainProgress, IncrementMainProgress, SetStatus, CompleteThread, SetIsJob, FindThread, the
 * brand import registry or StartBackgroundMethod. Arguments pass through unchanged, except in
 * ThreadStart and InitializeThread, which always send a progress of 0, and IsAborted, which
 * reduces the found thread to a bool. What an alias does is set by its target, not by its name.
 * The lang class holds the format strings for the thread manager's log texts.
 */
using System;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Names the callers use for the thread-manager members above: each one forwards to the member that does the work.
    /// </summary>
    public partial class ThreadManagerController
    {
        // Progress set to a value; false once the thread is finished.
        internal static bool SetThreadProgressMain(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        /// <summary>
        /// Whatever its name, each of these returns UpdateMainProgress's bool for the progress
        /// given, so IsTaskCancelled or IsRunning also set the progress.
        /// </summary>
        internal static bool Progress(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool SetProgress(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool SetThreadProgress(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool UpdateThreadProgress(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool SetProcessValue(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool IsTaskCancelled(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool IsRunning(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool CheckProcess(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool GetAttemptDuplicated(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool GetPendingThreadCount(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool f_ThreadState(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool resetCacheAtListinoFirst(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        internal static bool IsThreadStopped(Guid? Id, double ProgressMain) => UpdateMainProgress(Id, ProgressMain);
        /// <summary>
        /// Both start the thread's progress at 0.
        /// </summary>
        internal static bool ThreadStart(Guid? threadId) => UpdateMainProgress(threadId, 0);
        internal static bool InitializeThread(Guid? Id, ThreadInfo.ThreadMethods method) => UpdateMainProgress(Id, 0);

        // Progress advanced by a step.
        internal static bool CheckThreadCancelled(Guid? Id, double ProgressMain) => IncrementMainProgress(Id, ProgressMain);
        /// <summary>
        /// Like CheckThreadCancelled above, these return IncrementMainProgress's bool for the step
        /// given.
        /// </summary>
        internal static bool SetThreadIncrementProgressMain(Guid? Id, double ProgressMain) => IncrementMainProgress(Id, ProgressMain);
        internal static bool SetDone(Guid? Id, double ProgressMain) => IncrementMainProgress(Id, ProgressMain);

        // State text shown to the client.
        internal static void LogThreadError(Guid? Id, string Stato) => SetStatus(Id, Stato);
        internal static void SetThreadStato(Guid? Id, string Stato) => SetStatus(Id, Stato);
        internal static void UpdateThreadStatus(Guid? Id, string Stato) => SetStatus(Id, Stato);

        // End of the thread with its result.
        internal static void ThreadExit(Guid? Id, object Result) => CompleteThread(Id, Result);
        /// <summary>
        /// Overload of SetProgress(Guid?, double): a bool argument picks this one and ends the
        /// thread with that bool as its result, while a number, even an int such as 1, converts to
        /// double and only sets progress.
        /// </summary>
        internal static void SetProgress(Guid? Id, bool Result) => CompleteThread(Id, Result);
        /// <summary>
        /// Every alias from here down to Complete hands Result unchanged to CompleteThread.
        /// </summary>
        internal static void ResetMethodFlag(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void UpdateTask(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void UpdateProgress(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void SetThreadOutput(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void SetResult(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void SetImportAnagraficaResult(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void EditStatiThreads(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void AggiungiWorkerStatus(Guid? Id, object Result) => CompleteThread(Id, Result);
        internal static void Complete(Guid? Id, object Result) => CompleteThread(Id, Result);

        /// <summary>
        /// Passes IsJob on to SetIsJob and does nothing else.
        /// </summary>
        internal static void SetThreadStarted(Guid? Id, bool IsJob) => SetIsJob(Id, IsJob);

        /// <summary>
        /// All three return FindThread's ThreadInfo unchanged.
        /// </summary>
        internal static ThreadInfo GetThreadInfo(Guid? Id) => FindThread(Id);
        internal static ThreadInfo VerificaJobInCorsoCancellato(Guid? Id) => FindThread(Id);
        internal static ThreadInfo verificaEccezioneProcesso(Guid? Id) => FindThread(Id);
        /// <summary>
        /// True only when a thread is found and its Finito is true; an unknown id gives false
        /// rather than an exception.
        /// </summary>
        internal static bool IsAborted(Guid? Id) => FindThread(Id)?.Finito == true;

        // Brand import registry.
        internal static void SetMessage(string brandLabel, Guid ThreadId) => RegisterBrandImport(brandLabel, ThreadId);
        /// <summary>
        /// Each of these removes the brand from the registry that SetMessage fills, using the same
        /// brandLabel.
        /// </summary>
        internal static void SetTerminated(string brandLabel) => UnregisterBrandImport(brandLabel);
        internal static void removeThreadRunningWrapper(string brandLabel) => UnregisterBrandImport(brandLabel);
        internal static void SetProgressBar(string brandLabel) => UnregisterBrandImport(brandLabel);
        internal static void NotifyLibraryUpdated(string brandLabel) => UnregisterBrandImport(brandLabel);
        internal static void BrandWriteCopy(string brandLabel) => UnregisterBrandImport(brandLabel);

        /// <summary>
        /// Instance members, unlike the rest, so a ThreadManagerController is needed; both return
        /// the Guid from StartBackgroundMethod.
        /// </summary>
        internal Guid CreateAndRunThread(string tenantName, string MethodName, object typeAssembly, params object[] parameters) => StartBackgroundMethod(tenantName, MethodName, typeAssembly, parameters);
        internal Guid NewThread(string tenantName, string MethodName, object typeAssembly, params object[] parameters) => StartBackgroundMethod(tenantName, MethodName, typeAssembly, parameters);
    }
}

namespace velsaVex.Controllers
{
    /// <summary>Texts of the thread manager's log entries.</summary>
    internal static class lang
    {
        /// <summary>{0}: method name, {1}: thread id.</summary>
        internal const string INTL_GENERIC_THR = "Thread {0} ({1})";
        internal const string INTL_UNKNOWN = "unknown";
        /// <summary>{0}: threads still running.</summary>
        internal const string INTL_THREAD_COUNT = "Running threads: {0}";
        /// <summary>{0}: method name.</summary>
        internal const string INTL_INIT_THR = "Thread {0} could not be started";
        /// <summary>
        /// Same placeholders as INTL_GENERIC_THR, {0} the method name and {1} the thread id; the
        /// next two follow it.
        /// </summary>
        internal const string INTL_THREAD_END = "Thread {0} ({1}) ended";
        internal const string INTL_THREAD_REMOVE = "Thread {0} ({1}) removed";
        internal const string INTL_THREAD_KILL = "Thread {0} ({1}) killed";
    }
}
