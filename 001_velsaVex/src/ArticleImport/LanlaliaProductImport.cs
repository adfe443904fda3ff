/*
 * Part of an import controller that reads values out of Lanlalia export objects. Two helpers pick
 * a nested member by runtime type: description objects give language.value, name objects give
 * value, and every other type gives Code.value.
 */
using System.IO;
using System.Web;
using velsaVex.DataExchange;
using Lanlalia = velsaVex.DataExchange.Lanlalia;
using DAL = velsaVex.DAL;

namespace ArticleImport
{
    internal partial class LanlaliaProductImport : DataExchangeBaseController
    {
        /// <summary>
        /// Path.Combine joins the segments with the platform's directory separator, under the same
        /// library root the constructor assigns to LibPath.
        /// </summary>
        private string wordListPath = Path.Combine(DAL.IQuoteContext.LibPath, "xamla", "MK.iDrop.Conf", "Lib");
        internal LanlaliaProductImport()
        {
            LibPath = DAL.IQuoteContext.LibPath;
        }

        /// <summary>
        /// Members bind at runtime through dynamic, so an object without the expected member throws
        /// a binder exception instead of failing compilation.
        /// </summary>
        private string GetValueString(object obj)
        {
            dynamic dynObj = obj;
            if (dynObj is Lanlalia.ExportDataProductGeneralDescription ||
                dynObj is Lanlalia.ExportDataProductGeneralShort_description)
            {
                return dynObj.language.value;
            }
            if (dynObj is Lanlalia.name)
            {
                return dynObj.value;
            }

            return dynObj.Code.value;
        }

        /// <summary>
        /// Same type dispatch as GetValueString, but the dynamic result is converted to double when
        /// it is returned.
        /// </summary>
        private double GetValueNumber(object obj)
        {
            dynamic dynObj = obj;
            if (dynObj is Lanlalia.ExportDataProductGeneralDescription ||
                dynObj is Lanlalia.ExportDataProductGeneralShort_description)
            {
                return dynObj.language.value;
            }
            if (dynObj is Lanlalia.name)
            {
                return dynObj.value;
            }

            return dynObj.Code.value;
        }
    }
}
