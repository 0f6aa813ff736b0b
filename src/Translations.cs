/*
 * English default texts for the labels, buttons, messages and grid headers. All windows share one
 * instance, reached as Translations.Current through BaseConfig. Property names are also lookup
 * keys: DataView.Translate finds each grid header by reflection on the property named like the
 * column.
 */
using Sunny.UI;

namespace Obsalin
{
    /// <summary>The texts of the tool's windows, in English.</summary>
    public class Translations : BaseConfig<Translations>
    {
        public string Actions { get; set; } = "Actions";
        public string Address { get; set; } = "Address";
        public string Category { get; set; } = "Category";
        public string City { get; set; } = "City";
        public string ClearCache { get; set; } = "Clear cache";
        /// <summary>
        /// The braces are literal text: {ToolName} is a placeholder token, not C# interpolation,
        /// since the string has no $.
        /// </summary>
        public string Completed { get; set; } = "{ToolName} has finished.";
        public string Continue { get; set; } = "Continue";
        public string Data { get; set; } = "Data";
        public string DuplicateData { get; set; } = "Duplicate data";
        public string ExportToExcel { get; set; } = "Export to Excel";
        public string FilterBlockedUrls { get; set; } = "Blocked URLs (wildcards *)";
        public string Filters { get; set; } = "Filters";
        public string GetDetail { get; set; } = "Get detail";
        public string Interval { get; set; } = "Interval";
        public string IsDebug { get; set; } = "Debug";
        public string IsLoadImages { get; set; } = "Load images";
        public string IsSaveOnlyHasPhone { get; set; } = "Save only leads with a phone";
        public string LimitResults { get; set; } = "Limit results";
        public string List { get; set; } = "List";
        /// <summary>
        /// Prompt of the input dialog that the + button beside the list picker opens.
        /// </summary>
        public string ListName { get; set; } = "Name of the new list";
        public string Login { get; set; } = "Login";
        public string Logs { get; set; } = "Logs";
        public string Message { get; set; } = "Message";
        /// <summary>
        /// Name, Phone, Address, City and Url also head the result grid's columns. Renaming any of
        /// them makes GetProperty give null and Translate throw.
        /// </summary>
        public string Name { get; set; } = "Name";
        public string NextPage { get; set; } = "Next page";
        public string NoResultStop { get; set; } = "No results found, stopped.";
        public string Options { get; set; } = "Options";
        public string OtherOptions { get; set; } = "Other options";
        public string Password { get; set; } = "Password";
        public string Phone { get; set; } = "Phone";
        public string PhoneInitial { get; set; } = " (a number with these initials)";
        public string Process { get; set; } = "Process";
        public string ReadyToStart { get; set; } = "Ready to start.";
        public string ResetDefault { get; set; } = "Reset to default";
        public string Results { get; set; } = "Results";
        public string SaveToList { get; set; } = "Save to list";
        /// <summary>
        /// Follows the number in the pause indicator, as in "5 seconds".
        /// </summary>
        public string Seconds { get; set; } = "seconds";
        public string SelectListBeforeStart { get; set; } = "Check a list to save to before you start.";
        public string SessionNotCompleted { get; set; } = "The last {ToolName} run was not completed. Continue it?";
        public string Start { get; set; } = "Start";
        public string Starting { get; set; } = "Starting...";
        public string Stop { get; set; } = "Stop";
        /// <summary>
        /// Shown by SaveSession when it is asked to show a tip.
        /// </summary>
        public string Successfully { get; set; } = "Done successfully.";
        public string Test { get; set; } = "Test";
        /// <summary>
        /// Time, Category and Message head the log grid's columns and must keep these names.
        /// </summary>
        public string Time { get; set; } = "Time";
        public string Url { get; set; } = "URL";
        public string Username { get; set; } = "Username";
    }
}
