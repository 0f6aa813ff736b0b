/*
 * Plain data types for the scraper's records and their storage: Lead is one scraped entry,
 * LeadTarget a page to visit, Log a log row, and DataList a named list of leads. All lists are
 * read and written together as one indented JSON file, so each save replaces every list on disk.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Obsalin
{
    public class Account
    {
        public string Name { get; set; }
    }

    public class Log
    {
        public DateTime Time { get; set; }
        public string Tool { get; set; }
        public string Message { get; set; }
        public string Category { get; set; }
    }

    public class LeadTarget
    {
        public string ExtId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string ToolCode { get; set; }
        public string Search { get; set; }

        public LeadTarget(string extId, string name, string url, string toolCode, string search)
        {
            ExtId = extId;
            Name = name;
            Url = url;
            ToolCode = toolCode;
            Search = search;
        }
    }

    public class Lead
    {
        /// <summary>
        /// This is the matching key: a lead whose ExtId equals one already in a list replaces that
        /// entry instead of being added.
        /// </summary>
        public string ExtId { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Url { get; set; }
        public string Photo { get; set; }
        public string Search { get; set; }
        public string Category { get; set; }
        /// <summary>0 when new, 2 once saved into the lists.</summary>
        public int Progres { get; set; }
    }

    public class OlxUserData
    {
    }

    /// <summary>A list that leads are saved into; all lists are kept in one JSON file in the data folder.</summary>
    public class DataList
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<Lead> Leads { get; set; } = new List<Lead>();

        static string FileName => Path.Combine(App.DataFolder, "Lists.json");

        /// <summary>
        /// A missing file gives an empty list. A file holding only JSON null gives null.
        /// </summary>
        public static List<DataList> Load() =>
            File.Exists(FileName) ? JsonConvert.DeserializeObject<List<DataList>>(File.ReadAllText(FileName)) : new List<DataList>();

        public static void Save(List<DataList> lists)
        {
            // Creates the folder first, since File.WriteAllText does not create missing
            // directories.
            Directory.CreateDirectory(App.DataFolder);
            File.WriteAllText(FileName, JsonConvert.SerializeObject(lists, Formatting.Indented));
        }
    }
}
