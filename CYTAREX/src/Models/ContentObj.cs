using Realms;

namespace CYTAREX.Models
{
    /// <summary>
    /// Realm-persisted content entry looked up by Name; Text holds plain or HTML text, or the JSON
    /// of a content page.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ContentObj : RealmObject
    {
        [MapTo("name"), PrimaryKey]
        public string Name { get; set; }

        [MapTo("text")]
        public string Text { get; set; }
    }
}
