/*
 * Gives page scripts a string-keyed cache and three notification hooks. A script stores values
 * with add and reads them back with find. The report methods raise an event with the key, but only
 * when a handler is attached. The dictionary is created on first use by any cache method.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WebGrabber
{
    /// <summary>
    /// COM visibility is required for WebView2 to expose the object to scripts as a host object.
    /// </summary>
    [ComVisible(true)]
    public class Storage
    {
        private Dictionary<string, string> Cache { get; set; }

        public EventHandler OnHuohaoFinded;
        public EventHandler OnRowFinded;
        public EventHandler OnRowFindedAndSearch;

        public void add(string key, string value)
        {
            // A null or empty key is silently ignored; a null value is stored as is.
            if(string.IsNullOrEmpty(key)) { return; }

            if (Cache == null)
            {
                Cache = new Dictionary<string, string>();
            }

            // Remove followed by Add means a repeated key overwrites the old value instead of
            // throwing.
            if (Cache.ContainsKey(key))
            {
                Cache.Remove(key);
            }

            Cache.Add(key, value);
        }

        public void remove(string key)
        {
            if (string.IsNullOrEmpty(key)) { return; }

            if (Cache == null)
            {
                Cache = new Dictionary<string, string>();
            }

            Cache.Remove(key);
        }

        public string find(string key)
        {
            if (string.IsNullOrEmpty(key)) { return null; }

            if (Cache == null)
            {
                Cache = new Dictionary<string, string>();
            }

            string res = null;
            // TryGetValue leaves res null when the key is missing, so an unknown key returns null.
            Cache.TryGetValue(key, out res);

            return res;
        }

        public void reportHuoHao(string key)
        {
            if (OnHuohaoFinded != null)
            {
                // The key is passed as the sender argument, and the event args are null.
                OnHuohaoFinded(key, null);
            }
        }

        public void reportRow(string key)
        {
            if (OnRowFinded != null)
            {
                OnRowFinded(key, null);
            }
        }


        public void reportRowAndSearch(string key)
        {
            if (OnRowFindedAndSearch != null)
            {
                OnRowFindedAndSearch(key, null);
            }
        }
    }
}
