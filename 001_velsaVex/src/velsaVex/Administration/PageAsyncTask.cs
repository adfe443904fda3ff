using System;
using System.Threading.Tasks;

namespace velsaVex.Administration
{
    /// <summary>
    /// Stand-in for the PageAsyncTask(Func&lt;Task&gt;) constructor of .NET 4.5, which Mono 6.8's System.Web lacks
    /// (the jobs page, which builds its tasks that way, fails with a MissingMethodException). It hands the
    /// task to System.Web.UI.PageAsyncTask in the begin/end form Mono has.
    /// </summary>
    public class PageAsyncTask
    {
        readonly Func<Task> handler;

        public PageAsyncTask(Func<Task> handler)
        {
            this.handler = handler;
        }

        public static implicit operator System.Web.UI.PageAsyncTask(PageAsyncTask task)
        {
            return new System.Web.UI.PageAsyncTask((sender, e, callback, state) =>
            {
                Task run = task.handler();
                run.ContinueWith(done => callback?.Invoke(done));
                return run;
            }, result => ((Task)result).GetAwaiter().GetResult(), null, null);
        }
    }
}
