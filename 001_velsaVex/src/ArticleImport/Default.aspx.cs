/*
 * Supplies attributes that take a resource key and show the matching string from the shared
 * resource manager as a description, display name or category for code that reads component
 * metadata.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO.Compression;
using System.Web.Hosting;
using System.ComponentModel;
using iQuoteResources;
using Newtonsoft.Json;
using velsaVex.Account;

namespace ArticleImport
{
    [AttributeUsage(AttributeTargets.All)]
    class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The key is looked up once, when the attribute is built, so the description keeps
        /// whatever the resource manager returned for the current UI culture at that moment.
        /// </summary>
        public LocalizedDescriptionAttribute(string key) : base(GetResourceString(key)) {}

        static string GetResourceString(string key)
        {
            return iQuoteResources.iQuoteResource.ResourceManager.GetString(key);
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizedDisplayNameAttribute(string key) : base(GetResourceString(key)) {}

        static string GetResourceString(string key)
        {
            return iQuoteResources.iQuoteResource.ResourceManager.GetString(key);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string key) : base(key) {}

        /// <summary>
        /// The base class calls this when Category is first read, passing the constructor's key; if
        /// this returns null, the key itself is kept as the category.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return iQuoteResources.iQuoteResource.ResourceManager.GetString(name);
        }
    }
}
