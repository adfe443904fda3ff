/*
 * Three upgrade steps, named after versions 119 to 121, each send a fixed sequence of text
 * commands through RunCommand, with every command string fetched by numeric key from
 * GetParameterName. A step returns true when it reaches its end and false when a checked command
 * fails, so the caller can stop the chain of upgrades there. The steps share only the RunCommand
 * and GetParameterName members of this partial class, and within a step the commands run strictly
 * in the order written. Only the 119 step catches exceptions, logs them and turns them into false;
 * the later steps let exceptions pass to their caller.
 */
using System;
using System.Threading.Tasks;
using System.Data;
using iQuoteSQLiteManager;
using System.Data.SqlClient;
using iQuoteResources;
using System.Web;
using static ArticleImport.StringTable;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Runs the 11.9 upgrade in three stages: template commands filled with a
        /// conditional-format resource, then standalone commands whose results are ignored, then a
        /// block in which most results are checked.
        /// </summary>
        bool MigrateFromVersion_119()
        {

            // Everything sits inside one try, so an exception from any command, lookup or format
            // ends the step with a logged error and false instead of propagating.
            try
            {
                #region Version 11.9

                // Each of these eight commands takes a template looked up by key and puts the
                // OfferListConditionalFormats resource text into its first format placeholder.
                // Before that, every occurrence of the string at key 494987 is replaced by the
                // string at key 494990, and all eight commands get the same replaced text. The
                // bool that RunCommand returns is ignored, so a failing command does not stop the
                // step.
                RunCommand(string.Format(GetParameterName(494627), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(494995), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(495353), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(495709), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(496063), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(496429), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(496793), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(497163), Resource1.OfferListConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);

                // The same pattern follows with OfferConditionalFormats and the same pair of
                // replacement keys, fourteen templates in a row. Their results are again ignored.
                RunCommand(string.Format(GetParameterName(497531), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(497889), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(498245), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(498605), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(498963), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(499331), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(499697), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(500045), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(500391), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(500749), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(501105), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(501463), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(501819), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);
                RunCommand(string.Format(GetParameterName(502161), Resource1.OfferConditionalFormats.Replace(GetParameterName(494987), GetParameterName(494990))), CommandType.Text);

                // string.Format is called here with no arguments, so these texts pass through
                // unchanged except that doubled braces collapse to one. A single brace or
                // placeholder in any of them throws FormatException, which the catch below turns
                // into a logged false.
                RunCommand(string.Format(GetParameterName(502501)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(502683)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(502897)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(503115)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(503343)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(503547)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(503717)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(503897)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(504115)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(504365)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(504579)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(504825)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(504993)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(505197)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(505433)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(505693)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(505893)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(506053)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(506213)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(506415)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(506621)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(506837)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(507043)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(507281)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(507529)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(507727)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(507961)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(508151)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(508373)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(508599)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(508835)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(509047)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(509225)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(509413)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(509639)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(509897)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(510119)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(510373)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(510549)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(510761)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(511005)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(511273)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(511481)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(511649)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(511817)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(512027)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(512241)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(512465)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(512679)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(512925)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(513181)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(513387)), CommandType.Text);
                RunCommand(string.Format(GetParameterName(513629)), CommandType.Text);

                // This result is ignored, unlike the four commands that follow it.
                RunCommand(GetParameterName(527195), CommandType.Text);

                // From here on, a false result returns false at once, so the later commands in
                // this step are not run. This method does not undo anything the earlier commands
                // did.
                if (!RunCommand(GetParameterName(527391), CommandType.Text))
                    return false;

                if (!RunCommand(GetParameterName(527533), CommandType.Text))
                    return false;

                if (!RunCommand(GetParameterName(527845), CommandType.Text))
                    return false;

                if (!RunCommand(GetParameterName(528023), CommandType.Text))
                    return false;

                // These two results are ignored, so the step goes on to the checked commands below
                // even if either one fails.
                RunCommand(GetParameterName(528229), CommandType.Text);
                RunCommand(GetParameterName(528439), CommandType.Text);

                if (!RunCommand(GetParameterName(528871), CommandType.Text))
                    return false;

                if (!RunCommand(GetParameterName(529017), CommandType.Text))
                    return false;

                if (!RunCommand(GetParameterName(529257), CommandType.Text))
                    return false;

                if (!RunCommand(GetParameterName(529605), CommandType.Text))
                    return false;

                #endregion

                // This line is reached only when every checked command succeeded and nothing
                // threw.
                return true;
            }
            catch (Exception e)
            {
                // Only the exception message is logged, under error id 5908, so the stack trace is
                // not kept. Returning false tells the caller that the step failed.
                new DataExchange.DataExchangeWriteLog() { ErrorID = 5908, ErrorMessage = e.Message }.WriteLogEntry();
                return false;
            }
        }
        /// <summary>
        /// Runs the 12.01.00 upgrade: three checked commands, then the two Multopond routines.
        /// There is no try/catch here, so an exception from RunCommand, a lookup or the Multopond
        /// work leaves this method instead of becoming false.
        /// </summary>
        bool MigrateFromVersion_120()
        {
            #region 12.01.00

            // Any one of these three failing returns false before the Multopond work starts.
            if (!RunCommand(GetParameterName(529801), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(529989), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(530189), CommandType.Text))
                return false;

            #region Multopond
            // Runs after the three scripts above succeed, and the step waits for it to finish.
            // Exceptions thrown inside the task are rethrown here and reach the caller.
            Task task = Task.Run(() =>
            {
                // The two calls run in this order on one thread-pool thread. If the first throws,
                // the second is skipped.
                MigrateMultopond();
                AddPointerLinkToMultopond();
            });
            // This blocks the calling thread until the task ends. GetAwaiter().GetResult()
            // rethrows the original exception, rather than wrapping it in AggregateException as
            // Wait or Result would.
            task.GetAwaiter().GetResult();
            #endregion

            #endregion

            // Nothing either Multopond call returns is used here, so only an exception from them
            // keeps the step from reaching this line.
            return true;
        }
        /// <summary>
        /// Runs six checked commands in order, under a region that is also labelled 12.01.00. The
        /// first failure returns false and skips the rest, and exceptions are not caught in this
        /// method.
        /// </summary>
        bool MigrateFromVersion_121()
        {
            #region 12.01.00

            if (!RunCommand(GetParameterName(530389), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(530545), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(530701), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(530857), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(531041), CommandType.Text))
                return false;
            if (!RunCommand(GetParameterName(531225), CommandType.Text))
                return false;
            #endregion

            // This line is reached only when all six commands returned true.
            return true;
        }
    }
}
