/*
 * Requeues the job named by the JobGuid query value when the session holds a user with a log name,
 * then redirects to the jobs admin page either way.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Web;
using System.Configuration;

namespace velsaVex.Administration
{
	public class RequeueJobHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
	{
		public bool IsReusable
		{
			get
			{
				return false;
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			string logName = null;

			LoginUser loginUser = null;
			if (context.Session[Constants.LOGIN_USER] != null)
			{
				if (context.Session[Constants.LOGIN_USER] is LoginUser)
				{
					loginUser = ((LoginUser)context.Session[Constants.LOGIN_USER]);
					logName = loginUser.LogName;
				}
			}

			Guid updJobGuid = Guid.Empty;
			// A missing or unparsable JobGuid leaves Guid.Empty, so nothing is requeued.
			var getSucc = Guid.TryParse(context.Request.QueryString["JobGuid"], out updJobGuid);

			if (!String.IsNullOrEmpty(logName))
			{
				if (updJobGuid != Guid.Empty)
				{
					var controller = new Controllers.JobController(null, logName);
					controller.RequeueJobInternal(updJobGuid);

				}
			}

			string redirectUrl = System.Configuration.ConfigurationManager.AppSettings["RedirectUrl"];
			
			// Passing false skips the thread abort, so CompleteRequest ends the pipeline instead.
			context.Response.Redirect(redirectUrl + "/Administration/JobsAndWorkflow.aspx", false);
			context.ApplicationInstance.CompleteRequest();
		}
	}
}
