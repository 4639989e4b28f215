namespace CYTAREX.Models
{
    /// <summary>
    /// One line of a checklist item in a content page's JSON.
    /// </summary>
    public class Item
    {
        public string Text { get; set; }
    }
}
