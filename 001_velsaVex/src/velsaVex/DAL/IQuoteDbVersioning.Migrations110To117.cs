/*
 * Holds the database migration steps named for versions 110 through 117. Each step runs a fixed
 * list of SQL text commands in order, looking up each command's text in
 * ResourceStrings.StringTable by a numeric key and passing it to RunCommand. For a checked call, a
 * false result from RunCommand makes the step return false at once, and no later command in that
 * step runs. For an unchecked call, the result is ignored. Any exception is caught, written to the
 * DataExchange log with a numeric error ID and the exception message, and turned into a false
 * return.
 */
#region Using directives

using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity.Infrastructure;


#endregion

namespace velsaVex.DAL
{
	/// <summary>
	/// Summary description for IQuoteDbVersioning.
	/// </summary>
	public partial class IQuoteDbVersioning : IDisposable
	{
		
		/// <summary>
		/// Runs four commands, all checked, so it returns true only if RunCommand reports success
		/// for every one of them.
		/// </summary>
		private bool MigrateFromVersion_110()
		{
			// The try covers both the string lookups and the RunCommand calls, so an exception
			// from either one ends the step in the catch below instead of reaching the caller.
			try
			{

				// GetParameterName turns the numeric key into the command text, and
				// CommandType.Text has RunCommand treat that text as a SQL statement batch rather
				// than a stored procedure name.
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(433752), System.Data.CommandType.Text))
				{
					// Returning here skips the three commands below, so a retry will run the
					// commands before this one a second time.
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(434048), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(434344), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(434642), System.Data.CommandType.Text))
				{
					return false;
				}

				// This is reached only when all four checked calls returned true.
				return true;
			}
			catch(Exception exc)
			{
				// Only exc.Message is logged, so the stack trace and any inner exception details
				// are lost.
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				// The steps for 111, 112 and 116 log this same ID, so the ID alone does not show
				// which of those steps failed.
				lgw.ErrorID = 5667;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				// The caller sees the same false for an exception as for a command that reported
				// failure.
				return false;
			}
		}

		/// <summary>
		/// Runs ten commands, all checked, in the order listed; the first false stops the step, so
		/// moving a line changes which commands have already run when it aborts.
		/// </summary>
		private bool MigrateFromVersion_111()
		{
			try
			{
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(434954), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(435071), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(435184), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(435318), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(435443), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(435552), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(438046), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(438370), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(438552), System.Data.CommandType.Text))
				{
					return false;
				}

				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(438912), System.Data.CommandType.Text))
				{
					return false;
				}
				
				// This is reached only after all ten checked commands succeeded.
				return true;
			}
			catch(Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				lgw.ErrorID = 5667;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}

		/// <summary>
		/// Runs eight checked commands, written one per line. It behaves like the longer if-blocks
		/// in the other steps.
		/// </summary>
		private bool MigrateFromVersion_112()
		{
			try
			{
				// A false from any of these lines returns at once, so the lines after it do not
				// run.
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(439112), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(439270), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(439428), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(439576), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(439728), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(439876), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(440040), System.Data.CommandType.Text)) { return false; }
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(440192), System.Data.CommandType.Text)) { return false; }

				return true;
			}
			catch (Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				lgw.ErrorID = 5667;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}

		/// <summary>
		/// Mixes checked and unchecked commands. For example, if the command at key 440492 reports
		/// failure, the step carries on. If the one at key 440854 fails, the step returns false,
		/// and the commands from key 440971 onward never run.
		/// </summary>
		private bool MigrateFromVersion_113()
		{
			try
			{
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(440360), System.Data.CommandType.Text))
				{
					return false;
				}
				// The results of these two calls are discarded, so a false here does not stop the
				// step. An exception thrown by them still goes to the catch.
				RunCommand(ResourceStrings.StringTable.GetParameterName(440492), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(440632), System.Data.CommandType.Text);

				// Checking starts again here for the next six commands.
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(440854), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(440971), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(441098), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(441398), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(441564), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(441706), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(441842), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(441963), System.Data.CommandType.Text))
				{
					return false;
				}
				// These four trailing results are ignored, so the step returns true whatever they
				// report.
				RunCommand(ResourceStrings.StringTable.GetParameterName(442093), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(442231), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(442354), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(442486), System.Data.CommandType.Text);

				return true;
			}
			catch (Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				// Of the steps here, only this one logs 5881.
				lgw.ErrorID = 5881;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}

		/// <summary>
		/// Runs a single checked command, so its result decides the step's result unless an
		/// exception is thrown.
		/// </summary>
		private bool MigrateFromVersion_114()
		{
			try
			{
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(442630), System.Data.CommandType.Text))
				{
					return false;
				}
				return true;
			}
			catch (Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				// The step for 115 also logs 5908, so a log entry with this ID may come from
				// either step.
				lgw.ErrorID = 5908;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}

		/// <summary>
		/// The longest step, with 72 commands in alternating groups: one unchecked, 33 checked, 14
		/// unchecked, 3 checked, 17 unchecked, then 4 checked. A checked failure anywhere returns
		/// false after every command above it, unchecked ones included, has already run.
		/// </summary>
		private bool MigrateFromVersion_115()
		{
			try
			{
				// This first command is unchecked and runs before any checked one. If it fails,
				// the 33 checked commands below still run.
				RunCommand(ResourceStrings.StringTable.GetParameterName(444500), System.Data.CommandType.Text);
				// This starts the block of 33 checked commands, ending with key 464964; the first
				// false ends the step.
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(444634), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(444786), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(445158), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(445316), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(445706), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(446696), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(446882), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(447390), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(447704), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(448124), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(448394), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(448790), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(449048), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(449224), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(449406), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(451414), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(451818), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(452070), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(452458), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(452702), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(453078), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(453316), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(453720), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(453972), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(454154), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(456136), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(456788), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(459604), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(459756), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(462338), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(462492), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(464806), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(464964), System.Data.CommandType.Text))
				{
					return false;
				}

				// These 14 results are ignored. They run only if all 33 checked commands above
				// succeeded, but their own outcome has no effect on the return value.
				RunCommand(ResourceStrings.StringTable.GetParameterName(465208), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(466102), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(467458), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(467676), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(467896), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(468140), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(468392), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(468670), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(469356), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(470008), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(471444), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(471656), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(471910), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(472188), System.Data.CommandType.Text);

				// These three checked commands run after the 14 unchecked ones. A false here stops
				// the step before the 17 unchecked commands below.
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(472498), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(472642), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(472974), System.Data.CommandType.Text))
				{
					return false;
				}

				// These 17 results are ignored as well; an exception in any of them still sends
				// the step to the catch.
				RunCommand(ResourceStrings.StringTable.GetParameterName(473158), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(476134), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(477666), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(477864), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(478086), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(478334), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(478578), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(478858), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(479696), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(481376), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(481570), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(481788), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(482040), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(483406), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(483604), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(483828), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(484062), System.Data.CommandType.Text);

				// The last four commands are checked. A false from them returns false even though
				// all 68 commands before them have already run.
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(484322), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(484445), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(484564), System.Data.CommandType.Text))
				{
					return false;
				}
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(484694), System.Data.CommandType.Text))
				{
					return false;
				}

				// A true result needs every checked command to succeed and no call to throw;
				// failures among the unchecked commands are never seen here.
				return true;
			}
			catch (Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				// This uses the same ID as the step for 114.
				lgw.ErrorID = 5908;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}

		/// <summary>
		/// Runs two commands whose results are ignored, so the only way this step returns false is
		/// through an exception.
		/// </summary>
		private bool MigrateFromVersion_116()
		{
			try
			{
				RunCommand(ResourceStrings.StringTable.GetParameterName(484819), System.Data.CommandType.Text);
				RunCommand(ResourceStrings.StringTable.GetParameterName(484961), System.Data.CommandType.Text);
				// Returns true even when RunCommand reports failure for both calls above.
				return true;
			}
			catch (Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				// This shares ID 5667 with the steps for 110, 111 and 112.
				lgw.ErrorID = 5667;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}

		/// <summary>
		/// Runs one unchecked command, so it returns true unless the lookup or RunCommand throws.
		/// </summary>
		private bool MigrateFromVersion_117()
		{
			try
			{
				// The bool result is discarded; a command that reports failure without throwing
				// still leads to the true below.
				RunCommand(ResourceStrings.StringTable.GetParameterName(485647), System.Data.CommandType.Text);

				return true;
			}
			catch (Exception exc)
			{
				velsaVex.DataExchange.DataExchangeWriteLog lgw = new velsaVex.DataExchange.DataExchangeWriteLog();
				// Of the steps here, only this one logs 6054.
				lgw.ErrorID = 6054;
				lgw.ErrorMessage = exc.Message;
				lgw.WriteLogEntry();
				return false;
			}
		}
	}
}
