/*
 * Shape of one localization record for JSON: one string per supported language, plus text metadata
 * fields.
 */
using System;

namespace ClientMV.Localization
{
    public class LocalizationJson
    {
        public string English { get; set; }
        public string Korean { get; set; }
        public string Traditional_Chinese { get; set; }
        public string Simplified_Chinese { get; set; }
        public string Japanese { get; set; }
        public string German { get; set; }
        public string Spanish { get; set; }
        public string French { get; set; }
        public string Thai { get; set; }
        public string Portuguese { get; set; }
        
        /// <summary>
        /// These four properties carry record metadata rather than translations. Version and
        /// SortOrder are held as strings, not numbers.
        /// </summary>
        public string Version { get; set; }
        public string Comment { get; set; }
        public string Feature { get; set; }
        public string SortOrder { get; set; }
    }
}
