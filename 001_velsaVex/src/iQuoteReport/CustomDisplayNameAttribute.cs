/*
 * Builds a display name attribute that looks up the constructor's string as a resource key on
 * every read of DisplayName.
 */
using System.ComponentModel;
using iQuoteResources;

namespace iQuoteReport
{
    public class CustomDisplayNameAttribute : DisplayNameAttribute
    {
        public CustomDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName { get { return iQuoteResource.ResourceManager.GetString(this.DisplayNameValue); } }
    }
}
