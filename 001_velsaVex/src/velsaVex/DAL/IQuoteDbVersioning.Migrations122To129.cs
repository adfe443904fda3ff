/*
 * Upgrades a database's schema from versions 122 through 129, one private method per starting
 * version. Each method sends a fixed series of SQL text commands through RunCommand and returns a
 * bool. Command text comes either from ResourceStrings.StringTable.GetParameterName, keyed by a
 * number, or from a named member of Resources. Commands run strictly in the order written. A
 * checked call that returns false ends its method at once with false, so the later commands in
 * that method are never sent. The methods read no fields of their own and rely only on RunCommand
 * and the two resource sources.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Runs four groups of commands in sequence. The first 12 are checked, the next 9 are
        /// unchecked, then 6 more are checked and a final 28 are unchecked. A false from a checked
        /// call returns false right away. An unchecked call cannot end the method unless it throws.
        /// </summary>
        private bool MigrateFromVersion_122()
        {
            // Each checked step follows the same pattern: fetch the SQL by key, run it as
            // CommandType.Text, and stop with false if RunCommand reports failure. Nothing in this
            // method catches exceptions, so anything RunCommand throws passes to the caller.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(531409), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(533397), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(533547), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(533895), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(534093), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(534417), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(534603), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(534951), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(535149), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(535483), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(535667), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(535939), CommandType.Text))
                return false;

            // These nine calls discard RunCommand's return value. A false from any of them is
            // ignored, and control moves on to the next group of checked commands.
            RunCommand(ResourceStrings.StringTable.GetParameterName(536211), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(536763), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(543205), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(543757), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(546941), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(549055), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(552223), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(557671), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(560953), CommandType.Text);

            // Checking resumes for these six commands. If one of them returns false, the method
            // returns false, but the nine unchecked commands above have already been sent by then.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(565297), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(565408), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(565519), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(565636), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(566102), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(566458), CommandType.Text))
                return false;

            // The last 28 calls are all unchecked. Once the checked group above has passed, the
            // method reaches return true even if every one of these reports false.
            RunCommand(ResourceStrings.StringTable.GetParameterName(599690), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(599870), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(600158), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(600494), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(600836), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(601192), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(601516), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(601788), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(602076), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(602418), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(602808), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(603146), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(603532), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(603802), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(604126), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(604498), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(604902), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(605220), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(605474), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(605728), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(606048), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(606374), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(606714), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(607040), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(607414), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(607802), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(608114), CommandType.Text);
            RunCommand(ResourceStrings.StringTable.GetParameterName(608484), CommandType.Text);

            // True here means all 18 checked commands returned true. It says nothing about the 37
            // unchecked ones.
            return true;
        }

        /// <summary>
        /// Runs a single checked command whose text is a member of Resources rather than a
        /// string-table lookup. The method returns false only if that one call returns false.
        /// </summary>
        private bool MigrateFromVersion_123()
        {
            // The SQL comes straight from the Resources property, with no numeric key involved.
            // Exceptions from RunCommand are not caught here.
            if (!RunCommand(Resources.Resource126_spJobListOfDocuments, CommandType.Text))
                return false;

            return true;
        }

        /// <summary>
        /// Runs four checked commands from the string table in order. The first false return stops
        /// the method, so any commands after it in the sequence are skipped.
        /// </summary>
        private bool MigrateFromVersion_124()
        {
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(614795), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(616879), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(619877), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(620575), CommandType.Text))
                return false;

            // True is reached only after all four commands have returned true.
            return true;
        }

        /// <summary>
        /// Runs 19 checked commands in written order, all from the string table, with no try block
        /// around them. A false from any step ends the method, so a failure at step k leaves steps
        /// k+1 through 19 unrun. For example, a false at the fifth call skips the last fourteen.
        /// </summary>
        private bool MigrateFromVersion_125()
        {
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(626627), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(626855), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(627167), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(627533), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(628433), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(633423), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(648061), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(648723), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(649389), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(650047), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(650749), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(651419), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(652053), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(652687), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(653365), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(653875), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(654137), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(654525), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(668109), CommandType.Text))
                return false;

            // True here means all 19 commands returned true.
            return true;
        }

        /// <summary>
        /// Runs 11 checked commands in order using the same stop-on-false pattern. Any exception
        /// from RunCommand propagates to the caller instead of being turned into false.
        /// </summary>
        private bool MigrateFromVersion_126()
        {
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(701405), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(723755), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(724435), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(725329), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(726151), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(727139), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(728045), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(826875), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(897289), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(911365), CommandType.Text))
                return false;

            // This is the last of the eleven. Getting past it is the only way to reach return
            // true.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(911462), CommandType.Text))
                return false;

            return true;
        }

        /// <summary>
        /// Runs four checked commands from the string table and returns false at the first one that
        /// reports failure.
        /// </summary>
        private bool MigrateFromVersion_127()
        {
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(911592), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(911992), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(912158), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(912568), CommandType.Text))
                return false;

            return true;
        }

        /// <summary>
        /// Runs eight checked commands inside a try block. Unlike the methods for versions 122 to
        /// 127, an exception thrown by RunCommand or by a resource lookup is caught here. The
        /// caller therefore gets the same false for a thrown failure as for a reported one.
        /// </summary>
        private bool MigrateFromVersion_128()
        {
            try
            {
                // The stop-on-false check works exactly as in the earlier methods. The try block
                // only adds handling for exceptions.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(912794), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(913060), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(913454), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(913830), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(915074), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(915234), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(915598), CommandType.Text))
                    return false;

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(915812), CommandType.Text))
                    return false;

                // True is returned only once all eight commands have returned true without
                // throwing.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception type is absorbed here and the method returns false. The exception
                // object itself is not used, so its details do not reach the caller.
                return false;
            }
        }

        /// <summary>
        /// Runs one command whose text is a member of Resources, wrapped in the same try/catch as
        /// the version 128 method. The method returns false either when RunCommand returns false or
        /// when the call throws.
        /// </summary>
        private bool MigrateFromVersion_129()
        {
            try
            {
                // The SQL text is read from Resources when this line runs. An exception during
                // that read is caught by the handler below, just as one from RunCommand would be.
                if (!RunCommand(Resources.Resource129_spCheckBackofficeUserPermission, CommandType.Text))      // MOD
                    return false;

                // True is reached only when the single command returned true without throwing.
                return true;
            }
            catch (Exception ex)
            {
                // This is the exception path. It returns the same false as a failed RunCommand, so
                // callers cannot tell the two cases apart.
                return false;
            }
        }
    }
}
