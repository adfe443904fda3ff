/*
 * Holds a workgroup Guid and its Descrizione as two unchecked read-write properties; an unset
 * WorkgroupId stays Guid.Empty.
 */
using System;

namespace velsaVex.DataExchange
{
	public class WorkgroupRidotto
	{
		private Guid workgroupId;

		private string descrizione;

		public Guid WorkgroupId
		{
			get
			{
				return this.workgroupId;
			}
			set
			{
				this.workgroupId = value;
			}
		}

		public string Descrizione
		{
			get
			{
				return this.descrizione;
			}
			set
			{
				this.descrizione = value;
			}
		}
	}
}
