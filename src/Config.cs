/*
 * Reads Scripts/config.json into one cached Config that holds a start URL and a list of regex
 * rules, and finds the first rule whose pattern matches a URL. Get loads on first use and tries
 * again on each call while loading keeps failing.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WebGrabber
{
    public class Config
    {
        private static ILog logger = LogManager.GetLogger(typeof(Config));

        /// <summary>
        /// Shared cached copy; it stays null until a load succeeds.
        /// </summary>
        static Config config;
        public string startUrl { get; set; }
        public List<Rule> mapping { get; set; }

        public static void Load()
        {
            try
            {
                // The path is relative to the working directory. A read or parse error is logged
                // and leaves config as it was, so it is null after a first failure.
                string json = File.ReadAllText("Scripts/config.json", Encoding.Default);
                config = JsonConvert.DeserializeObject<Config>(json);
            }
            catch (Exception exp)
            {
                logger.Error(exp);
            }
        }

        public static Config Get()
        {
            if (config == null)
            {
                Load();
            }

            return config;
        }


        /// <summary>
        /// Reads the static cached config rather than this instance's own mapping, so every
        /// instance gives the same answer.
        /// </summary>
        public Rule Match(string url)
        {
            Rule res = null;
            if (config == null)
            {
                Load();
            }

            if(config != null && config.mapping != null)
            {
                foreach(var item in config.mapping)
                {
                    try
                    {
                        // Rules are tried in list order and the first match wins; a rule whose
                        // filter is null or not a valid pattern throws, is logged and skipped.
                        if (item.Match(url))
                        {
                            res = item;
                            break;
                        }
                    }
                    catch (Exception exp)
                    {
                        logger.Error(exp);
                    }
                }
            }

            return res;
        }
    }

    public class Rule
    {
        public string filter { get; set; }
        public string script { get; set; }

        public bool Match(string url)
        {
            return Regex.IsMatch(url, filter);
        }
    }
}
