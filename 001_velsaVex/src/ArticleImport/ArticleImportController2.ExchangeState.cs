/*
 * Declares the four-value exchange state enum nested in the partial import controller.
 */
using velsaVex.DataExchange;
namespace ArticleImport
{
    internal partial class ArticleImportController2 : DataExchangeBaseController
    {
        public enum ExchangeState
        {
            /// <summary>
            /// First member, so default(ExchangeState) is Idle.
            /// </summary>
            Idle,
            Running,
            Done,
            Failed
        }
    }
}
