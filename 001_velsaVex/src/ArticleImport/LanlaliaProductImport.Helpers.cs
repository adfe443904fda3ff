/*
 * Uses cached dynamic call sites to test a loosely typed item, and parses voltage entries from an
 * electric product. MatchesValue reads one member of the item, then a member of that value, calls
 * a method named from StringTable on it with a string and a case-insensitive ordinal comparison,
 * and turns the result into a bool. MatchesFilter accepts the item if either of two StringTable
 * strings matches. The two voltage builders each split every non-empty entry of
 * p.ct_voltaggio.glob at '/': one joins the second pieces with '-', the other joins the distinct
 * first pieces with '/'.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using velsaVex.DataExchange;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

namespace ArticleImport
{
    internal partial class LanlaliaProductImport : DataExchangeBaseController
    {
        /// <summary>
        /// Static, so each site is created once and reused across calls; the member name is looked
        /// up in StringTable when the class is initialised.
        /// </summary>
        private static readonly CallSite<Func<CallSite, object, object>> OuterMemberSite =
            CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, StringTable.GetParameterName(1044509), typeof(LanlaliaProductImport),
                new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));

        private static readonly CallSite<Func<CallSite, object, object>> InnerMemberSite =
            CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, StringTable.GetParameterName(25347), typeof(LanlaliaProductImport),
                new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));

        /// <summary>
        /// The string and StringComparison arguments are bound by their compile-time types as
        /// constants, while the receiver's type is resolved at run time.
        /// </summary>
        private static readonly CallSite<Func<CallSite, object, string, StringComparison, object>> CompareSite =
            CallSite<Func<CallSite, object, string, StringComparison, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringTable.GetParameterName(1044518), null, typeof(LanlaliaProductImport),
                new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                }));

        /// <summary>
        /// Needed because the dynamic call's result has no static type; IsTrue applies the run-time
        /// type's truth conversion.
        /// </summary>
        private static readonly CallSite<Func<CallSite, object, bool>> IsTrueSite =
            CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, System.Linq.Expressions.ExpressionType.IsTrue, typeof(LanlaliaProductImport),
                new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));

        /// <summary>
        /// Each site's result feeds the next, so a failure to bind at any step throws rather than
        /// returning false.
        /// </summary>
        private static bool MatchesValue(object item, string value)
        {
            object outer = OuterMemberSite.Target(OuterMemberSite, item);
            object inner = InnerMemberSite.Target(InnerMemberSite, outer);
            object result = CompareSite.Target(CompareSite, inner, value, StringComparison.OrdinalIgnoreCase);
            return IsTrueSite.Target(IsTrueSite, result);
        }

        /// <summary>
        /// The second string is tried only when the first does not match.
        /// </summary>
        private bool MatchesFilter(object item)
        {
            if (MatchesValue(item, StringTable.GetParameterName(919166)))
            {
                return true;
            }
            if (MatchesValue(item, StringTable.GetParameterName(9510)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, entries "LV/ 230" and "HV/ 400" give "230-400"; empty or null entries are
        /// skipped.
        /// </summary>
        private string BuildVoltageLabels(velsaVex.DataExchange.Lanlalia.ExportDataProductElettric p)
        {
            string voltage = "";
            foreach (var t in p.ct_voltaggio.glob)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    string myVolt = t.Split('/')[1];
                    voltage = voltage + myVolt.TrimStart(' ') + "-";
                }
            }
            // Drops the separator left after the last value, so no entries gives "".
            voltage = voltage.TrimEnd('-');
            return voltage;
        }
        private string BuildVoltageGroups(velsaVex.DataExchange.Lanlalia.ExportDataProductElettric p)
        {
            string voltref = "";
            foreach (var t in p.ct_voltaggio.glob)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    string myVoltRef = t.Split('/')[0];
                    // A group is skipped when it already appears in the list built so far, so "LV/
                    // 230" then "LV/ 400" gives "LV".
                    if (!Array.Exists(voltref.TrimEnd('/').Split('/'), g => g.Trim(' ').Equals(myVoltRef.Trim(' '))))
                    {
                        voltref = voltref + myVoltRef.TrimStart(' ') + "/";
                    }
                }
            }
            // Removes the trailing '/' and any spaces, so "LV/HV/" becomes "LV/HV".
            voltref = voltref.TrimEnd('/', ' ');
            return voltref;
        }

    }
}
