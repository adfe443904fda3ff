/*
 * Supplies component-model attributes whose description, display name and category text are read
 * from the iQuoteResource resource manager by the key given to the attribute. Description and
 * display name resolve the key once, in the constructor.
 */
using System;
using System.ComponentModel;

namespace iQuoteReport
{
    [AttributeUsage(AttributeTargets.All)]
    class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        static string Localize(string key)
        {
            return iQuoteResources.iQuoteResource.ResourceManager.GetString(key);
        }
        public LocalizedDescriptionAttribute(string key) : base(Localize(key))
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        static string Localize(string key)
        {
            return iQuoteResources.iQuoteResource.ResourceManager.GetString(key);
        }
        public LocalizedDisplayNameAttribute(string key) : base(Localize(key))
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string key)
            : base(key)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this when Category is first read; if the lookup returns null,
        /// the raw key is shown as the category.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return iQuoteResources.iQuoteResource.ResourceManager.GetString(value);
        }
    }
}
