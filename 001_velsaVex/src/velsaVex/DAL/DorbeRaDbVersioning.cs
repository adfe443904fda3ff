/*
 * Runs one database migration step as an ordered series of text commands, each fetched from
 * ResourceStrings.StringTable.GetParameterName by a numeric id and executed through RunCommand,
 * which this partial class shares with its other members. There are three stages in a fixed order:
 * a list of standalone commands, then one template filled in once per row of a three-column id
 * table, then a single closing command. The first RunCommand that reports failure ends the method
 * with false, and later commands are not attempted. Any exception is logged through
 * DataExchangeWriteLog and also yields false, so callers only need to check the returned flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DataExchange;

namespace velsaVex.DAL
{
    /// <summary>
    /// Handle backoffice database versioning
    /// </summary>
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Runs the scripts that bring the backoffice database up to version 96
        /// </summary>
        bool MigrateFromVersion_96()
        {
            // The try spans every lookup, format and command, so a failure at any stage is
            // reported the same way. This method itself does not undo commands that already
            // succeeded before the error.
            try
            {
                // ###### v4.96 back office ######
                // scripts run one after another, stopping at the first one that fails
                int[] wScriptIds = new int[]
                {
                    338219, 338387, 339095, 339233, 339447, 339587, 339899, 340073, 340233, 341051,
                    341203, 341539, 341733, 342061, 342251, 343123, 343293, 343711, 343965, 344351,
                    344589, 347913, 347984, 348111, 348433, 348575, 348723, 348901, 349051, 349201,
                    350211, 351179, 351329, 351653, 351839, 352163, 352349, 352759, 352868, 352975,
                    353259, 353443, 353719, 353987, 354447, 354579, 354873, 355031, 355183, 355325,
                    355673, 355871, 356261, 356342, 357284, 357454, 357866, 358116, 358504, 358742,
                    359106, 359332, 361414
                };

                // The ids are processed in array order, which sets the order in which the commands
                // reach the database.
                foreach (int wScriptId in wScriptIds)
                {
                    // Each id is resolved to its command text just before it is run, so a lookup
                    // that fails partway through leaves the earlier commands already applied.
                    if (!RunCommand(ResourceStrings.StringTable.GetParameterName(wScriptId), CommandType.Text))
                    {
                        // Returning here means the later standalone commands, the templated stage
                        // and the closing command are all skipped.
                        return false;
                    }
                }

                // each row supplies the three values for one templated statement
                int[,] wTemplateIds = new int[,]
                {
                    { 361495, 361568, 361623 }, { 361630, 361703, 361732 }, { 361739, 361812, 361837 },
                    { 361844, 361917, 361944 }, { 361951, 362024, 362083 }, { 362090, 362163, 362192 },
                    { 362199, 362272, 362301 }, { 362308, 362381, 362416 }, { 362423, 362496, 362523 },
                    { 362530, 362603, 362638 }, { 362645, 362718, 362797 }, { 362804, 362877, 362908 },
                    { 362915, 362988, 363021 }, { 363028, 363101, 363128 }, { 363135, 363208, 363237 },
                    { 363244, 363317, 363348 }, { 363355, 363428, 363461 }, { 363468, 363541, 363568 },
                    { 363575, 363648, 363667 }, { 363674, 363747, 363776 }, { 363783, 363856, 363885 },
                    { 363892, 363965, 363996 }, { 364003, 364076, 364113 }, { 364120, 364193, 364220 },
                    { 364227, 364300, 364333 }, { 364340, 364413, 364440 }, { 364447, 364520, 364551 },
                    { 364558, 364631, 364662 }, { 364669, 364742, 364759 }, { 364766, 364839, 364862 },
                    { 364869, 364942, 364961 }, { 364968, 365041, 365076 }, { 365083, 365156, 365181 },
                    { 365188, 365261, 365308 }, { 365315, 365388, 365417 }, { 365424, 365497, 365538 },
                    { 365545, 365618, 365653 }, { 365660, 365733, 365778 }, { 365785, 365858, 365879 },
                    { 365886, 365959, 365998 }, { 366005, 366078, 366103 }, { 366110, 366183, 366216 },
                    { 366223, 366296, 366321 }, { 366328, 366401, 366430 }, { 366437, 366510, 366539 },
                    { 366546, 366619, 366648 }, { 366655, 366728, 366757 }, { 366764, 366837, 366866 },
                    { 366873, 366946, 366955 }, { 366962, 367035, 367058 }, { 367065, 367138, 367183 },
                    { 367190, 367263, 367292 }, { 367299, 367372, 367399 }, { 367406, 367479, 367506 },
                    { 367513, 367586, 367617 }, { 367624, 367697, 367726 }, { 367733, 367806, 367833 },
                    { 367840, 367913, 367950 }, { 367957, 368030, 368061 }, { 368068, 368141, 368174 },
                    { 368181, 368254, 368287 }, { 368294, 368367, 368394 }, { 368401, 368474, 368503 },
                    { 368510, 368583, 368616 }, { 368623, 368696, 368731 }, { 368738, 368811, 368848 },
                    { 368855, 368928, 368953 }, { 368960, 369033, 369056 }, { 369063, 369136, 369161 },
                    { 369168, 369241, 369272 }, { 369279, 369352, 369383 }, { 369390, 369463, 369494 },
                    { 369501, 369574, 369599 }, { 369606, 369679, 369710 }, { 369717, 369790, 369821 },
                    { 369828, 369901, 369930 }, { 369937, 370010, 370035 }, { 370042, 370115, 370148 },
                    { 370155, 370228, 370261 }, { 370268, 370341, 370368 }, { 370375, 370448, 370491 },
                    { 370498, 370571, 370606 }, { 370613, 370686, 370701 }, { 370708, 370781, 370810 },
                    { 370817, 370890, 370923 }, { 370930, 371003, 371034 }, { 371041, 371114, 371139 },
                    { 371146, 371219, 371244 }, { 371251, 371324, 371355 }, { 371362, 371435, 371460 },
                    { 371467, 371540, 371571 }, { 371578, 371651, 371684 }, { 371691, 371764, 371789 },
                    { 371796, 371869, 371902 }, { 371909, 371982, 372013 }, { 372020, 372093, 372132 },
                    { 372139, 372212, 372243 }, { 372250, 372323, 372358 }, { 372365, 372438, 372469 },
                    { 372476, 372549, 372574 }, { 372581, 372654, 372709 }, { 372716, 372789, 372824 },
                    { 372831, 372904, 372941 }, { 372948, 373021, 373052 }, { 373059, 373132, 373161 },
                    { 373168, 373241, 373278 }, { 373285, 373358, 373389 }, { 373396, 373469, 373498 },
                    { 373505, 373578, 373615 }, { 373622, 373695, 373716 }, { 373723, 373796, 373831 },
                    { 373838, 373911, 373936 }, { 373943, 374016, 374061 }, { 374068, 374141, 374172 },
                    { 374179, 374252, 374283 }, { 374290, 374363, 374388 }, { 374395, 374468, 374505 },
                    { 374512, 374585, 374610 }, { 374617, 374690, 374715 }, { 374722, 374795, 374822 },
                    { 374829, 374902, 374929 }, { 374936, 375009, 375036 }, { 375043, 375116, 375139 },
                    { 375146, 375219, 375264 }, { 375271, 375344, 375377 }, { 375384, 375457, 375486 },
                    { 375493, 375566, 375607 }, { 375614, 375687, 375720 }, { 375727, 375800, 375837 },
                    { 375844, 375917, 375958 }, { 375965, 376038, 376069 }, { 376076, 376149, 376184 },
                    { 376191, 376264, 376305 }, { 376312, 376385, 376440 }, { 376447, 376520, 376553 },
                    { 376560, 376633, 376658 }, { 376665, 376738, 376769 }, { 376776, 376849, 376868 },
                    { 376875, 376948, 376985 }, { 376992, 377065, 377102 }, { 377109, 377182, 377211 },
                    { 377218, 377291, 377320 }, { 377327, 377400, 377425 }, { 377432, 377505, 377558 },
                    { 377565, 377638, 377673 }, { 377680, 377753, 377790 }, { 377797, 377870, 377905 },
                    { 377912, 377985, 378018 }, { 378025, 378098, 378139 }, { 378146, 378219, 378282 },
                    { 378289, 378362, 378431 }, { 378438, 378511, 378540 }, { 378547, 378620, 378657 },
                    { 378664, 378737, 378766 }, { 378773, 378846, 378901 }, { 378908, 378981, 379012 },
                    { 379019, 379092, 379117 }, { 379124, 379197, 379220 }, { 379227, 379300, 379329 },
                    { 379336, 379409, 379456 }, { 379463, 379536, 379579 }, { 379586, 379659, 379706 },
                    { 379713, 379786, 379831 }, { 379838, 379911, 379960 }, { 379967, 379911, 380040 },
                    { 380047, 380120, 380163 }, { 380170, 380243, 380288 }, { 380295, 380368, 380399 },
                    { 380406, 380479, 380498 }, { 380505, 380578, 380597 }, { 380604, 380677, 380694 },
                    { 380701, 380774, 380785 }, { 380792, 380865, 380916 }, { 380923, 380996, 381035 },
                    { 381042, 381115, 381138 }, { 381145, 381218, 381241 }, { 381248, 381321, 381358 },
                    { 381365, 381438, 381467 }, { 381474, 381547, 381582 }
                };

                // Every row's strings are looked up before any templated command runs. A lookup
                // failure in this loop therefore stops the method after the first stage but before
                // any templated command has run.
                List<Tuple<string, string, string>> wEntries = new List<Tuple<string, string, string>>();
                // GetLength(0) is the row count of the rectangular array, and every row has
                // exactly three columns. For example, i = 0 reads 361495, 361568 and 361623.
                for (int i = 0; i < wTemplateIds.GetLength(0); i++)
                {
                    // The three looked-up strings keep their column order in Item1, Item2 and
                    // Item3. Those items later fill format slots {0}, {1} and {2} of the shared
                    // template.
                    wEntries.Add(new Tuple<string, string, string>(
                        ResourceStrings.StringTable.GetParameterName(wTemplateIds[i, 0]),
                        ResourceStrings.StringTable.GetParameterName(wTemplateIds[i, 1]),
                        ResourceStrings.StringTable.GetParameterName(wTemplateIds[i, 2])));
                }

                // The entries are consumed in the same order as the rows of wTemplateIds.
                foreach (Tuple<string, string, string> wEntry in wEntries)
                {
                    // The template for id 381589 is looked up again for every entry and formatted
                    // with that entry's three strings. If the template refers to a slot above {2},
                    // string.Format throws FormatException, which the catch turns into a logged
                    // false. Slots the template does not use are silently ignored.
                    if (!RunCommand(string.Format(ResourceStrings.StringTable.GetParameterName(381589), wEntry.Item1, wEntry.Item2, wEntry.Item3), CommandType.Text))
                    {
                        // A failed templated command also skips all remaining entries and the
                        // closing command.
                        return false;
                    }
                }

                // The closing command runs only after every standalone and templated command has
                // succeeded.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(384043), CommandType.Text))
                {
                    return false;
                }

                // True is returned only when every RunCommand call in all three stages reported
                // success.
                return true;
            }
            catch (Exception wException)
            {
                // Reaching the catch means an exception escaped a lookup, a string.Format call or
                // RunCommand. Commands that ran before it are left in place.
                DataExchangeWriteLog wDEWL = new DataExchangeWriteLog();
                // 5405 is the fixed error id written for any exception raised inside this
                // migration step, whichever stage raised it.
                wDEWL.ErrorID = 5405;
                wDEWL.ErrorMessage = wException.Message;

                // Only the exception message is recorded. The stage, id or entry that was being
                // processed when the exception occurred is not written to the log.
                wDEWL.WriteLogEntry();

                // The exception is not rethrown, so callers see the same false here as when a
                // RunCommand call reports failure.
                return false;
            }
        }
    }
}
