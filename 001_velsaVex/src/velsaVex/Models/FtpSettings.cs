/*
 * Holds FTP credentials assigned by callers, while FtpName is re-read from the ftpName app setting
 * on each access.
 */
using System;
using System.Configuration;

namespace velsaVex.Models
{
	public class FtpSettings
	{
		[Obsolete("FtpName is deprecated, please use iQuoteContext.FtpName instead.")]
		public string FtpName
		{
			get { return ConfigurationManager.AppSettings["ftpName"]; }
		}

		public string FtpUser { get; set; }

		public string FtpPassword { get; set; }
	}
}
