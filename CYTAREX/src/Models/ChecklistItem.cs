namespace CYTAREX.Models
{
    /// <summary>
    /// One row of ChecklistPage: the line shown and whether it is ticked.
    /// </summary>
    public class ChecklistItem
    {
        public string ChecklistLabel { get; set; }

        public bool isItemChecked { get; set; }
    }
}
