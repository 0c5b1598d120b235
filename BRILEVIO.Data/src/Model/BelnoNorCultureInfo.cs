using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Threading;
using System;

namespace BRILEVIO.Data.Model
{
    /* Used to always select an explicit culture ! */
    public static class BelnoNorCultureInfo
    {
        /// <summary>
        /// Changes only when Initialize is called with isDefaultCulture false.
        /// </summary>
        public static string Culture = "en-US";
        public static string DefaultCulture = "en-US";
        public static string ReportsLanguage = "English";
        public static ResourceManager ResourceMgr;
        public static CultureInfo CultureInfo;

        /* The isDefaultCulture flag is added to support generic reports. At the 
         * times that we need to report in English we call this 
         * Initialize method again with isDefaultCulture = false,
         * culture = en-US to switch back to English. When calling a report, remember to revert 
         * back with the isDefaultCulture set to true and the previous culture setting */
        public static void Initialize(string baseName, Assembly assembly, string culture, bool isDefaultCulture = true)
        {
            // Each call replaces the resource manager. It sets both cultures on the calling thread
            // only, so other threads keep their own formatting and text.
            ResourceMgr = new ResourceManager(baseName, assembly);
            CultureInfo = CultureInfo.CreateSpecificCulture(culture);
            Thread.CurrentThread.CurrentCulture = CultureInfo;
            Thread.CurrentThread.CurrentUICulture = CultureInfo;

            if (isDefaultCulture)
            {
                DefaultCulture = culture;
            }
            else
            {
                Culture = culture;
            }
			
			//General page report culture flip
            if (DefaultCulture == "fr-CA")
            {
                // This depends on DefaultCulture, so a non-default call such as an English report
                // switch leaves ReportsLanguage as it is.
                ReportsLanguage = "French";
            }
        }

        /// <summary>
        /// Never throws and never returns null. A missing key, an uninitialized state or a lookup
        /// error all return the key itself.
        /// </summary>
        public static string Get(string name)
        {
            try
            {
                if (ResourceMgr != null && CultureInfo != null)
                {
                    string value = ResourceMgr.GetString(name, CultureInfo);

                    if (value != null)
                    {
                        return value;
                    }

                    return name; // Resource not found, return key		
                }

                return name;  // Internal failure, return key
            }
            catch (Exception) { return name; };
        }
    }
}
