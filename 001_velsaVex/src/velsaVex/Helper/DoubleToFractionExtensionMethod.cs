/*
 * Converts a double into a mixed-number string whose fraction part has a denominator that divides
 * the precision value. ToFractions asks ToFractionParts for the whole part, numerator and
 * denominator, then formats them. ToFractionParts rounds the fractional part to the nearest step
 * of 1/precision and reduces the result with Gcd.
 */
using System;
using System.Linq;
using System.Web;

namespace velsaVex.Helper
{
    public static class DoubleToFractionExtensionMethod
    {

        /// <summary>
        /// Zero and positive whole parts are shown without a fraction when the numerator is 0. The
        /// "&amp;nbsp;" entities put three HTML non-breaking spaces between the whole part and the
        /// fraction. For example, 2.3 with precision 4 gives "2&amp;nbsp;&amp;nbsp;&amp;nbsp;1 /
        /// 4".
        /// </summary>
        public static string ToFractions(this double number, int precision = 4)
        {
            int integer, numerator, denumerator;

            ToFractionParts(number, precision, out integer, out numerator, out denumerator);

            string result = $"{integer}";

            if (integer != 0)
            {
                if (numerator > 0)
                {
                    result = $"{integer}&nbsp;&nbsp;&nbsp;{numerator} / {denumerator}";
                }
            }
            else if (numerator > 0)
            {
                // Truncation turns values between -1 and 0 into a whole part of 0, which carries
                // no sign, so the minus is added back here: -0.5 becomes "-1 / 2".
                result = $"{(number < 0 ? "-" : "")}{numerator} / {denumerator}";
            }

            return result;
        }

        static void ToFractionParts(double value, int maximumDenominator, out int integer, out int numerator, out int denominator)
        {
            double approximationError;

            integer = (int)Math.Truncate(value);
            approximationError = Math.Abs(value - integer);

            if (approximationError == 0)
            {
                numerator = 0;
                denominator = 1;
                return;
            }

            // The lambda parameter i is a numerator over maximumDenominator, despite the
            // variable's name. This takes the first step at or above the error, then checks
            // whether the step below it is closer. For 2.3 with precision 4, the error is 0.3 and
            // the first such step is 2/4. Since 0.3 - 0.25 < 0.5 - 0.3, it steps down to 1/4.
            int possibleDenominator = Enumerable.Range(0, maximumDenominator + 1).SkipWhile(i => i / (double)maximumDenominator < approximationError).First();
            double possibleIntergerApproxError = possibleDenominator / (double)maximumDenominator, possibleLesserNumerApprox = (double)(possibleDenominator - 1) / maximumDenominator;
            if (approximationError - possibleLesserNumerApprox < possibleIntergerApproxError - approximationError)
            {
                possibleDenominator--;
            }

            // A fraction that rounds to a full unit is carried into the whole part in the
            // direction of the sign: -0.9 with precision 4 becomes -1.
            if (possibleDenominator == maximumDenominator)
            {
                integer += Math.Sign(value);
                numerator = 0;
                denominator = 1;
                return;
            }

            // A numerator of 0 gives gcd equal to maximumDenominator, which yields 0/1.
            int gcd = Gcd(possibleDenominator, maximumDenominator);
            numerator = possibleDenominator / gcd;
            denominator = maximumDenominator / gcd;
        }

        /// <summary>
        /// Euclid's algorithm, applied recursively. Gcd(2, 4) → Gcd(4, 2) → Gcd(2, 0) = 2.
        /// </summary>
        static int Gcd(int a, int b)
        {
            if (b == 0)
                return a;
            return Gcd(b, a % b);
        }
    }

}
